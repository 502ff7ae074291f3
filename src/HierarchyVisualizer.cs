/*
 * Holds a drawing switch and two colours, and runs in edit mode, but draws nothing itself.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HierarchyVisualizer : MonoBehaviour
{
    public bool EnableDrawing = true;
    public Color ColorA = Color.blue;
    public Color ColorB = Color.red;
}
