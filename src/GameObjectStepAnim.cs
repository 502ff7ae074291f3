/*
 * Shows one entry of Frames at a time and moves to the next after FrameDuration seconds. It counts
 * unscaled time, so the cycle keeps running while the time scale is zero.
 */
using UnityEngine;

public class GameObjectStepAnim : MonoBehaviour
{
    public GameObject[] Frames;

    private int frame;
    private float time;
    public float FrameDuration = 1.0f;

    private void Update()
    {
        time += Time.unscaledDeltaTime;
        if (time > FrameDuration)
        {
            time = 0;
            for (var i = 0; i < Frames.Length; ++i)
                Frames [i].SetActive(i == frame);
            frame = (frame + 1) % Frames.Length;
        }
    }
}
