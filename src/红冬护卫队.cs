/*
 * Escort that snaps to player1 every frame, turned 45 degrees past the player's angle, and removes
 * itself after 103 seconds. A coroutine started in Start loops forever: wait three seconds, then
 * fire 20 volleys 0.1 seconds apart, each volley four bullets in a cross. Its removal sets the
 * shared music back to track 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class 红冬护卫队 : MonoBehaviour
{
    GameObject player;
    public GameObject bullet;


    AudioSource AudioSource;
    /// <summary>
    /// clips[0] plays on arrival and clips[1] once per volley, so at least two entries are needed.
    /// </summary>
    public AudioClip[] clips;
    OneAudioManager AudioManager;
    void Start()
    {
        AudioManager = GameObject.Find("audiomanager").GetComponent<OneAudioManager>();
        AudioSource=GetComponent<AudioSource>();
        // This timed removal also runs OnDestroy below.
        Destroy(gameObject, 103);
        player = GameObject.Find("player1");
        StartCoroutine(shoot());
        AudioSource.PlayOneShot(clips[0], 1);
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = player.transform.position;

        Vector3 temp = player.transform.eulerAngles;
        temp.z += 45;
        transform.eulerAngles=temp;
    }

    IEnumerator shoot()
    {
        while (true)
        {
            yield return new WaitForSeconds(3);
         
            for (int i = 0; i < 20; i++)
            {

                // Four directions 90 degrees apart, offset by the escort's z rotation; at rotation
                // 45 bullets leave at 45, 135, 225 and 315 degrees.
                for (float angle = 0; angle < 360;angle += 90)
                {
                    float x = 1 * Mathf.Cos(((angle - 0) +
                    transform.rotation.eulerAngles.z) * 3.1415926f / 180f);
                    // Spawn point sits one unit out from the escort along that direction.
                    x += transform.position.x;
                    float y = 1 * Mathf.Sin(((angle + 0) + transform.rotation.eulerAngles.z) * 3.1415926f / 180f);
                    y += transform.position.y;
          
                    
                        GameObject bult = Instantiate(bullet);
                        bult.transform.position = new Vector3(x, y, 0);
                        Destroy(bult, 5);
                        Vector2 t;
                        t = new Vector2(Mathf.Cos(((angle - 0) + transform.rotation.eulerAngles.z) * 3.1415926f / 180f),
                            Mathf.Sin(((angle - 0) + transform.rotation.eulerAngles.z) * 3.1415926f / 180f));
                        bult.transform.up = t;
                        // Impulse of 100 along the unit direction; each bullet is removed after 5
                        // seconds.
                        bult.GetComponent<Rigidbody2D>().AddForce(t*100, ForceMode2D.Impulse);

                }
                AudioSource.PlayOneShot(clips[1], 1);
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    private void OnDestroy()
    {
        AudioManager.changemusic(0);
    }
}
