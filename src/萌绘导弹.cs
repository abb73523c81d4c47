/*
 * Missile that flies along its own up axis at 10 units per second for 2 seconds, covering 20
 * units; when destroyed it spawns a half-scale explosion for 1 second and shakes the camera.
 */
using Cinemachine;
using UnityEngine;

public class 萌绘导弹 : MonoBehaviour
{
    public GameObject boom;
    CinemachineImpulseSource ImpulseSource;
    void Start()
    {
        ImpulseSource=GetComponent<CinemachineImpulseSource>();
        Destroy(this.gameObject,2f);
    }
    void Update()
    {
        transform.Translate(Vector2.up*10*Time.deltaTime);
    }
    private void OnDestroy() {
        GameObject x=Instantiate(boom,transform.position,transform.rotation);
        x.transform.localScale=new Vector3(0.5f,0.5f,0.5f);
        Destroy(x,1f);
        cameramanager.instance.camerashake(ImpulseSource);
    }

}
