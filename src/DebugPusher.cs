/*
 * Pressing C gives the player's rigidbody a random horizontal impulse with a fixed upward part.
 */
using UnityEngine;

public class DebugPusher : MonoBehaviour
{
	Player player;
	public float PushForceStrength = 13f;

	// Use this for initialization
	void Start ()
	{
		player = Dependencies.Get<Player>();
	}

	// Update is called once per frame
	void Update ()
	{       
        if (Input.GetKeyDown (KeyCode.C))
		{
			Vector3 dir = Random.onUnitSphere;
			dir.Normalize();
			// y is set after normalising, so the vector is no longer unit length: a horizontal
			// spread up to 1 plus 0.4 lift, both scaled by PushForceStrength.
			dir.y = 0.4f;

			Vector3 randomPos = Random.onUnitSphere;
			randomPos.y = 0.2f;

			player.GetComponent<Rigidbody>().AddForceAtPosition(dir * PushForceStrength, player.transform.position + randomPos, ForceMode.VelocityChange);
		}
    }
}
