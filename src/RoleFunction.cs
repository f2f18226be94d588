/*
 * Runs one role, player or NPC: it picks the role's skill, moves the head forward each frame with
 * a trail lerping behind it, and keeps speed, score, kills and status flags such as immune,
 * invincible, frozen, turning back and dead. Every speed change goes through RewardSpeed, which
 * caps each gain, clamps the total, adds score and refreshes the rank on the shared Billboard.
 * PropSkill and ReverseStart freeze the role by turning its colliders off, and StasisEnd undoes
 * that. Death hides the role and credits hitTarget, and Rebirth re-runs Init after a delay for
 * NPCs. Init writes to ViewFace's speed label, so ViewFace.Start has to run first.
 */
using UnityEngine;

public class RoleFunction : MonoBehaviour
{
    private ReadData readData;
    private Billboard billboard;

    //最低角色速度限制
    private float minSpeed = 0.5f;

    //当前速度
    public float curSpeed;

    //最大角色速度限制
    private float maxSpeed = 2f;

    private const float speedStage = 1.5f;
    public float turnSpeed;
    public Vector3 dir;

    //原始坐标
    public Vector2 originalPos;

    private NpcAI npcAI;

    //是否死亡
    public bool isDeath;

    //是否免疫碰撞
    public bool isImmune;

    //免疫碰撞状态组件
    private UISprite immuneSprite;

    //角色第一视角脚本
    public ViewFace viewFace;

    //角色尾巴组件，用于平滑移动
    public Transform trail;
    /// <summary>
    /// Point on the body that the trail chases in Move; Init also snaps the trail straight onto it.
    /// </summary>
    private Transform node;

    //角色名字label
    public UILabel nameLabel;
    /// <summary>
    /// World-space offset from head to name label, measured once in Start before the label moves
    /// under the map, then reapplied every Update.
    /// </summary>
    private Vector3 offsetNameLabel;

    //排名缓存
    public int ranking;

    public int killCount;

    /// <summary>
    /// Highest speed the player has reached; only positive rewards in RewardSpeed raise it.
    /// </summary>
    public float playerMaxSpeed;

    //角色得分缓存
    public int score;

    //角色道具数量缓存
    public int propCount;

    public bool isStasis;

    //冻结Tween组件缓存
    private TweenAlpha tweenAlpha;

    //角色身体组件缓存
    private UISprite bodaySprite;

    //角色头，身体，尾巴碰撞体缓存
    public PolygonCollider2D headCol;
    public CircleCollider2D midCol;
    public CircleCollider2D trailCol;
    private float immuneTime = 1f;

    //角色无敌状态保持时间
    private float invincibleTime = 1f;
    public bool isInvincible;
    private CircleCollider2D invincibleCircle;

    //角色无敌状态组件
    private UISprite invincibleSprite;

    //角色无敌次数缓存
    public int invincibleCount;

    //角色道具延迟时间
    private float propTime = 2f;

    /// <summary>
    /// Role credited with the kill when Death runs; cleared there and 0.1 s after each StasisEnd.
    /// </summary>
    public Transform hitTarget;

    //角色使用的技能脚本
    private Skill skill;

    //角色使用的技能名
    public string useSkill;

    //附加的复制体
    private GameObject propObstacle;

    //角色掉头的起始位置
    private Vector2 reverseStartPos;

    //是否掉头
    public bool isReverseMove;

    //掉头移动距离
    public float reverseDis = 500f;

    //缓存无敌击杀获得的速度
    float noteSpeed;

    //20171129 新增：碰撞无敌，免疫碰撞，使用诱饵时杀死敌人巡游速度未到账
    bool invincibleKill;

    //道具效果冻结后的速度缓存
    float noteCurSpeed;

    //20180611　新增：角色重生等待时间
    private int rebirthTime = 1;

