/*
 * Dormant enemy that wakes on contact: until the player touches it while teammembers is set, it
 * only turns so that its up axis points away from player1. Once awake it fires every 3 seconds and
 * summons three allies. It faces the player from farther than 5 units and pushes away when closer.
 * After 10 active seconds it keeps retreating and is removed beyond 20 units.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class 美游 : MonoBehaviour
{
  AudioSource audioSource;
   Rigidbody2D enemyrb;
   GameObject player;
   SpriteRenderer spriteRenderer;
  public GameObject bullet;
  float timmer;
  public bool ismove;
  public bool teammembers;
  public bool FirstFarthest;
 public ParticleSystem part;
 float dis;
  public AudioClip[] clips;
  public Sprite[] image;
  public GameObject[] teams;
    // Start is called before the first frame update
    void Start()
    {
      audioSource=GetComponent<AudioSource>();
     spriteRenderer=GetComponent<SpriteRenderer>();
    player=GameObject.Find("player1");
    enemyrb = GetComponent<Rigidbody2D>();
    }

    void FixedUpdate()
    {
    dis =Vector3.Distance(transform.position,player.transform.position);     
      if(ismove)
        { 
         // timmer advances only while the enemy is active, so the 10-second retreat counts from
         // waking, not from spawn.
         timmer+=Time.deltaTime;
          float angle=anglebetween(transform.position,player.transform.position);
          if(dis>5)
          {
            spriteRenderer.sprite=image[0];
            transform.rotation=Quaternion.Euler(new Vector3(0,0,180-angle));
            FirstFarthest=true;
          }
          else 
          {
           // Within 5 units it shows image[1] and pushes away at 60 with its up axis pointing
           // away, so shots fired then head away from the player.
           spriteRenderer.sprite=image[1];
            enemyrb.AddForce((transform.position-player.transform.position).normalized*60);
            transform.rotation=Quaternion.Euler(new Vector3(0,0,-angle));
          }
         if(timmer>10)
        {
          enemyrb.AddForce((transform.position-player.transform.position).normalized*50);
          if(dis >20)
          {
          Destroy(this.gameObject);
          return;
          }
        }
      }
      else
      {
        float angle=anglebetween(transform.position,player.transform.position);
        transform.rotation=Quaternion.Euler(new Vector3(0,0,-angle));
        
      }
    }
    private void OnCollisionEnter2D(Collision2D collision) {
      if(collision.gameObject.CompareTag("Player")&&teammembers==true)
      {
        audioSource.PlayOneShot(clips[0],1);
        Instantiate(part,transform.position,transform.rotation);
        StartCoroutine(shoot());
        StartCoroutine(swampteammembers());
        spriteRenderer.enabled=true;
        ismove=true;
        // Clearing teammembers means waking happens once; later player contacts start no extra
        // coroutines.
        teammembers=false;
      }
    }
   IEnumerator shoot()
{
  while(true)
  {
    audioSource.PlayOneShot(clips[1],2);
    GameObject x=Instantiate(bullet,transform.position,transform.rotation);
    Destroy(x,10);
    x.GetComponent<Rigidbody2D>().AddForce(transform.up*100,ForceMode2D.Impulse);
    yield return new WaitForSeconds(3f);
  }
}
  float anglebetween(Vector3 a,Vector3 b)
    {
        float r=Mathf.Atan2(a.x-b.x,a.y-b.y);
        return r*Mathf.Rad2Deg;
    }
    IEnumerator swampteammembers()
    {
      yield return new WaitForSeconds(3);
      // Spawns teams[0] to teams[2] one second apart, starting 3 seconds after waking, so teams
      // needs at least three entries.
      for(int i=0;i<3;i++)
      {
              Instantiate(teams[i],transform.position,transform.rotation);
              yield return new WaitForSeconds(1f);
      }
        
    }
}
