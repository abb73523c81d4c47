/*
 * Homing bomb car: each physics step it pulls toward the object named player1 and faces it; it
 * expires after 10 seconds, and touching a Player or enemy knocks that target back, removes the
 * car and leaves the part prefab.
 */
using UnityEngine;

public class BoommerCar : MonoBehaviour
{
    GameObject player;
    Rigidbody2D rb;
    public GameObject part;
    // Start is called before the first frame update
    void Start()
    {
        rb=GetComponent<Rigidbody2D>();
        player=GameObject.Find("player1");
        Destroy(this.gameObject,10f);
    }

    void FixedUpdate()
    {
        rb.AddForce((player.transform.position-transform.position).normalized*30);
        float angle=anglebetween(transform.position,player.transform.position);
        // With the player directly above, anglebetween gives 180 and the rotation is 0; with the
        // player directly right, it gives -90 and the rotation is 270, so transform.up points at
        // the player.
        transform.rotation=Quaternion.Euler(new Vector3(0,0,180-angle));
    }
    float anglebetween(Vector3 a,Vector3 b)
    {
        float r=Mathf.Atan2(a.x-b.x,a.y-b.y);
        return r*Mathf.Rad2Deg;
    }
    private void OnCollisionEnter2D(Collision2D collision) {
        if(collision.gameObject.CompareTag("Player")||collision.gameObject.CompareTag("enemy"))
        {
            Rigidbody2D targetbody = collision.gameObject.GetComponent<Rigidbody2D>();
            Vector3 dir = collision.gameObject.transform.position - transform.position;
            targetbody.AddForce(dir * 90, ForceMode2D.Impulse);
            Destroy(this.gameObject);
            Instantiate(part,transform.position,transform.rotation);
        }
    }
}
