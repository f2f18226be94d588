/*
 * Handles what a role's head hits, branching on the other collider's tag. Touching an "invincible"
 * collider kills this role and rewards that collider's owner. Touching another head starts a
 * push-back for this role, and touching another role's trail kills that role and rewards this one.
 * Walls and obstacles kill this role unless it is invincible, in which case it bounces. Prop
 * obstacles are destroyed and trigger PropSkill. A role with useSkill "flash" and flashTimer at 0
 * flashes instead of the event: the other role in the invincible and trail cases, and this role on
 * walls.
 */
using UnityEngine;

public class Head : MonoBehaviour
{
    private RoleFunction roleFunction;              //角色的功能属性
    private NpcAI npcAI;                            //角色的AI属性

    private ViewFace viewFace;                      //显示页面

    private Skill skill;                            //技能属性

    private AudioSource eatAudio;                   //吃东西的音效
    private AudioSource hitAudio;                   //撞击音效

    private void Start()
    {
        roleFunction = transform.parent.GetComponent<RoleFunction>();
        skill = transform.parent.GetComponent<Skill>();
        // The ViewFace is found on a "Camera" child of the role's parent, so the scene hierarchy
        // must match.
        viewFace = transform.parent.parent.Find("Camera").GetComponent<ViewFace>();
        //获取角色组件
        if (transform.parent.tag == "npc")               //NPC
        {
            npcAI = transform.parent.GetComponent<NpcAI>();
        }
        else                                                 //Player
        {
            //静音情况下
            if (PlayerPrefs.GetInt("musicEffect") == 0)
            {
                // With effects muted, eatAudio and hitAudio stay null, which is why their Play
                // calls below are null-checked.
                return;
            }
            eatAudio = GetComponent<AudioSource>();
            // hitAudio comes from the scene's UIRoot object rather than from this head.
            hitAudio = FindObjectOfType<UIRoot>().transform.GetComponent<AudioSource>();
        }
    }
    /// <summary>
    /// 碰到其他对象 并区分标签
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "invincible")
        {
            // An immune role ignores invincible colliders entirely.
            if (roleFunction.isImmune)
                return;
            RoleFunction rf = other.transform.parent.GetComponent<RoleFunction>();
            if (rf.useSkill == "flash" && rf.GetComponent<Skill>().flashTimer == 0)
            {
                rf.GetComponent<Skill>().UseFlash();
                return;
            }
            //加速度计算公式
            if (rf.isReverseMove)       //反向移动状态
            {
                // The reward grows with this role's speed and shrinks with its place. Speed 1.0 at
                // ranking 1 gives (10 - 5) / 0.11 * 0.001, about 0.045. A reverse-moving killer
                // receives it through InvincibleKill instead of RewardSpeed.
                rf.InvincibleKill(((roleFunction.curSpeed * 10 - 5) / (0.1f + roleFunction.ranking * 0.01f)) * 0.001f);
            }
            else
            {
                rf.RewardSpeed(((roleFunction.curSpeed * 10 - 5) / (0.1f + roleFunction.ranking * 0.01f)) * 0.001f);
            }
            rf.killCount++;

            // Death followed by Rebirth respawns this role.
            roleFunction.Death();
            roleFunction.Rebirth();

            if (rf.tag == "npc")
            {
                rf.GetComponent<NpcAI>().Init();
            }
            else
            {
                viewFace.ShowKillLabel(rf.killCount);
                if (PlayerPrefs.GetInt("musicEffect") == 1)
                {
                    // The killer's head sound plays only when musicEffect is 1, read from
                    // PlayerPrefs here rather than through eatAudio.
                    rf.transform.Find("head").GetComponent<AudioSource>().Play();
                }
            }

        }
        //碰到其他头部
        else if (other.tag == "head")
        {
            RoleFunction rf = other.transform.parent.GetComponent<RoleFunction>();
            // Nothing happens if either role is immune or dead.
            if (rf.isImmune || roleFunction.isImmune || rf.isDeath || roleFunction.isDeath)
                return;

            //如果主角在加速未结束就冲撞
            if (roleFunction.useSkill == "air" && !skill.isAirEnd)
            {
                // A running air skill is ended before the push-back starts.
                skill.EndAir();
            }

            roleFunction.hitTarget = other.transform.parent;

            roleFunction.ReverseStart(roleFunction.transform.localPosition, 500);
            if (transform.parent.tag == "npc")
            {
                npcAI.Init();
            }

        }
        //碰到其他尾部
        else if (other.tag == "trail")
        {
            RoleFunction trailRoleFunction = other.GetComponent<Trail>().roleFunction;
            // A role's own trail is skipped by comparing the trail owner's transform with this
            // head's parent.
            if (trailRoleFunction.isImmune || trailRoleFunction.isDeath || roleFunction.isImmune || roleFunction.isDeath || trailRoleFunction.transform == transform.parent)
                return;
            // An invincible trail owner does not flash away, so it can still be killed here.
            if (trailRoleFunction.useSkill == "flash" && trailRoleFunction.GetComponent<Skill>().flashTimer == 0 && !trailRoleFunction.isInvincible)
            {
                trailRoleFunction.GetComponent<Skill>().UseFlash();
                return;
            }
            // Same reward formula as the invincible case, but based on the victim's speed and
            // ranking.
            roleFunction.RewardSpeed(((trailRoleFunction.curSpeed * 10 - 5) / (0.1f + trailRoleFunction.ranking * 0.01f)) * 0.001f);
            roleFunction.killCount++;

            trailRoleFunction.Death();
            trailRoleFunction.Rebirth();
            if (transform.parent.tag == "npc")          //NPC
            {
                npcAI.Init();
            }
            else                                            //Player
            {
                viewFace.ShowKillLabel(roleFunction.killCount);
                if (eatAudio != null)
                    eatAudio.Play();
            }
        }
        //如果撞到障碍物（舞台外围）
        else if (other.tag == "obstacle" || other.tag == "wall")
        {
            // Against walls and obstacles, an available flash is spent instead of taking the hit.
            if (roleFunction.useSkill == "flash" && transform.parent.GetComponent<Skill>().flashTimer == 0)
            {
                transform.parent.GetComponent<Skill>().UseFlash();
                return;
            }
            if (hitAudio != null)
                hitAudio.Play();
            // Invincible roles bounce back instead of dying.
            if (roleFunction.isInvincible)
            {
                roleFunction.ReverseStart(roleFunction.transform.localPosition, 500);
            }
            else
            {
                roleFunction.Death();
                roleFunction.Rebirth();
            }
        }
        //道具障碍
        else if (other.tag == "propObstacle")
        {
            // The prop obstacle is destroyed even when the role is invincible; only PropSkill is
            // skipped.
            Destroy(other.gameObject);
            if (roleFunction.isInvincible)
                return;
            roleFunction.PropSkill();
        }
    }
}
