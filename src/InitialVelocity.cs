/*
 * Sets the Rigidbody's velocity once at start, then disables itself.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class InitialVelocity : MonoBehaviour
{
    public Vector3 Velocity;

    private void Start()
    {
        GetComponent<Rigidbody>().velocity = Velocity;
        enabled = false;
    }
}
