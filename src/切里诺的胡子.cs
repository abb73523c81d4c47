/*
 * Attaches itself to the first object tagged Player that touches its trigger, then spawns the
 * assigned object and tells the shared audio manager to switch music.
 */
using UnityEngine;

public class 切里诺的胡子 : MonoBehaviour
{

    public GameObject other;
    OneAudioManager AudioManager;
    void Start()
    {
        // Needs an object named audiomanager carrying OneAudioManager when the scene starts.
        AudioManager = GameObject.Find("audiomanager").GetComponent<OneAudioManager>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            transform.SetParent(collision.gameObject.transform);
            // Local values are relative to the player: flipped 180 degrees, raised 2.3 units,
            // shown at half size.
            transform.localEulerAngles = new Vector3(0,0,180);
            transform.localPosition = new Vector3(-0.3f,2.3f,0);
            transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            Instantiate(other);
            AudioManager.changemusic(1);
        }
    }
}
