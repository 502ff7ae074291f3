/*
 * Damages the player on contact. The first contact deals InitDamage with a random hurt sound and
 * an optional push, no more often than InitDamageMinIntervalSeconds. While contact lasts,
 * SustainedDamagePerSecond is dealt scaled by frame time. Contact comes from physics collision
 * callbacks or, when enabled, a sphere overlap each physics step. OnDamageMade reports each amount
 * and whether it was the initial hit.
 */
using UnityEngine;
using DG.Tweening;

namespace fenladex
{
    [RequireComponent(typeof(Rigidbody))]
    public class Hurter : MonoBehaviour
    {
        public AudioPlayer.ID[] HurtSfxIDs;

        public float InitDamage = 25f;
        public float SustainedDamagePerSecond = 10f;
        public float InitDamageMinIntervalSeconds = 1f;
        public float PushForceStrength = 0f;

        [Header("Custom detection")]
        public bool UseCustomCollisionDetection;
        public float OverlapRadius = 1.7f;
        public LayerMask HitMask;

        private Player player;

        private bool inContactWithTarget;
        private float timeSinceInitDamage;

        /// <summary>
        /// Single-slot buffer for the non-allocating overlap. Only whether anything was hit
        /// matters.
        /// </summary>
        private Collider[] hitResult = new Collider[1];

        public event System.Action<float, bool> OnDamageMade;

        private void Start()
        {
            player = Dependencies.Get<Player>();
            // Starts above the interval so the very first contact deals the initial damage.
            timeSinceInitDamage = InitDamageMinIntervalSeconds + 1f;
        }

        private void OnCollisionEnter(Collision collision)
        {
            // Entry checks the Player tag, while exit compares against the player object itself.
            if (player != null && collision.gameObject.CompareTag("Player"))
            {
                CollisionStart();
            }
        }

        private void OnCollisionExit(Collision collision)
        {
            if (player != null && collision.gameObject == player.gameObject)
            {
                inContactWithTarget = false;
            }
        }

        private void Update()
        {
            if (inContactWithTarget)
            {
                player.Hurt(SustainedDamagePerSecond * Time.deltaTime);
                OnDamageMade?.Invoke(SustainedDamagePerSecond * Time.deltaTime, false);
            }

            timeSinceInitDamage += Time.deltaTime;
        }

        private void CollisionStart()
        {
            if (timeSinceInitDamage > InitDamageMinIntervalSeconds)
            {
                player.Hurt(InitDamage);
                var audioPlayer = Dependencies.Get<AudioPlayer>();
                // The integer Random.Range excludes its upper bound, so the index stays within the
                // array.
                audioPlayer.Play(HurtSfxIDs[Random.Range(0, HurtSfxIDs.Length)]);

                OnDamageMade?.Invoke(InitDamage, true);

                // No push once the hit has brought health to zero.
                if (PushForceStrength > 0 && player.Health > 0)
                {
                    // Push player back
                    var pushDir = transform.forward;
                    pushDir.Normalize();
                    // Forward is normalized, then its vertical part is replaced by 0.3 to lift the
                    // push.
                    pushDir.y = 0.3f;

                    // Applied halfway between the two objects and low at y 0.2, so the force can
                    // also rotate the player's body.
                    Vector3 pushAt = (transform.position + player.transform.position) * 0.5f;
                    pushAt.y = 0.2f;

                    Rigidbody playerBody = player.GetComponent<Rigidbody>();

                    playerBody.AddForceAtPosition(pushDir * PushForceStrength, pushAt, ForceMode.VelocityChange);
                }

                timeSinceInitDamage = 0;
            }

            // Set even inside the cooldown, so sustained damage starts on any contact.
            inContactWithTarget = true;
        }

        private void FixedUpdate()
        {
            if (UseCustomCollisionDetection)
            {
                // While overlapping, CollisionStart runs every physics step. The cooldown limits
                // the initial hit, and contact ends on the first step with no overlap.
                int hits = Physics.OverlapSphereNonAlloc(transform.position, OverlapRadius, hitResult, HitMask);
                if (hits > 0)
                {
                    CollisionStart();
                }

                if (inContactWithTarget && hits == 0)
                {
                    inContactWithTarget = false;
                }
            }
        }
    }
}
