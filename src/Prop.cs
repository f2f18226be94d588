/*
 * A prop pickup that sits at one of the spots held by PropManager. When a role's head enters it,
 * the role gains a prop charge up to a cap of 2 (3 with propGain), and the player's label is
 * refreshed. The pickup then jumps to a random spot from PropManager.otherPos, whether or not a
 * charge was added.
 */
using System;
using UnityEngine;

public class Prop : MonoBehaviour
{
    private UISprite sprite;
    private PolygonCollider2D box;
    PropManager propManager;
    public int index;
    private int maxPropCount = 2;
    private void Start()
    {
        sprite = GetComponent<UISprite>();
        box = GetComponent<PolygonCollider2D>();
        propManager = transform.parent.GetComponent<PropManager>();
        sprite.enabled = true;
        box.enabled = true;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // The head collider is a child of the role, so RoleFunction is read from its parent.
        if (other.tag == "head")
        {
            int roleMaxPropCount = maxPropCount;
            //For Gain
            if (other.transform.parent.GetComponent<RoleFunction>().useSkill == "propGain")
            {
                roleMaxPropCount = 3;
            }
            if (other.transform.parent.GetComponent<RoleFunction>().propCount < roleMaxPropCount)
            {
                other.transform.parent.GetComponent<RoleFunction>().propCount++;
                if (other.transform.parent.tag == "Player")
                {
                    other.transform.parent.GetComponent<PlayerController>().UpdatePropLabel();
                }
            }
            RandomPos();
        }
    }

    private void RandomPos()
    {
        // Without a PropManager found in Start, the pickup stays where it is.
        if (propManager == null)
        {
            return;
        }
        int random = UnityEngine.Random.Range(0, propManager.otherPos.Length);
        transform.localPosition = propManager.otherPos[random];
        
        // Swapping keeps resultPos[index] as this pickup's current spot and returns the vacated
        // spot to otherPos; for example, moving from B to A leaves resultPos[index] = A and
        // otherPos[random] = B.
        Vector2 tempVec = propManager.resultPos[index];
        propManager.resultPos[index] = propManager.otherPos[random];
        propManager.otherPos[random] = tempVec;
    }
}
