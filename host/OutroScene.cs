// The example host's builder of the "Outro" scene shown after the last level: a thank-you text, scrolling ground,
// the list of levels and a button back to the menu.
using UnityEngine;
using UnityEngine.UI;

static class OutroScene
{
    public static void Build()
    {
        // The camera sits 10 units up and 20 back from the origin and is turned to face it,
        // looking down on the ground that scrolls through the origin.
        GameObject camObj = Kit.MainCamera().gameObject;
        camObj.transform.position = new Vector3(0, 10, -20);
        camObj.transform.LookAt(Vector3.zero);

        // The tile and rock objects are built only as templates: the rock becomes the tile's only
        // small decoration, and the finished tile is handed to the Scroller.
        GameObject tile = Kit.Prefab("GroundTile");
        Kit.Add<MeshRenderer>(tile).material = Kit.Mat("ground");
        GameObject rock = Kit.Prefab("SmallRock");
        Kit.Add<MeshRenderer>(rock).material = Kit.Mat("rock");
        GroundTile ground = Kit.Add<GroundTile>(tile);
        ground.SmallDecorationPrefabs = new[] { rock };
        ground.Size = 10;
        Kit.Add<Scroller>(Kit.Obj("Scroller")).GroundTilePrefab = tile;

        GameObject canvas = Kit.Obj("Canvas");
        canvas.tag = Tags.Canvas;
        Kit.Rect(canvas, 1280, 720);
        Kit.Add<Canvas>(canvas);
        Kit.Label("Text", canvas.transform, "Congratulations!\nEvery delivery made. Thanks for playing!");

        // The list is 300 wide, and the button template below is 300 by 40, so each row fills the
        // list's width; the template's label starts empty.
        GameObject list = Kit.Obj("LevelList", canvas.transform);
        Kit.Rect(list, 300, 600);
        Kit.Add<VerticalLayoutGroup>(list);
        GameObject btn = Kit.Prefab("LevelListButton");
        Kit.Rect(btn, 300, 40);
        Kit.Add<Image>(btn);
        Kit.Add<Button>(btn);
        Kit.Label("Text", btn.transform, "");
        Kit.Add<LevelList>(list).LevelButton = btn;

        // "Menu" must match the name Program registers for the menu scene's builder.
        Button menu = Kit.Btn("MenuBtn", canvas.transform, "Menu");
        Kit.Add<LoadSceneButton>(menu.gameObject).SceneName = "Menu";
        Kit.Add<ButtonTapAudio>(menu.gameObject);
    }
}
