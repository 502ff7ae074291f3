/*
 * Keeps the camera looking at the player and moves it to a spot five units up and five along the
 * player's facing whenever the player is beyond MoveCameraThreshold or something in Mask blocks
 * the line to one unit above the player.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CinematicCamera : CameraController
{
    public LayerMask  Mask;
    Player player;
    public float MoveCameraThreshold = 10;

    void Start()
    {
        player = Dependencies.Get<Player>();
    }

    void LateUpdate()
    {
        // Compares squared lengths, so no square root is needed.
        if ((player.transform.position - transform.position).sqrMagnitude > MoveCameraThreshold * MoveCameraThreshold)
        {
            ResetCameraPos();
        }
        Vector3 dir = ((player.transform.position + Vector3.up) - transform.position);
        Ray ray = new Ray(transform.position, dir);
        Debug.DrawRay(ray.origin, dir);
        if (Physics.Raycast(ray, dir.magnitude, Mask))
        {
            ResetCameraPos();
        }
        transform.LookAt(player.transform.position);
    }

    void ResetCameraPos()
    {
        transform.position = player.transform.position +
            Vector3.up * 5 + Vector3.left * 2 + player.transform.forward * 5;
    }

}
