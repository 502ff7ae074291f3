/*
 * Keeps the skid marks laid by wheels and worm tails as a ring buffer of segments; when it is full
 * the oldest segment is overwritten. Each segment is linked to the one before it in its mark.
 * Nothing draws them (there is no renderer).
 */
using UnityEngine;

public class Skidmarks : MonoBehaviour
{
    const int MaxMarks = 1024;

    struct MarkSection
    {
        public Vector3 Pos;
        public Vector3 Normal;
        public Vector3 Left;
        public Vector3 Right;
        public Color32 Color;
        public int LastIndex;
    }

    MarkSection[] marks = new MarkSection[MaxMarks];
    int markCount;

    /// <summary>
    /// Adds a segment at pos, width wide across dir, its colour's alpha set from the intensity
    /// (0 to 1), linked to lastIndex (-1 starts a new mark). Returns the segment's index.
    /// </summary>
    public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, float width, int lastIndex, Vector3 dir, Color32 color)
    {
        Vector3 side = Vector3.Cross(dir, normal).normalized * (width * 0.5f);
        color.a = (byte)(intensity * 255);

        int index = markCount % MaxMarks;
        marks[index] = new MarkSection
        {
            Pos = pos,
            Normal = normal,
            Left = pos - side,
            Right = pos + side,
            Color = color,
            LastIndex = lastIndex
        };
        markCount++;
        return index;
    }
}
