/*
 * Strike launcher: after 1 second it repeatedly marks the player's current spot with a 3× scaled
 * range object for 2 seconds and spawns a shell 20 units above that spot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class 萌绘导弹发射器 : MonoBehaviour
{
    public GameObject shell;
    public GameObject range;
    GameObject player;
    // Start is called before the first frame update
    void Start()
    {
        player=GameObject.Find("player1");
        // The 3-second lifetime ends the coroutine along with the object, so with shots at 1.3,
        // 1.6 and so on up to 2.8 seconds, about six shells fire.
        Destroy(this.gameObject,3);
        StartCoroutine(swampshell());
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    IEnumerator swampshell()
    {
        yield return new WaitForSeconds(1);
        while(true)
        {
         for(int i=0;i<10;i++)
        {
             yield return new WaitForSeconds(0.3f);
             Vector2 targetpos=new Vector2(player.transform.position.x,player.transform.position.y+20);
             Quaternion quad=new Quaternion(0,0,180,0);
             GameObject op=Instantiate(range,player.transform.position,transform.rotation);
             Instantiate(shell,targetpos,quad);
             op.transform.localScale=new Vector3(3,3,3);
             Destroy(op,2f);
        }
         yield return new WaitForSeconds(10);
        }
   
    }
}
