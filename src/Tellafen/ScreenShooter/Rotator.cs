/*
 * Spins the object each frame at Angles degrees per second, independent of frame rate.
 */
namespace Tellafen.ScreenShooter
{
    using UnityEngine;

    public class Rotator : MonoBehaviour
    {
        public Vector3 Angles;

        protected void Update()
        {
            transform.Rotate(Angles * Time.deltaTime);
        }
    }
}
