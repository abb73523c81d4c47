/*
 * Player controller: FixedUpdate turns the body with the horizontal axis and thrusts along its
 * facing with the vertical axis, while Update lets a held Space charge a forward impulse.
 * Collisions knock enemies back, give a timed knockback boost from powerups and play sounds.
 * Leaving the background trigger stops movement and raises gameover. The speed, force and power
 * fields are shared, so a charge or a powerup changes what the other paths do.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class player : MonoBehaviour
{
    [Header("移动变量")]
    public float speed=50;
    float rspeed=50;
    public float force=20;
    public int dashnumber=5;
    public bool ismove=true;
    [Header("虚拟摇杆")]
    protected Joystick joystick;
    joybuttom joybuttom;
    Rigidbody2D rbody;
    public GameObject target;
    AudioSource AudioSource;
    public AudioClip[] audioClips;
    float horizontal, vertical;
    public GameObject dash;
    public float dashtime;
    [Header("游戏变量")]
    public bool gameover=false;
    public bool ispowerup=false;
    public float power=0;
    Animator ani;
    void Start()
    {
        if (joybuttom != null)
        {
            joybuttom = GameObject.Find("JoyButton").GetComponent<joybuttom>();
        }
        if(joystick != null)
        {
            //获取绑定变量
            joystick = FindObjectOfType<Joystick>();
        }
        AudioSource = GetComponent<AudioSource>();
        ani=GetComponent<Animator>();
        rbody=GetComponent<Rigidbody2D>();
    }

    void FixedUpdate()
    {
       move();
    }

    /// <summary>
    /// Input.GetKeyUp is true only in the frame the key comes up, so the charge is polled in
    /// Update, where no release frame can be skipped.
    /// </summary>
    private void Update() {
        powermove();
    }
    void move()
    {
        if (ismove == true)
        {
            horizontal = Input.GetAxis("Horizontal");
            vertical = Input.GetAxis("Vertical");
            // At full input and a 0.02 s physics step this is 1 × -4 × 50 × 0.02 = -4 degrees per
            // step, so pressing right turns clockwise.
            transform.Rotate(horizontal * new Vector3(0, 0, -4) * rspeed * Time.fixedDeltaTime);
            rbody.AddForce(transform.up * speed * vertical);
            ani.SetFloat("vertical",vertical);
        }
    }
    void mobilemove()
    {
        Vector2 dir = new Vector2(joystick.Vertical, joystick.Horizontal);
        ani.SetFloat("vertical",dir.magnitude);
        if(ismove == true && dir != Vector2.zero)
        {
            float angle= Mathf.Atan2(joystick.Vertical,joystick.Horizontal) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.Euler(0,0,angle-90);
            rbody.AddForce(transform.up * speed);
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
       if (collision.gameObject.CompareTag("background"))
        {
            ismove = false;
            gameover = true;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("enemy"))
        {
            Rigidbody2D targetbody = collision.gameObject.GetComponent<Rigidbody2D>();
            Vector3 dir = collision.gameObject.transform.position - transform.position;
            // The offset is not normalized, so knockback grows with the distance between centres
            // as well as with force.
            targetbody.AddForce(dir * force, ForceMode2D.Impulse);
            AudioSource.PlayOneShot(audioClips[0], 1);
            ani.SetTrigger("beattack");
          

        }
        if(collision.gameObject.CompareTag("powerup"))
        {
            // A powerup raises knockback to 200; the countdown started below sets it to 5 after 3
            // seconds, and each pickup starts its own countdown.
            force=200;
            AudioSource.PlayOneShot(audioClips[2], 0.5f);
            Destroy(collision.gameObject);
            StartCoroutine("powerupcountdown");
        }
        if(collision.gameObject.CompareTag("food"))
        {
            AudioSource.PlayOneShot(audioClips[1],0.5f);
        }
    }
    IEnumerator powerupcountdown()
    {
        yield return new WaitForSeconds(3f);
        force=5;
    }
    void powermove()
    {
        if(Input.GetKey(KeyCode.Space))
        {
             power+=Time.deltaTime;
              speed=25;
        }
        if(Input.GetKeyUp(KeyCode.Space))
        {
               // The impulse scales with charge time: held for 1 second, power is 1 and the
               // impulse is 20 along the facing.
               rbody.AddForce(transform.up * power*20, ForceMode2D.Impulse);
              // Short taps still get their impulse, but the sound and dash effect need more than
              // half a second of charge; the effect object lives 0.2 seconds.
              if(power>0.5)
              {
                 AudioSource.PlayOneShot(audioClips[3],1.5f);
                 Destroy(Instantiate(dash,transform.position,transform.rotation), 0.2f);
              }
                
                power=0;
                 speed=50;
        }
    }
    void mobilepowermove()//弃用
    {
        if(joybuttom.press==true)
        {
             power+=Time.deltaTime;
              speed=30;
        }
        if(joybuttom.press==false&&power>0)
        {
            if(power>0.5)
              {
               rbody.AddForce(transform.up * power*20, ForceMode2D.Impulse);
               AudioSource.PlayOneShot(audioClips[3],1.5f);
                Instantiate(dash,transform.position,transform.rotation);
              }
              
                power=0;
                 speed=50;
        }
    }
}
