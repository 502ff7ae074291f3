/*
 * Turns its transform every frame by Speed, in degrees per second about its local axes.
 */
using UnityEngine;

namespace fenladex.animation
{
    public class Rotator : MonoBehaviour
    {
        public Vector3 Speed = new Vector3(0f, 90f, 0f);

        void Update()
        {
            transform.Rotate(Speed.x * Time.deltaTime, Speed.y * Time.deltaTime, Speed.z * Time.deltaTime);
        }
    }
}
