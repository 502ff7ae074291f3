/*
 * Marks where the player is delivered: at start it spawns the level's drop ship and gives it the
 * player's Rigidbody as cargo and this transform as its landing point.
 */
using UnityEngine;

public class PlayerSpawn : MonoBehaviour
{
    private void Awake()
    {
        Dependencies.Set<PlayerSpawn>(this);
    }

    private void Start()
    {
        Player player = Dependencies.Get<Player>();
        
        Game game = Dependencies.Get<Game>();
        GameObject dropShipObject = Instantiate(game.DropShipPrefab);
        
        dropShipObject.GetComponent<DropShip>().Cargo = player.GetComponent<Rigidbody>();
        dropShipObject.GetComponent<DropShip>().SpawnPosRot = transform;
    }
}
