/*
 * Counts down missile hits and, once the count drops below 1, removes itself, leaves the beard one
 * unit above its spot and stops the manager's music.
 */
using UnityEngine;

public class 切里诺雕像 : MonoBehaviour
{
    public GameObject beard;
    public int index;
    OneAudioManager AudioManager;
    void Start()
    {
        AudioManager= GameObject.Find("audiomanager").GetComponent<OneAudioManager>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("missile"))
        {
            // With index 3 it breaks on the third missile; with 0 or less, on the first.
            index--;
            if (index < 1)
            {
                // Unity destroys at frame end, so the transform below is still readable.
                Destroy(gameObject);
                Vector3 v1 = new Vector3(transform.position.x, transform.position.y+1, 0);
                Instantiate(beard, v1, transform.rotation);
                AudioManager.stopplay();
            }
        }
    }
}
