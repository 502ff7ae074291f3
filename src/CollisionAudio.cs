/*
 * Plays a random impact sound for a vehicle when it hits something, using the relative collision
 * speed, and when any wheel touches down, using its downward speed. Both paths go through
 * PlayCollision, which ignores speeds up to MagnitudeThreshold and calls within MinInterval
 * seconds of the last sound. Collisions arrive through the dispatcher event subscribed in Start
 * and removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollisionAudio : MonoBehaviour
{
    // References
    public CollisionEventDispatcher CollisionEventDispatcher;
    public fenladex.CarController Vehicle;

    // Dependencies
    Persistent pers;
    AudioPlayer audioPlayer;

    // Settings
    [Space]
    public List<AudioPlayer.ID> AudioIDs;
    [Space]
    public float MagnitudeThreshold = 2.0f;
    public float MagnitudeMax = 4.0f;
    [Space]
    public bool ScaleVolume = true;
    public float VolumeMul = 0.7f;
    public float MinInterval = 0.05f;

    // Internal
    float timeSinceSfx;
    Rigidbody body;
    WheelEffects[] wheels;
    /// <summary>
    /// Grounded state of each wheel from the previous frame, used to detect landings.
    /// </summary>
    bool[] wheelStatus;

    private void Start()
    {
        pers = Dependencies.Get<Persistent>();
        audioPlayer = Dependencies.Get<AudioPlayer>();

        wheels = Vehicle.GetComponentsInChildren<WheelEffects>();
        wheelStatus = new bool[wheels.Length];
        body = Vehicle.GetComponent<Rigidbody>();

        timeSinceSfx = 0.0f;

        CollisionEventDispatcher.OnCollisionEnterEvent += OnCollisionEnter;
    }

    private void Update()
    {
        timeSinceSfx += Time.deltaTime;

        int newlyGrounded = 0;
        for (int i = 0; i < wheels.Length; i++)
        {
            bool grounded = wheels[i].IsGrounded;
            if (grounded && !wheelStatus[i])
            {
                newlyGrounded++;
            }

            wheelStatus[i] = grounded;
        }

        if (newlyGrounded > 0)
        {
            // Negated so a falling vehicle gives a positive speed.
            float yVel = -body.velocity.y;
            PlayCollision(yVel);
        }
    }

    private void OnDestroy()
    {
        CollisionEventDispatcher.OnCollisionEnterEvent -= OnCollisionEnter;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (!pers.SavedData.SfxEnabled)
        {
            return;
        }
        // The event still reaches a disabled component, so this check is needed to silence it.
        if (!enabled)
        {
            return;
        }
        if (collision.contacts.Length == 0)
        {
            return;
        }

        var c = collision.contacts[0];
        if (c.thisCollider is WheelCollider)
        {
            Debug.Log("WheelCollider! ");
        }

        float magnitude = collision.relativeVelocity.magnitude;
        PlayCollision(magnitude);
    }

    void PlayCollision(float magnitude)
    {
        if (timeSinceSfx < MinInterval)
        {
            return;
        }

        if (magnitude > MagnitudeThreshold)
        {
            // AudioIDs needs at least one entry; the integer Random.Range excludes its upper
            // bound.
            var id = AudioIDs[Random.Range(0, AudioIDs.Count)];
            
            float volume = 1.0f;
            if (ScaleVolume)
            {
                // With defaults, a magnitude of 3 gives (3 - 2) / (4 - 2) = 0.5, then 0.35 after
                // VolumeMul.
                volume = Mathf.Clamp01((magnitude - MagnitudeThreshold) / (MagnitudeMax - MagnitudeThreshold));
            }
            volume *= VolumeMul;

            audioPlayer.Play(id, volume);

            timeSinceSfx = 0.0f;
        }
    }
}