    void Awake()
    {
        //技能玩家装备，Npc随机选择
        if (transform.tag == "Player")
        {
            // Skill.Start reads useSkill later, which works because every Awake runs before any
            // Start.
            useSkill = PlayerPrefs.GetString("useSkill");
        }
        else
        {
            // Random.Range with int arguments excludes 8, giving eight cases; sword sits in two of
            // them, so an NPC gets it with chance 2/8 and each other skill 1/8.
            switch (UnityEngine.Random.Range(0, 8))
            {
                case 0:
                    useSkill = "air";
                    break;
                case 1:
                    useSkill = "ice";
                    break;
                case 2:
                    useSkill = "missle";
                    break;
                case 3:
                    useSkill = "sword";
                    break;
                case 4:
                    useSkill = "rewardGain";
                    break;
                case 5:
                    useSkill = "sword";
                    break;
                case 6:
                    useSkill = "autoGain";
                    break;
                case 7:
                    useSkill = "flash";
                    break;
            }
        }
    }

    void Start()
    {
        //根据Tag调取AI脚本或获取玩家第一视角UI脚本
        if (transform.tag == "npc")
        {
            npcAI = GetComponent<NpcAI>();
            // NPCs need ReadData for their names; the player instead needs ViewFace for its labels
            // and account screen.
            readData = transform.parent.Find("Camera").GetComponent<ReadData>();
        }
        else
        {
            viewFace = transform.parent.Find("Camera").GetComponent<ViewFace>();
        }

        //初始化用于get碰撞体，各种缓存的变量
        billboard = transform.parent.Find("Camera/Billboard").GetComponent<Billboard>();
        skill = GetComponent<Skill>();
        trail = transform.Find("trail");
        // Taken before Init randomises the position, so every respawn scatters around the same
        // spawn point.
        originalPos = transform.localPosition;
        turnSpeed = 10f;
        immuneSprite = transform.Find("immuneSprite").GetComponent<UISprite>();
        invincibleSprite = transform.Find("invincibleSprite").GetComponent<UISprite>();
        invincibleCircle = invincibleSprite.GetComponent<CircleCollider2D>();
        headCol = transform.Find("head").GetComponent<PolygonCollider2D>();
        midCol = transform.Find("mid").GetComponent<CircleCollider2D>();
        trailCol = trail.GetComponent<CircleCollider2D>();
        tweenAlpha = GetComponent<TweenAlpha>();
        bodaySprite = GetComponent<UISprite>();

        //让身体，尾巴初始位置处于同一位置坐标
        node = transform.Find("node");
        // Under the map the trail and label no longer inherit the head's rotation and position;
        // Move and Update place them in code.
        trail.parent = transform.parent;
        nameLabel = transform.Find("nameLabel").GetComponent<UILabel>();
        nameLabel.transform.parent = transform.parent;
        offsetNameLabel = nameLabel.transform.position - transform.position;
        Init();

        //为npc初始化当前速度值，并计入得分缓存
        if (transform.tag == "npc")
        {
            // Float Range picks from 0.5 to 1.5 here; Init has already zeroed score, so a speed of
            // 1.2 gives a starting score of 1200.
            curSpeed = UnityEngine.Random.Range(minSpeed, maxSpeed - minSpeed);
            score += (int)(curSpeed * 1000f);
        }
    }

    //初始化缓存值
    private void Init()
    {
        //初始化道具，无敌次数为1
        propCount = 1;
        invincibleCount = 1;

        //初始化状态
        isInvincible = false;
        isStasis = false;
        isDeath = false;

        //初始化当前速度
        curSpeed = minSpeed;
        score = 0;

        //让身体，尾巴初始化状态下的位置坐标回归设定好的初始位置
        transform.localPosition = originalPos + new Vector2(UnityEngine.Random.Range(-200, 200), UnityEngine.Random.Range(-200, 200));
        // Snapping the trail to node stops Move from lerping it across the map from where the role
        // died.
        trail.position = node.position;

        //让角色在设定位置下随机选择转向
        dir = new Vector2(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)).normalized;
        transform.up = dir;

