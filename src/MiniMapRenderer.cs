/*
 * Renders the minimap camera once at start into its target texture with a replacement shader, then
 * leaves the camera disabled so it never redraws. With WriteMaps set, the same texture is saved as
 * a PNG.
 */
using UnityEngine;
using System.IO;

[RequireComponent(typeof(Camera))]
public class MiniMapRenderer : MonoBehaviour 
{
    public static bool WriteMaps = false;

    public Shader ReplaceShader;
	
	void Start () 
    {
        var cam = GetComponent<Camera>();
        cam.enabled = false;
        // Each object is drawn with the ReplaceShader subshader whose RenderType tag matches its
        // own; objects with no match are not drawn.
        cam.RenderWithShader(ReplaceShader, "RenderType");
        if (WriteMaps)
            WriteMapToDisk();
    }

    void WriteMapToDisk()
    {
        var cam = GetComponent<Camera>();
        var tex = cam.targetTexture;

        var tex2D = new Texture2D(tex.width, tex.height);

        // ReadPixels copies from the active render texture, so the camera's target is made active
        // first and reset afterwards.
        RenderTexture.active = tex;
        tex2D.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0);
        tex2D.Apply();

        RenderTexture.active = null;

        var bytes = tex2D.EncodeToPNG();

        var levelName = Dependencies.Get<LevelMap>().CurrentLevel;
        var levelIndex = Dependencies.Get<LevelMap>().CurrentLevelIndex;
        // The index is padded to two digits, e.g. 3 becomes "03".
        File.WriteAllBytes(Application.dataPath + "/../Docs/LevelMaps/" + levelIndex.ToString("00") + levelName + ".png", bytes);

        Destroy(tex2D);
        Debug.Log("Level map written to disk");
    }
}
