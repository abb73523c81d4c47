/*
 * Ranged enemy: for its first 10 seconds it faces player1, closes in while more than 6 units away
 * and fires bursts of bullets; afterwards it backs away. A bomb car is launched every 5 seconds
 * from 1 second in, and the enemy removes itself once it is more than 20 units from the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class 宫子 : MonoBehaviour
{
    public GameObject bullet,boommercar;
    GameObject player;
    float timmer;
    float dis;
    Rigidbody2D rb;
    AudioSource AudioSource;
    public AudioClip[] clips;
    // Start is called before the first frame update
    void Start()
    {
        AudioSource=GetComponent<AudioSource>();
        AudioSource.PlayOneShot(clips[0]);
        rb=GetComponent<Rigidbody2D>();
        StartCoroutine(shoot());
        player=GameObject.Find("player1");
        InvokeRepeating("swampboomcar",1,5);
      
    }

    void FixedUpdate()
    {
       dis=Vector2.Distance(player.transform.position,transform.position);
        // Time.deltaTime inside FixedUpdate returns the fixed step, so timmer counts the seconds
        // since spawn that both the movement phase and the shoot loop read.
        timmer+=Time.deltaTime;
        float angle=anglebetween(transform.position,player.transform.position);
        if(timmer<10)
        {
              transform.rotation=Quaternion.Euler(new Vector3(0,0,180-angle));
              if(dis  >6)
                {
                  rb.AddForce((player.transform.position-transform.position).normalized*50);
                }
        }
        else
        {
          rb.AddForce((transform.position-player.transform.position).normalized*50);
        }
        if(dis >20)
        {
          Destroy(this.gameObject);
        }
    }
    void swampboomcar()
    {
      AudioSource.PlayOneShot(clips[2]);
      GameObject x= Instantiate(boommercar,transform.position,transform.rotation);
      x.GetComponent<Rigidbody2D>().AddForce(20*transform.right,ForceMode2D.Impulse);
      
    }
IEnumerator shoot()
{
  // The 10-second limit is checked only between bursts, so each burst of 8 bullets 0.2 seconds
  // apart, taking 1.6 seconds, finishes once begun.
  while(timmer<10)
  {
     for(int i=0;i<8;i++)
    {
      AudioSource.PlayOneShot(clips[1]);
      GameObject x=Instantiate(bullet,transform.position,transform.rotation);
      x.GetComponent<Rigidbody2D>().AddForce(transform.up*100,ForceMode2D.Impulse);
      Destroy(x,10);
      yield return new WaitForSeconds(0.2f);
    }
  }
}
    float anglebetween(Vector3 a,Vector3 b)
    {
        float r=Mathf.Atan2(a.x-b.x,a.y-b.y);
        return r*Mathf.Rad2Deg;
    }
}
