/*
 * Wandering critter: every 3 seconds it picks a new random heading and mirrors its sprite to match
 * it, and Update keeps its velocity at heading × speed. Touching anything not tagged background
 * freezes it for 10 seconds.
 */
using UnityEngine;

public class yuzu : MonoBehaviour
{
    public  bool ismove=true;
    AudioSource audiosource;
    Animator ani;
    public float speed;
    private Vector3 randomDirection;

    void Start()
    {
        audiosource=GetComponent<AudioSource>();
        ani=GetComponent<Animator>();
        InvokeRepeating("MoveRandomly", 0f, 3f); // 每3秒调用一次MoveRandomly方法
    }

    void Update()
    {
        if(ismove==true)
          {
            GetComponent<Rigidbody2D>().velocity=randomDirection*speed;
          }
          else
          {
            GetComponent<Rigidbody2D>().velocity=Vector3.zero;
          }
    }

    void MoveRandomly()
    {
     float x = Random.Range(-1f, 1f);
     float y = Random.Range(-1f, 1f);
     randomDirection = new Vector3(x, y, 0).normalized;
      if(x>0)
       {
        // A heading with positive x turns it 180 degrees about Y, which mirrors the sprite
        // horizontally.
        transform.rotation = Quaternion.Euler(0, 180, 0);
       }
       else
       {
       transform.rotation = Quaternion.Euler(0, 0, 0);
       }
    }
    private void OnCollisionEnter2D(Collision2D other) {
       if(other.gameObject.tag!="background")
        {
            ismove=false;
            ani.SetBool("stop",true);
            // Each collision schedules its own restart; startmove acts only while the critter is
            // still stopped.
            Invoke("startmove",10);
        }
        if(other.gameObject.CompareTag("Player"))
        {
            audiosource.Play();
        }
    }
    void startmove()
    {
        if(ismove==false)
        {
            ani.SetBool("stop",false);
            ismove=true;
        }
    }
}
