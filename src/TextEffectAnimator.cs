/*
 * Animates a shader value on the child Text's material by sampling a curve over scaled time, and
 * can replace the text once at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextEffectAnimator : MonoBehaviour
{
	public float AnimationSpeed = 1f;
	public float SpeedMul = 70f;
	public AnimationCurve SpeedCurve = null;
	public string OverrideText = null;

	private Material effectMaterial = null;
	private float time = 0f;

	// Use this for initialization
	void Start ()
	{
		var text = GetComponentInChildren<Text>();
		effectMaterial = text.material;

		if (!string.IsNullOrEmpty(OverrideText))
		{
			text.text = OverrideText;
		}

		time = 0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		time += Time.deltaTime * AnimationSpeed;
		// time grows without bound, so the curve's wrap mode decides the values past its last key.
		// For example, a curve value of 0.5 with SpeedMul 70 sets _AnimationTime to 35.
		float speed = SpeedCurve.Evaluate(time) * SpeedMul;
		effectMaterial.SetFloat("_AnimationTime", speed);
	}
}
