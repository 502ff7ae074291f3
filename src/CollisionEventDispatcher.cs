/*
 * Rebroadcasts this rigidbody's collision-enter messages as an event that components elsewhere can
 * subscribe to.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class CollisionEventDispatcher : MonoBehaviour
{
    public event Action<Collision> OnCollisionEnterEvent = delegate { };
    void OnCollisionEnter(Collision collision)
    {
        OnCollisionEnterEvent(collision);
    }
}
