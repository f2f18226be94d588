/*
 * An ice collider owned by the role in parent. Any other living, non-immune head it touches is
 * killed and respawned, and the owner gains a kill and banked speed in Skill.noteSpeed. For the
 * Player it also updates the ViewFace labels and playerMaxSpeed, and then the owner's rank is
 * refreshed.
 */
using UnityEngine;

/// <summary>
/// 冰冻
/// </summary>
public class Ice : MonoBehaviour
{
    public Transform parent;

    private void OnTriggerEnter2D(Collider2D other)
    {
        //碰到头
        if (other.tag == "head")
        {
            RoleFunction self = parent.GetComponent<RoleFunction>();
            RoleFunction target = other.transform.parent.GetComponent<RoleFunction>();

            if (target.isImmune || target.isDeath || target.transform == parent)
            {
                return;
            }

            // The reward goes to noteSpeed rather than RewardSpeed. Target speed 1.5 at ranking 2
            // gives (15 - 5) / 0.12 * 0.001, about 0.083.
            parent.GetComponent<Skill>().noteSpeed += ((target.curSpeed * 10 - 5) / (0.1f + target.ranking * 0.01f)) * 0.001f;
            self.killCount++;

            target.Death();
            target.Rebirth();
            if (parent.tag == "Player")
            {
                self.viewFace.ShowKillLabel(self.killCount);
                self.viewFace.ShowCurSpeed(parent.GetComponent<Skill>().noteSpeed);

                if (parent.GetComponent<Skill>().noteSpeed > self.playerMaxSpeed)
                {
                    self.playerMaxSpeed = parent.GetComponent<Skill>().noteSpeed;//记录玩家速度最高值
                }
            }

            self.UpdateRank();
        }
    }
}
