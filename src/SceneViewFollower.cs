/*
 * An empty component with no fields or behaviour, so adding it changes nothing at runtime.
 */
using UnityEngine;

public class SceneViewFollower : MonoBehaviour
{
}
