/*
 * Makes the monster manager target this object for LifeTime seconds while a detached pulse ring
 * follows it. Afterwards it restores the manager's target and destroys both objects.
 */
using UnityEngine;

public class Decoy : MonoBehaviour
{
	public float LifeTime = 10f;
	public Transform PulseRing;
	float age;

	// Use this for initialization
	void Start ()
	{
		age = 0f;
		Dependencies.Get<MonsterManager>().SetNewTarget( transform );

		// The ring is moved to the parent so it no longer inherits this object's rotation, and
		// Update copies only the position.
		PulseRing.SetParent( transform.parent );
		PulseRing.eulerAngles = Vector3.zero;
	}

	// Update is called once per frame
	void Update ()
	{
		age += Time.deltaTime;
		PulseRing.position = transform.position;

		if (age > LifeTime)
		{
			Dependencies.Get<MonsterManager>().ResetTarget();
			// The ring is no longer a child, so it has to be destroyed separately.
			Object.Destroy( gameObject );
			Object.Destroy( PulseRing.gameObject );
		}
	}
}
