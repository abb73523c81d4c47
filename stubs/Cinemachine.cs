// Stand-in for Cinemachine, not the package itself: an impulse source that prints the camera shake it would make.
using StandIn;
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineImpulseSource : MonoBehaviour
    {
        public void GenerateImpulse() => Host.print($"{gameObject.name} shakes the camera");
    }
}
