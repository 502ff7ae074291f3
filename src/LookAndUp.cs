/*
 * In every late update, turns this object toward LookAt and aims its up axis at the Up target.
 */
using UnityEngine;

/// <summary>
/// Like the built-in function Transform.LookAt except it uses the 2nd target to select the orientation constraint.
/// Useful for flying sky vehicles that need to inherit the banking of the forward target.
/// </summary>
[ExecuteInEditMode]
public class LookAndUp : MonoBehaviour
{
    public Transform LookAt;
    public Transform Up;

    private Transform trans;

    private void Start()
    {
        trans = transform;
    }

    private void LateUpdate()
    {
        // The up hint is the direction from this object to Up's position, not Up's own rotation.
        // LateUpdate runs after all Updates, so both targets have already moved this frame.
        trans.LookAt(LookAt.position, Up.position - trans.position);
    }
}
