/*
 * Chaser enemy: it pushes toward player1 with the speed force, is shoved away from the player
 * while overlapping a missile, and knocks the player back while overlapping them. After leaving
 * the background trigger it stops and is destroyed 5 seconds later.
 */
using UnityEngine;

public class 内格小桃 : MonoBehaviour
{
    public bool ismove=true;
    public float speed;
    public CircleCollider2D coll;
    GameObject player;
    Rigidbody2D enemyrb;
    Animator ani;
    AudioSource audioSource;
    AudioClip clip;
    // Start is called before the first frame update
    void Start()
    {
        audioSource=GetComponent<AudioSource>();
        player=GameObject.Find("player1");
        enemyrb = GetComponent<Rigidbody2D>();
         ani=GetComponent<Animator>();
        
    }

    void FixedUpdate()
    {
        move();
    }
    void move()
    {
        if(ismove==true)
        {
         enemyrb.AddForce((player.transform.position-transform.position).normalized*speed);
         float angle=anglebetween(transform.position,player.transform.position);
         // Using -angle rather than 180-angle is half a turn different, so transform.up points
         // away from the player: with the player directly above, angle is 180 and up faces down.
         transform.rotation=Quaternion.Euler(new Vector3(0,0,-angle));
        }
        
    }
     float anglebetween(Vector3 a,Vector3 b)
    {
        float r=Mathf.Atan2(a.x-b.x,a.y-b.y);
        return r*Mathf.Rad2Deg;
    }
    /// <summary>
    /// OnTriggerStay2D runs every physics step while the colliders overlap, so the push, the
    /// knockback impulse and the sound repeat for as long as contact lasts.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision) {
        if(collision.gameObject.CompareTag("missile"))
        {
            ani.SetTrigger("behit");
            Vector3 dir=transform.position-player.transform.position;
            enemyrb.AddForce(dir*50,ForceMode2D.Force);
        }
        if(collision.gameObject.CompareTag("Player")) 
        {
            Rigidbody2D targetbody = collision.gameObject.GetComponent<Rigidbody2D>();
            Vector3 dir = collision.gameObject.transform.position - transform.position;
            targetbody.AddForce(dir * 30, ForceMode2D.Impulse);
            ani.SetTrigger("attack");
            audioSource.Play();
        }
    }
    private void OnTriggerExit2D(Collider2D collision) {
        if(collision.gameObject.CompareTag("background"))
        {
          Invoke("destory",5f);
          ismove=false;
        }
    }
    void destory()
    {
        Destroy(this.gameObject);
    }
}
