/*
 * Follows the player from PositionOffset with its height clamped to MaxMinYPos, easing position
 * and a look-at point each LateUpdate and snapping straight there when farther than SkipDistance.
 * Init fetches the player, its Rigidbody and this object's Camera, all of which LateUpdate uses
 * every frame. lookAtPos persists between frames so the view turns smoothly, and SnapTo resets it
 * together with the position. TimeScale scales both easing rates.
 */
using UnityEngine;

public class ChaseCamera : CameraController
{
    // Dependencies
    Player player;
    Vector3 lookAtPos;
    Transform trans;
    Camera cam;
    Rigidbody playerBody;

    // Settings
    [Header("Speeds")]
    public float MoveSpeed = 2;
    public float LookAtMoveSpeed = 2;

    [Header("Speed extra")]
    public float TimeScale = 1;

    [Header("Offsets")]
    public Vector3 PositionOffset = new Vector3(0, 2, -2);
    public float LeanDist = 2;
    public float YRotationOffset = 0;
    public Vector3 lookAtUp = Vector3.up;

    [Header("Other")]
    public float SkipDistance = 100;
    public float MinFov = 70;
    public float MaxFov = 85;
    public float MinVelocity = 20;
    public float MaxVelocity = 40;
    public Vector2 MaxMinYPos = new Vector2(30, 40);

    void Start()
    {
        Init();
    }

    public void Init()
    {
        player = Dependencies.Get<Player>();
        playerBody = player.GetComponent<Rigidbody>();

        lookAtPos = player.transform.position;
        trans = transform;
        cam = GetComponent<Camera>();
    }

    /// <summary>
    /// Places the camera at once; the look point leans LeanDist along forward, whereas LateUpdate
    /// leans along velocity.
    /// </summary>
    public void SnapTo(Vector3 targetPos, Vector3 forward)
    {
        Vector3 targetCameraPos = targetPos + PositionOffset;
        // Enforce min/max
        targetCameraPos.y = Mathf.Clamp(targetCameraPos.y, MaxMinYPos.x, MaxMinYPos.y);

        trans.position = targetCameraPos;
        lookAtPos = targetPos + forward * LeanDist;
        trans.LookAt(lookAtPos, lookAtUp);
    }

    void LateUpdate()
    {
        // InverseLerp clamps t to 0..1; with defaults, a speed of 30 gives t 0.5 and a field of
        // view of 77.5.
        float t = Mathf.InverseLerp(MinVelocity, MaxVelocity, playerBody.velocity.magnitude);
        cam.fieldOfView = Mathf.Lerp(MinFov, MaxFov, t);

        Transform playerTrans = player.transform;

        if (Vector3.Distance(playerTrans.position, trans.position) > SkipDistance)
        {
            SnapTo(playerTrans.position, playerTrans.forward);
        }

        float deltaTime = Time.deltaTime * TimeScale;

        // Move towards target pos
        Vector3 targetCameraPos = playerTrans.position + PositionOffset;
        // Enforce min/max
        targetCameraPos.y = Mathf.Clamp(targetCameraPos.y, MaxMinYPos.x, MaxMinYPos.y);

        // Covers MoveSpeed times deltaTime of the remaining gap, about 3% per frame at 60 fps with
        // defaults.
        trans.position += (targetCameraPos - trans.position) * MoveSpeed * deltaTime;

        // Look in direction of forward
        Vector3 pVel = playerBody.velocity;
        Vector3 targetPos = playerTrans.position + pVel * LeanDist;

        Vector3 targetMove = (targetPos - lookAtPos)*LookAtMoveSpeed * deltaTime;

        lookAtPos += targetMove;
        trans.LookAt(lookAtPos, lookAtUp);
    }
}
