// The example host's builder of the "Vehicles" scene: the vehicle selection with its spin plate, display prefabs
// and buttons.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

static class VehiclesScene
{
    public static void Build()
    {
        GameObject camObj = Kit.MainCamera().gameObject;
        // The camera looks at (0, 1, 0), the centre of the drag area.
        camObj.transform.position = new Vector3(0, 4, -9);
        camObj.transform.LookAt(new Vector3(0, 1, 0));

        GameObject root = Kit.Obj("VehicleSelection");
        GameObject plate = Kit.Obj("SpinPlate", root.transform);
        Kit.Add<MeshRenderer>(plate).material = Kit.Mat("spin_plate");
        // The container is the plate's child, so whatever is placed in it turns with the plate.
        GameObject container = Kit.Obj("VehicleContainer", plate.transform);
        GameObject drag = Kit.Obj("DragArea", root.transform);
        BoxCollider dragCollider = Kit.Add<BoxCollider>(drag);
        // The box is 8 by 4 by 8 around (0, 1, 0), so it reaches from 1 below the ground to 3
        // above it; VehicleSelection gets it as RotateDragCollider.
        dragCollider.size = new Vector3(8, 4, 8);
        drag.transform.position = new Vector3(0, 1, 0);

        VehicleMap map = Kit.Add<VehicleMap>(root);
        var displays = new Dictionary<VehicleType, GameObject>();
        foreach (VehicleType type in new[] { VehicleType.TharsisCar, VehicleType.SpeedCar, VehicleType.PickupCar, VehicleType.Forklift })
        {
            // Each display is named after its type, such as "SpeedCarDisplay", and takes the
            // material of the same name as the type; types left out of this array get no display.
            displays[type] = Display(type + "Display", type.ToString());
        }
        Kit.Map(map, displays);

        VehicleSelection selection = Kit.Add<VehicleSelection>(root);
        selection.VehicleContainer = container.transform;
        selection.VehicleSpinPlate = plate.transform;
        selection.RotateDragCollider = dragCollider;
        selection.ReplacementMaterial = Kit.Mat("locked_vehicle");
        // A separate display with the "mystery" material is given as the forklift's replacement.
        selection.ForkliftReplacementPrefab = Display("ForkliftMystery", "mystery");

        GameObject canvas = Kit.Obj("Canvas");
        canvas.tag = Tags.Canvas;
        Kit.Rect(canvas, 1280, 720);
        Kit.Add<Canvas>(canvas);
        selection.CloseBtn = Btn("CloseBtn", canvas, "Close");
        selection.SelectBtn = Btn("SelectBtn", canvas, "Select");
        selection.NextBtn = Btn("NextBtn", canvas, ">");
        selection.PrevBtn = Btn("PrevBtn", canvas, "<");
        // The label starts empty and gets the same animation as the buttons.
        selection.UnlockedText = Kit.Label("UnlockedText", canvas.transform, "");
        MenuScene.Anim(selection.UnlockedText.gameObject);
    }

    /// <summary>
    /// Every button in this scene is built the same way: the kit's button with the label, the
    /// menu's animation and tap audio.
    /// </summary>
    static Button Btn(string name, GameObject canvas, string label)
    {
        Button button = Kit.Btn(name, canvas.transform, label);
        MenuScene.Anim(button.gameObject);
        Kit.Add<ButtonTapAudio>(button.gameObject);
        return button;
    }

    // A vehicle for show: body and wheel meshes, no driving parts.
    static GameObject Display(string name, string art)
    {
        GameObject vehicle = Kit.Prefab(name);
        Kit.Add<MeshRenderer>(Kit.Obj("Body", vehicle.transform)).material = Kit.Mat(art);
        for (int i = 0; i < 4; i++)
        {
            // The four wheels are Wheel1 to Wheel4 and share the "wheel" material.
            Kit.Add<MeshRenderer>(Kit.Obj("Wheel" + (i + 1), vehicle.transform)).material = Kit.Mat("wheel");
        }
        return vehicle;
    }
}
