/*
 * Handles hits by the sword that Skill puts in front of a role. When it enters the head or trail
 * trigger of a role that is not immune, dead or invincible, it rewards its owner, counts the kill,
 * and kills and respawns the victim.
 */
using UnityEngine;

public class Sword : MonoBehaviour
{
    //角色功能脚本缓存
    private RoleFunction roleFunction;

    //角色特有碰撞技能脚本缓存
    private Skill skill;

    void Start()
    {
        roleFunction = transform.parent.GetComponent<RoleFunction>();
        skill = transform.parent.GetComponent<Skill>();
    }

    //玩家碰撞技能二维触发方法
    private void OnTriggerEnter2D(Collider2D other)
    {
        //如果获取到的碰撞体tag为head或trail
        if (other.tag == "head" || other.tag == "trail")
        {
            RoleFunction otherRoleFunction;
            //判断碰撞体条件存取变量类型
            if (other.tag == "head")
            {
                otherRoleFunction = other.transform.parent.GetComponent<RoleFunction>();
            }
            else
            {
                // Trail colliders live under the map, so the owner comes from the Trail component
                // instead of the parent.
                otherRoleFunction = other.transform.GetComponent<Trail>().roleFunction;
            }
            //判断对方状态
            if (otherRoleFunction.isImmune || otherRoleFunction.isDeath || otherRoleFunction.isInvincible)
                return;
            //奖励玩家速度
            roleFunction.RewardSpeed((otherRoleFunction.curSpeed * 10 - 5) / (0.1f + otherRoleFunction.ranking * 0.01f) * 0.001f);
            // The reward just above uses a tenth of Death's factor: victim speed 1.5 and ranking 5
            // give 10/0.15*0.001, about 0.067.
            roleFunction.killCount++;
            otherRoleFunction.Death();
            otherRoleFunction.Rebirth();
            // Takes 6 s off the elapsed cooldown time, floored at 0, so the point where the timer
            // reaches swordTime moves later by up to 6 s.
            skill.swordTimer -= 6;
            if (skill.swordTimer < 0)
            {
                skill.swordTimer = 0;
            }
            if (transform.parent.tag == "Player")
            {
                //玩家杀敌时弹出杀敌技能图标
                roleFunction.viewFace.ShowKillLabel(roleFunction.killCount);
                //玩家杀敌时减少CD值
                roleFunction.GetComponent<PlayerController>().ReduceCD();
            }
        }
    }
}
