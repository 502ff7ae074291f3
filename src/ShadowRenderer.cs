/*
 * Renders a disabled, square camera by hand every frame, in edit mode too, with a replacement
 * shader chosen per material's RenderType tag.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class ShadowRenderer : MonoBehaviour
{
	public Shader ReplaceShader = null;

	Camera cam = null;

	// Use this for initialization
	void Start ()
	{
		cam = GetComponent<Camera>();
		// Disabling the camera stops automatic rendering, so the only draw is the one in
		// LateUpdate.
		cam.enabled = false;
		cam.aspect = 1f;
	}

	void LateUpdate ()
	{
		cam.RenderWithShader( ReplaceShader, "RenderType" );
	}
}
