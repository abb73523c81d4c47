using UnityEngine;

/// <summary>
/// Boss bullet: knocks back anything with a Rigidbody2D and is always destroyed on its first
/// collision.
/// </summary>
public class RabbitBullet : MonoBehaviour
{
    public float power;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    private void OnCollisionEnter2D(Collision2D collision) {
        Rigidbody2D targetbody = collision.gameObject.GetComponent<Rigidbody2D>();
        if(targetbody!=null)
        {
            Vector3 dir = collision.gameObject.transform.position - transform.position;
            // Push scales with centre distance times power, since dir is not normalized.
            targetbody.AddForce(dir * power, ForceMode2D.Impulse);
        } 
        Destroy(this.gameObject);
    }
}
