/*
 * A monster that waits at a spot near its target, showing only a growing shadow. When the target
 * comes within AttackDist it raises its worm body and keeps it turned toward the target. When the
 * target gets more than RelocateDist away, or the last relocation hit an obstacle, it picks a new
 * spot. That spot lies ahead along the target's facing, rotated a random angle to either side, and
 * the worm goes back to waiting.
 */
using UnityEngine;
using DG.Tweening;

public class UndergroundWorm : BaseMonster
{
    public Vector2 LocationAngleOffset = new Vector2(45f, 90f);

    public float AheadOfPlayerDist = 20f;
    public float RelocateDist = 40f;

    public GameObject WormRoot;
    public GameObject ShadowRoot;
    public float AttackDist = 10f;
    public Vector2 WormYFromTo = new Vector2(-3f, 0f);

    public float WormAnimDuration = 1f;

    private bool forceRelocation;

    private StateType state;

    private enum StateType
    {
        Waiting,
        Attacking
    }

    protected override void Start()
    {
        base.Start();

        // Relocation puts the worm AheadOfPlayerDist from the target. RelocateDist must be at
        // least 1.5 times that, or fresh spots sit close to the relocation threshold. Example: 20
        // ahead needs RelocateDist of at least 30.
        if (AheadOfPlayerDist * 1.5f > RelocateDist)
        {
            Debug.LogError("UndergroundWorm: Invalid settings");
        }

        Monsters.Add(this);
    }

    private void Update()
    {
        if (state == StateType.Waiting)
        {
            if ((trans.position - targetTrans.position).sqrMagnitude < AttackDist * AttackDist)
            {
                WormRoot.SetActive(true);

                state = StateType.Attacking;

                WormRoot.transform.DOLocalMoveY(WormYFromTo.y, WormAnimDuration).SetEase(Ease.OutBack);
            }
        }

        if (state == StateType.Attacking)
        {
            Vector3 dir = targetTrans.position - trans.position;
            dir.y = 0;
            WormRoot.transform.forward = dir;
        }

        if (forceRelocation || (trans.position - targetTrans.position).sqrMagnitude > RelocateDist * RelocateDist)
        {
            Relocate(Vector3.zero, false);
        }
    }

    public override bool Relocate(Vector3 overridePos, bool useOverridePos)
    {
        // The spawner calls Relocate right after instantiation, possibly before Unity runs Start,
        // so the fields are initialised here first.
        if (body == null)
        {
            Start();
        }

        float rotAngle = Random.Range(LocationAngleOffset.x, LocationAngleOffset.y);
        if (Random.value > 0.5f)
        {
            rotAngle = -rotAngle;
        }

        Vector3 forward = targetTrans.forward;
        forward.y = 0;
        forward.Normalize();

        forward = Quaternion.AngleAxis(rotAngle, Vector3.up) * forward;

        Vector3 pos = targetTrans.position + forward * AheadOfPlayerDist;
        pos.y = 0;
        // If the point lies outside SpawnRadius from the world origin, a point AheadOfPlayerDist
        // from the target on the side facing the origin is used instead.
        if (pos.magnitude > SpawnRadius)
        {
            pos = targetTrans.position - pos.normalized * AheadOfPlayerDist;
            pos.y = 0;
        }

        if (useOverridePos)
        {
            pos = overridePos;
        }

        // A blocked spot returns false and sets forceRelocation, so Update retries on the next
        // frame with a new random angle.
        if (IsLocationIntersectingWithObstacle(pos, 6f))
        {
            forceRelocation = true;
            return false;
        }

        forceRelocation = false;

        base.transform.position = pos;

        ShadowRoot.SetActive(true);
        WormRoot.SetActive(false);

        state = StateType.Waiting;

        // Sinks the body to the start height so the attack tween rises from WormYFromTo.x to
        // WormYFromTo.y.
        pos = WormRoot.transform.localPosition;
        pos.y = WormYFromTo.x;
        WormRoot.transform.localPosition = pos;

        ShadowRoot.transform.localScale = Vector3.one * 0.1f;
        ShadowRoot.transform.DOScale(Vector3.one, 1f).SetEase(Ease.Linear);

        return true;
    }
}