        //激活身体及尾巴
        gameObject.SetActive(true);
        trail.gameObject.SetActive(true);

        //为角色设置免疫状态
        isImmune = true;
        immuneSprite.enabled = true;
        // Immune clears the flag and hides the sprite after immuneTime, 1 s.
        Invoke("Immune", immuneTime);

        if (transform.tag == "Player")
        {
            //初始化玩家的道具和无敌次数Label
            GetComponent<PlayerController>().UpdatePropLabel();
            GetComponent<PlayerController>().UpdateInvincibleLable();

            //使设置角色名为玩家自定义名字
            nameLabel.text = PlayerPrefs.GetString("playerName");

            //速度显示初始化
            playerMaxSpeed = curSpeed;
            viewFace.ShowCurSpeed(curSpeed);
        }
        else
        {
            //调取名字列表中的名字用于角色名显示
            nameLabel.text = readData.GetName();
        }

        //设置名字显示位置
        nameLabel.transform.position = transform.position + offsetNameLabel;
        nameLabel.gameObject.SetActive(true);
    }

    //奖励速度，控制当前速度变化
    public void RewardSpeed(float rewardSpeed)
    {
        //使用rewardGain技能时正向奖励为1.1倍，单次奖励上限为0.136f
        if (useSkill == "rewardGain" && rewardSpeed > 0)
        {
            // Example: a reward of 0.1 becomes 0.11; negative rewards are never scaled.
            rewardSpeed *= 1.1f;
        }
        // The cap comes after the 1.1 factor, so 0.2 becomes 0.22 and then 0.136; negative values
        // are not capped.
        if (rewardSpeed > 0.136f)
            rewardSpeed = 0.136f;

        curSpeed += rewardSpeed;

        //空气墙未生效时，限制当前速度
        if (skill.isAirEnd == true)
            LimitCurSpeed();

        //若当前角色为玩家，视速度变化改变Label显示
        if (transform.tag == "Player")
        {
            if (rewardSpeed > 0)
            {
                viewFace.ShowSpeedScale_PlayForward();
                // The reverse coroutine runs on this component and waits the tween's duration
                // before shrinking the label back.
                StartCoroutine(viewFace.ShowSpeedScale_PlayReverse());
                if (curSpeed > playerMaxSpeed)
                {
                    playerMaxSpeed = curSpeed;
                }
            }
            else
            {
                viewFace.ShowSpeedAlpha_PlayForward();
                StartCoroutine(viewFace.ShowSpeedAlpha_PlayReverse());
            }
            viewFace.ShowCurSpeed(curSpeed);
        }

        //若奖励速度不大于零，不做得分计算
        if (rewardSpeed > 0)
        {
            // Score grows by the capped reward, so 0.136 adds 136 points.
            UpdateScore(rewardSpeed);
        }
    }

    public void UpdateScore(float rewardSpeed)
    {
        //根据速度奖励值计算当前得分
        score += (int)(rewardSpeed * 1000);

        //更新排名
        UpdateRank();
    }

    //限制Npc和玩家速度的最低最高值
    // During a turn-back the speed is negated, so its size is limited and its sign kept.
    public void LimitCurSpeed()
    {
        // Example: -3 while reversing gives -2, 3 otherwise gives 2, and 0.2 gives 0.5.
        curSpeed = isReverseMove ? -Mathf.Clamp(-curSpeed, minSpeed, maxSpeed) : Mathf.Clamp(curSpeed, minSpeed, maxSpeed);
    }

    void Update()
    {
        //更新角色名字显示label位置
        nameLabel.transform.position = transform.position + offsetNameLabel;
        //使角色掉头
        if (isReverseMove)
        {
            ReverseMove();
        }
        //使角色移动
        Move();
    }

    //角色尾巴一直追逐角色头部坐标
    private void Move()
    {
        // The lerp factor grows with speed: at 60 fps and speed 1 the trail closes about 23% of
        // its gap to node per frame; Abs keeps it positive while reversing.
        trail.position = Vector2.Lerp(trail.position, node.position, Time.deltaTime * Mathf.Abs(curSpeed) * 14);
        // Translate uses the role's own up axis, so a negative curSpeed during a turn-back moves
        // it backwards.
        transform.Translate(Vector2.up * Time.deltaTime * curSpeed);
    }

    //角色死亡，角色销毁
    public void Death()
    {
        //为击杀者增加击杀数和速度奖励
        if (hitTarget != null)
        {
            RoleFunction r = hitTarget.GetComponent<RoleFunction>();
            r.killCount++;
            // Kill reward from the victim's speed and rank: speed 1 and ranking 10 give
            // (10-5)/0.2*0.01 = 0.25, which RewardSpeed caps to 0.136; speed 0.5 gives 0.
            r.RewardSpeed((curSpeed * 10 - 5) / (0.1f + ranking * 0.01f) * 0.01f);
            if (hitTarget.tag == "Player")
            {
                r.viewFace.ShowKillLabel(r.killCount);
            }
            // Cleared so a later Death cannot credit the same killer again.
            hitTarget = null;
        }
        //角色死亡后无论是Player还是Npc都应该执行的方法
        isDeath = true;
        trail.gameObject.SetActive(false);
        gameObject.SetActive(false);
        nameLabel.gameObject.SetActive(false);
        if (transform.tag == "npc")
        {
            //若是Npc重名字Label群中除去该物体的名字Lable
            readData.RemoveName(nameLabel.text);
        }
        else
        {
            //若是玩家，弹出结算界面
            viewFace.ShowAccountFace();
        }
    }

    //角色重生方法
    public void Rebirth()
    {
        if (transform.tag == "npc")
        {
            //npc死亡重置初始化缓存的数据和随机生成体，给他1妙时间的缓冲滞留
            ranking = 0;
            npcAI.Init();
            npcAI.RandomRole();
            // Init re-enables the NPC after rebirthTime seconds; for the player this method does
            // not call Init.
            Invoke("Init", rebirthTime);
        }
        else
        {
            //由于玩家拥有死亡账单界面，所以当前速度重置为0，重置界面重生
            curSpeed = 0;
        }
        // Both kinds of role refresh their rank after the same delay.
        Invoke("UpdateRank", rebirthTime);
    }

    //角色的免疫状态结束方法，被Invoke
    private void Immune()
    {
        isImmune = false;
        immuneSprite.enabled = false;
    }

    //角色复制体实例化方法
    public void InsPropObstacle()
    {
        //实例化障碍物预设体，父物体为地图且位置置于角色尾端
        propObstacle = Instantiate(Resources.Load("Prefab/propObstacle", typeof(GameObject))) as GameObject;
        // The map is the parent that Start gave the trail, so trail.localPosition places the
        // obstacle at the tail.
        propObstacle.transform.parent = transform.parent;
        propObstacle.transform.localScale = new Vector3(1, 1, 1);
        propObstacle.transform.localPosition = trail.localPosition;
    }

    //角色实时排名方法
    public void UpdateRank()
    {
        //从Billboard搜索方法和变量获取排名
        billboard.UpdatePersonalInfo(nameLabel.text, curSpeed, killCount, transform, score);
        // UpdatePersonalInfo stores this role's numbers before SortRank orders the entries.
        billboard.SortRank();
    }

    //冻结开始时的动画效果
    public void StasisStart()
    {
        isStasis = true;
        tweenAlpha.PlayForward();
        headCol.enabled = false;
        midCol.enabled = false;
        trailCol.enabled = false;
    }

    //冻结解除时的动画效果
    public void StasisEnd()
    {
        isStasis = false;
        // The fade tween is disabled instead of reversed and full colour is set directly, so the
        // body reappears at once.
        tweenAlpha.enabled = false;
        bodaySprite.color = new Color(1, 1, 1, 1);
        headCol.enabled = true;
        midCol.enabled = true;
        // The trail collider stays off while invincible; InvicibleSkillEnd turns it on then.
        if (!isInvincible)
            trailCol.enabled = true;
        // hitTarget stays set for 0.1 s after the colliders come back.
        Invoke("ClearHitTarget", 0.1f);
    }

    //用于Invoke方法中的清除目标变量
    private void ClearHitTarget()
    {
        hitTarget = null;
    }

    //角色掉头方法
    public void ReverseMove()
    {
        // Polled every Update while isReverseMove; reverseStartPos must be in the same local space
        // as transform.localPosition.
        if (Vector2.Distance(transform.localPosition, reverseStartPos) >= reverseDis)
        {
            StasisEnd();
            isReverseMove = false;
            // isReverseMove is cleared and the speed made positive before the rewards below, so
            // LimitCurSpeed clamps in its forward branch.
            curSpeed *= -1;
            // Only a 500-unit turn-back costs 0.05 speed; the missile's 100-unit turn-back does
            // not.
            if (reverseDis == 500)
            {
                RewardSpeed(-0.05f);
            }

            //使用Missle技能时，Missle若与敌人的Skill相碰撞，敌人Skill存储速度激活
            if (useSkill == "missle" && skill.noteSpeed != 0)
            {
                // The stored speed is paid once, then zeroed.
                RewardSpeed(skill.noteSpeed);
                skill.noteSpeed = 0;
            }

            //使用无敌状态杀死敌人，敌人巡游速度到账
            if (invincibleKill)
            {
                // Speed stored by InvincibleKill is paid only when the turn-back finishes.
                RewardSpeed(noteSpeed);
                invincibleKill = false;
            }

        }

        
    }

    //20171129 新增：使用无敌状态杀死敌人，敌人巡游速度到账
    public void InvincibleKill(float speed)
    {
        noteSpeed = speed;
        invincibleKill = true;
    }

    //角色掉头开始的Method
    public void ReverseStart(Vector2 pos, float dis)
    {
        //若角色不在冻结状态下，先执行冻结状态
        if (!isStasis)
        {
            // Skipped if a freeze is already on, for example from PropSkill, so that freeze is not
            // restarted.
            StasisStart();
        }
        //执行180°掉头
        isReverseMove = true;
        reverseDis = dis;
        reverseStartPos = pos;
        // Negating the speed makes Move drive the role backwards until ReverseMove sees reverseDis
        // covered.
        curSpeed *= -1;
    }

    //角色释放无敌技能方法
    public void UseInvincibleSkill()
    {
        // Uses one charge; the circle collider and sprite stay on for invincibleTime, 1 s, while
        // the trail collider stays off.
        invincibleCount--;
        isInvincible = true;
        invincibleCircle.enabled = true;
        invincibleSprite.enabled = true;
        //禁用角色尾巴碰撞体
        trailCol.enabled = false;
        Invoke("InvicibleSkillEnd", invincibleTime);
    }

    //角色无敌技能结束方法，被invoke调用
    private void InvicibleSkillEnd()
    {
        invincibleCircle.enabled = false;
        invincibleSprite.enabled = false;
        isInvincible = false;
        // While frozen, the trail collider stays off; StasisEnd turns it back on.
        if (!isStasis)
            trailCol.enabled = true;
    }

    //角色用过的道具方法
    public void PropSkill()
    {
        //缓存当前速度
        // A second obstacle met while a freeze is pending keeps the speed from before the first.
        if (!IsInvoking("PropSkillEnd"))
            noteCurSpeed = curSpeed;
        //将当前速度置0
        curSpeed = 0;
        //角色冻结方法
        StasisStart();
        //角色解除冻结的Invoke方法
        Invoke("PropSkillEnd", propTime);
    }

    //道具效果消除方法
    private void PropSkillEnd()
    {
        //执行冻结解除
        StasisEnd();
        //恢复缓存的速度
        curSpeed = noteCurSpeed;
    }
}
