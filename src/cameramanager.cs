using Cinemachine;
using UnityEngine;

/// <summary>
/// Shakes the camera for whoever asks through the shared instance.
/// </summary>
public class cameramanager : MonoBehaviour
{
    public static cameramanager instance;
    void Start()
    {
        instance=this;
    }
    public void camerashake(CinemachineImpulseSource source)
    {
        source.GenerateImpulse();
    }
}
