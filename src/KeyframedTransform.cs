/*
 * Stores the object's position and rotation in Keyframes at CurrentIndex, or moves the object back
 * to that stored pose; the two bool fields carry attributes naming these methods.
 */
using System.Collections.Generic;
using UnityEngine;

public class KeyframedTransform : MonoBehaviour
{
    [System.Serializable]
    public class Keyframe
    {
        public Vector3 Pos;
        public Quaternion Rot;
    }

    public List<Keyframe> Keyframes;
    public int CurrentIndex;

    [InspectorButton("SetKeyframe")]
    public bool SetKeyframeBtn;

    [InspectorButton("SnapToKeyframe")]
    public bool SnapToKeyframeBtn;

    // Use this for initialization
    void Start()
    {
    }

    public void SnapToKeyframe()
    {
        transform.position = Keyframes[CurrentIndex].Pos;
        transform.rotation = Keyframes[CurrentIndex].Rot;

    }

    void SetKeyframe()
    {
        var value = new Keyframe();
        value.Pos = transform.position;
        value.Rot = transform.rotation;

        // Only replaces an existing slot, so CurrentIndex must already be within the list.
        Keyframes[CurrentIndex] = value;
    }
}
