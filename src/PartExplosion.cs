/*
 * Blows apart the rigidbodies under this object and spawns an explosion effect at its position,
 * then after Delay seconds turns off their colliders and itself when DisableDelay is positive.
 */
using UnityEngine;

public class PartExplosion : MonoBehaviour
{
    public GameObject ExplosionPrefab;

    float time;


    // Use this for initialization
    void Start()
    {
        time = 0;
        var rigidBodies = GetComponentsInChildren<Rigidbody>();
        foreach (var r in rigidBodies)
        {
            // Direction from CenterOffset to each body's local position; a body exactly at
            // CenterOffset gets a zero direction and only InheritedVelocity.
            Vector3 direction = (r.transform.localPosition - CenterOffset);
            direction.Normalize();
            r.velocity = direction * Force + InheritedVelocity;
            // Random spin of up to 2 radians per second on each axis.
            r.angularVelocity = new Vector3(Random.Range(-2.0f, 2.0f), Random.Range(-2.0f, 2.0f),Random.Range(-2.0f, 2.0f));
        }

        GameObject explosion = Instantiate(ExplosionPrefab);
        explosion.transform.position = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime;
        if (time > Delay && DisableDelay > 0)
        {
            var colliders = GetComponentsInChildren<Collider>();
            foreach (var c in colliders)
            {
                c.enabled = false;
            }
            enabled = false;
        }
    }

    public Vector3 InheritedVelocity = Vector3.zero;
    public Vector3 CenterOffset = Vector3.zero;
    public float Force = 10;
    public float Delay = 1;
    public float DisableDelay = -1;
}
