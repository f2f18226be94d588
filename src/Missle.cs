/*
 * A missile fired for the role in parent. It flies along its local up axis at 3 units per second
 * and deactivates after 5 seconds or on hitting a head or trail. Kills add to the owner's kill
 * count and Skill.noteSpeed. The timer is reset on each deactivation, so a reactivated missile
 * gets a full lifetime.
 */
using UnityEngine;

/// <summary>
/// 导弹
/// </summary>
public class Missle : MonoBehaviour
{
    public Transform parent;                                                //导弹自身父对象
    private float timer = 0;                                                 //计时器
    private float speed = 3;                                              //飞行速度

    private void Update()
    {
        // Translate moves in local space, so the missile follows its own rotation.
        transform.Translate(Vector2.up * Time.deltaTime * speed);
        timer += Time.deltaTime;
        if (timer > 5)
        {
            gameObject.SetActive(false);
            timer = 0;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "head")
        {
            // The missile deactivates before the checks, so an invincible or immune head still
            // consumes it.
            gameObject.SetActive(false);
            timer = 0;

            RoleFunction self = parent.GetComponent<RoleFunction>();
            RoleFunction target = other.transform.parent.GetComponent<RoleFunction>();

            if (target.isInvincible || target.isImmune)
                return;
            self.killCount++;
            // Same reward as Ice: speed 1.0 at ranking 1 adds about 0.045.
            parent.GetComponent<Skill>().noteSpeed += ((target.curSpeed * 10 - 5) / (0.1f + target.ranking * 0.01f)) * 0.001f;

            target.Death();
            target.Rebirth();
            if (parent.tag == "Player")
            {
                self.viewFace.ShowKillLabel(self.killCount);
            }
            gameObject.SetActive(false);
            timer = 0;
        }
        else if (other.tag == "trail")
        {
            RoleFunction self = parent.GetComponent<RoleFunction>();
            RoleFunction target = other.GetComponent<Trail>().roleFunction;
            // A blocked trail hit returns without deactivating, so the missile keeps flying.
            if (target.isImmune || target.isDeath || target.transform == parent)
            {
                return;
            }

            parent.GetComponent<Skill>().noteSpeed += ((target.curSpeed * 10 - 5) / (0.1f + target.ranking * 0.01f)) * 0.001f;
            self.killCount++;

            target.Death();
            target.Rebirth();
            if (parent.tag == "Player")
            {
                self.viewFace.ShowKillLabel(self.killCount);
            }
            gameObject.SetActive(false);
            timer = 0;
        }
    }
}
