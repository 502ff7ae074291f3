/*
 * Base for monsters that chase a target. Start caches the Rigidbody and transform and points both
 * the current and the original target at the player's transform, so SetNewTarget can redirect a
 * monster and ResetTarget can restore it. Subclasses supply Relocate and can use the obstacle
 * sphere check. StandDown disables every child collider, and Dive does nothing at this level.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

[RequireComponent(typeof(Rigidbody))]
public abstract class BaseMonster : MonoBehaviour
{
    public LayerMask ObstacleMask;

    protected Rigidbody body;
    protected Transform trans;
    protected Transform targetTrans;

    private Transform orgTargetTrans;

    /// <summary>
    /// Set by the spawner before Relocate. The worm subclass uses it as the largest allowed
    /// distance from the world origin.
    /// </summary>
    public float SpawnRadius { get; set; }
    public List<BaseMonster> Monsters { get; set; }

    public float MoveSpeedMul = 1f;

    public Vector3 Pos
    {
        get
        {
            return body.position;
        }

        set
        {
            body.position = value;
        }
    }

    protected virtual void Start()
    {
        body = GetComponent<Rigidbody>();
        trans = transform;

        Player player = Dependencies.Get<Player>();
        targetTrans = player.transform;
        orgTargetTrans = targetTrans;
    }

    public void SetNewTarget(Transform target)
    {
        targetTrans = target;
    }

    public void ResetTarget()
    {
        targetTrans = orgTargetTrans;
    }

    public abstract bool Relocate(Vector3 overridePos, bool useOverridePos);

    protected bool IsLocationIntersectingWithObstacle(Vector3 pos, float radius)
    {
        // True when any collider on ObstacleMask overlaps the sphere. That blocks the spot.
        bool hit = Physics.CheckSphere(pos, radius, ObstacleMask);
        return hit;
    }

    public virtual void StandDown()
    {
        Collider[] colliders = GetComponentsInChildren<Collider>();
        for (int i = 0; i < colliders.Length; ++i)
        {
            colliders[i].enabled = false;
        }
    }

    public virtual void Dive()
    {
    }
}
