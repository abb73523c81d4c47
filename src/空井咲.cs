/*
 * Ranged enemy that faces player1 on every step: for 10 seconds it closes in while more than 6
 * units away, then it backs off. Two coroutines started together launch bullets from bullet[0] and
 * bullet[1] on matching 3-second pauses until timmer reaches 20.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class 空井咲 : MonoBehaviour
{
    public GameObject[] bullet;
    GameObject player;
    float timmer;
    float dis;
    Rigidbody2D rb;
    AudioSource AudioSource;
    public AudioClip[] clips;
    void Start()
    {
        AudioSource=GetComponent<AudioSource>();
        AudioSource.PlayOneShot(clips[0]);
        rb=GetComponent<Rigidbody2D>();
         // shoot fires the bullet volleys and boom throws the bombs.
         StartCoroutine(shoot());
         StartCoroutine(boom());
        player=GameObject.Find("player1");
    }
    void FixedUpdate()
    {
        timmer+=Time.deltaTime;
        dis=Vector2.Distance(player.transform.position,transform.position);
        float angle=anglebetween(transform.position,player.transform.position);
        transform.rotation=Quaternion.Euler(new Vector3(0,0,180-angle));
        // The 20-unit despawn applies both while chasing and while retreating.
        if(dis >20)
        {
          Destroy(this.gameObject);
          // Destroy takes effect at the end of the frame, so the return stops this step from also
          // adding a force.
          return;
        }
        if(timmer<10)
        {
          if(dis  >6)
            {
              rb.AddForce((player.transform.position-transform.position).normalized*50);
            }
        }
        else
        {
          rb.AddForce((transform.position-player.transform.position).normalized*50);
        }
    
     
    }
    float anglebetween(Vector3 a,Vector3 b)
    {
        float r=Mathf.Atan2(a.x-b.x,a.y-b.y);
        return r*Mathf.Rad2Deg;
    }
IEnumerator shoot()
{
 yield return new WaitForSeconds(1);
 // After the shared 1-second delay, each cycle waits 3 seconds and then fires 10 bullets 0.1
 // seconds apart, so a cycle lasts about 4 seconds; the limit is checked only between cycles.
 while(timmer<20)
 {
  yield return new WaitForSeconds(3);
  for(int i=0;i<10;i++)
    {
      GameObject a=Instantiate(bullet[0],transform.position,transform.rotation);
      a.GetComponent<Rigidbody2D>().AddForce(transform.up*130,ForceMode2D.Impulse);
      AudioSource.PlayOneShot(clips[1]);
      Destroy(a,10);
      yield return new WaitForSeconds(0.1f);
    }
 }
}
IEnumerator boom()
{ yield return new WaitForSeconds(1);
  while(timmer<20)
  {
     yield return new WaitForSeconds(3);
 // Two throws 0.5 seconds apart make this cycle 4 seconds long as well, so volleys and throws keep
 // starting together.
 for(int i=0;i<2;i++)
    {
      GameObject a=Instantiate(bullet[1],transform.position,transform.rotation);
      a.GetComponent<Rigidbody2D>().AddForce(transform.up*100,ForceMode2D.Impulse);
      yield return new WaitForSeconds(0.5f);
    }
  }
   
   
}
}
