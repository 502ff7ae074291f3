/*
 * Publishes this object's Camera statically; the latest one to awaken wins.
 */
using UnityEngine;

public class MainCameraTag : MonoBehaviour
{
    public static Camera MainCamera { get; private set; }

    void Awake()
    {
        MainCamera = GetComponent<Camera>();
    }
}
