/*
 * Runs the one skill a role equips, named by RoleFunction.useSkill, which that class's Awake sets
 * before this Start reads it. Start instantiates the skill's prefab if it has one, and Update
 * calls that skill's per-frame routine, most often a cooldown timer. The public Use methods and
 * the air flag start the effects. Effects act on the role through RoleFunction: changing curSpeed,
 * toggling colliders, moving head and trail together, or starting a turn-back. noteSpeed is
 * shared: UseIce saves the speed in it, and RoleFunction.ReverseMove pays it out to missle users.
 */
using UnityEngine;

public class Skill : MonoBehaviour
{
    //角色功能脚本缓存
    private RoleFunction rf;
    //玩家控制脚本缓存
    private PlayerController playerController;
    //当前装备着的技能名称缓存
    private string equipSkill;

    //玩家空气墙常规
    //空气墙技能是否激活
    public bool air;

    //空气墙状态保持时间
    public float airTime = 6f;

    //空气墙运行时间计时器
    public float airTimer;

    //空气墙移动距离
    private float airDis = 500f;

    //空气墙临时加速度值
    private float airSpeed = 4f;

    //空气墙起始位置
    private Vector2 airStartPos;

    //空气墙是否使用
    private bool isAirUse;

    //玩家寒冰墙常规
    //玩家寒冰墙状态是否激活
    private bool ice;

    //冰墙激活后技能冷却时间
    public float iceTime = 10f;

    //冰墙技能释放后冰墙状态保持时间
    private float iceKeepTime = 2f;

    //冰墙技能冷却计时器
    public float iceTimer;

    //玩家导弹常规
    //角色是否使用导弹
    private bool missle;

    //得到的时速度备份
    public float noteSpeed;

    //导弹技能的冷却时间
    public float missleTime = 8f;

    //导弹技能的冷却计计时器
    public float missleTimer;

    //玩家自动巡游常规
    //每五秒中挂机获取的速度
    private float autoGainSpeed = 0.05f;

    //自动挂机计时器
    private float autoGainTimer;

    //玩家自动巡游的时间
    private float autoGainTime = 5f;

    //玩家闪现常规
    //玩家闪现是否激活
    private bool flash;

    //闪现激活后速度增加值
    private float flashGainSpeed = 0.1f;

    //闪现移动距离
    private float flashDis = 110f;

    //玩家闪现技能冷却时间
    public float flashTime = 6f;

    //玩家闪现技能冷却计时器
    public float flashTimer;

    //玩家碰撞常规
    //玩家碰撞是否激活
    private bool sword;

    //玩家碰撞技能冷却时间
    public float swordTime = 8f;

    //玩家碰撞技能冷却计时器
    public float swordTimer;

    public int swordSkill;

    //玩家冲刺距离
    private float spurtDis = 50f;

    //玩家碰撞技能攻击次数
    private int spurtCount = 3;

    //技能预设体资源
    private Object obj;

    //技能预设体缓存
    private GameObject Go;

    //空气墙是否结束
    public bool isAirEnd = true;

    //玩家碰撞技能准备进攻及其未准备状态下Tweener 动画
    private TweenRotation tweenRotate;

    void Start()
    {
        //调取角色功能脚本缓存
        if (transform.tag == "Player")
        {
            playerController = GetComponent<PlayerController>();
        }
        rf = GetComponent<RoleFunction>();

        //为角色预装技能
        equipSkill = rf.useSkill;
        switch (equipSkill)
        {
            case "air":
                break;
            case "ice":
                obj = Resources.Load("Prefab/Skill/ice", typeof(GameObject));
                Go = Instantiate(obj, transform) as GameObject;
                Go.name = obj.name;
                // The ice stays a child 38 units behind the head until UseIce detaches it.
                Go.transform.localPosition = new Vector2(0, -38);
                Go.transform.localScale = new Vector3(1, 1, 1);
                Go.GetComponent<Ice>().parent = transform;
                break;
            case "missle":
                obj = Resources.Load("Prefab/Skill/missle");
                // Parented to the map rather than the role, so the missile is not moved or rotated
                // with the role.
                Go = Instantiate(obj, transform.parent) as GameObject;
                Go.name = obj.name;
                Go.GetComponent<Missle>().parent = transform;
                break;
            case "sword":
                obj = Resources.Load("Prefab/Skill/sword");
                Go = Instantiate(obj, transform) as GameObject;
                Go.name = obj.name;
                // The sword sits 25 units ahead of the head as a child and turns with the role.
                Go.transform.localPosition = new Vector2(0, 25);
                tweenRotate = Go.GetComponent<TweenRotation>();
                break;
            case "propGain":
                break;
            case "autoGain":
                break;
        }
    }

    void Update()
    {
        switch (equipSkill)
        {
            case "air":
                UseAir();
                break;
            case "ice":
                IceRecover();
                break;
            case "missle":
                MissleRecover();
                break;
            case "autoGain":
                AutoGain();
                break;
            case "flash":
                FlashRecover();
                break;
            case "sword":
                SwordRecover();
                break;
        }
    }

    //使用空气墙技能方法
    private void UseAir()
    {
        // The block runs every frame while air is set, and air stays set until airTime has passed.
        if (air)
        {
            if (!isAirUse)
            {
                //激活空气墙技能，激活时获取角色当前坐标用作计算移动距离
                airStartPos = transform.localPosition;
                //空气墙瞬间获取当前速度的加速度
                rf.curSpeed += airSpeed;
                isAirUse = true;
                // Example: speed 1 becomes 5; isAirEnd false makes RewardSpeed skip its clamp
                // while boosted.
                isAirEnd = false;
            }
            //施加距离和时间的双重判定器，并执行指定方法
            if (!isAirEnd && Vector2.Distance(airStartPos, transform.localPosition) > airDis)
            {
                EndAir();
            }
            // The timer keeps running after a distance end, so air stays on, and cannot restart,
            // until the full 6 s pass.
            airTimer += Time.deltaTime;
            if (airTimer >= airTime)
            {
                airTimer = 0;
                air = false;
                isAirUse = false;
                // The boost is taken back when the time runs out before the distance.
                if (!isAirEnd)
                    EndAir();
            }
        }
    }

    //空气墙技能结束方法
    public void EndAir()
    {
        // Example: 5.3 after rewards, minus 4, gives 1.3, which then passes the 0.5 to 2 clamp
        // unchanged.
        isAirEnd = true;
        //删减空气墙技能获得的加速度
        rf.curSpeed -= airSpeed;
        //速度限制
        rf.LimitCurSpeed();
        if (transform.tag == "Player")
        {
            rf.viewFace.ShowCurSpeed(rf.curSpeed);
        }
        //更新排名
        rf.UpdateRank();
    }

    //使用冰墙技能方法
    public void UseIce()
    {
        // IceEnd restores exactly this value, whatever happens to the speed during the 2 s.
        noteSpeed = rf.curSpeed;
        rf.curSpeed = 0;
        Go.SetActive(true);
        // On the map the ice stays where it was cast while the role is stopped; up is reset to
        // face world up.
        Go.transform.parent = transform.parent;
        Go.transform.up = Vector2.up;
        rf.headCol.enabled = false;
        rf.midCol.enabled = false;
        rf.trailCol.enabled = false;
        ice = true;
        // IceEnd runs after iceKeepTime, 2 s, while the 10 s cooldown runs on its own in
        // IceRecover.
        Invoke("IceEnd", iceKeepTime);
    }

    //冰墙技能结束
    private void IceEnd()
    {
        rf.curSpeed = noteSpeed;
        rf.headCol.enabled = true;
        rf.midCol.enabled = true;
        rf.trailCol.enabled = true;
        Go.SetActive(false);
        Go.transform.parent = transform;
    }

    //冰墙技能冷却方法
    private void IceRecover()
    {
        if (ice)
        {
            iceTimer += Time.deltaTime;
            if (iceTimer >= iceTime)
            {
                iceTimer = 0;
                ice = false;
            }
        }
    }

    //导弹技能释放方法
    public void UseMissle()
    {
        // Placed one unit along the role's heading and restarted from the first scale frame each
        // shot; the 100-unit turn-back that follows is too short for ReverseMove's 0.05 penalty.
        missle = true;
        Go.transform.up = transform.up;
        Go.transform.localPosition = transform.localPosition + transform.up;
        Go.SetActive(true);
        Go.GetComponent<TweenScale>().ResetToBeginning();
        Go.GetComponent<TweenScale>().PlayForward();
        //使用Missle技能后角色掉头
        rf.ReverseStart(transform.localPosition, 100f);
    }

    //导弹技能冷却
    private void MissleRecover()
    {
        if (missle)
        {
            missleTimer += Time.deltaTime;
            if (missleTimer >= missleTime)
            {
                missleTimer = 0;
                missle = false;
            }
        }
    }

    //角色自动挂机方法
    private void AutoGain()
    {
        autoGainTimer += Time.deltaTime;
        if (autoGainTimer >= autoGainTime)
        {
            // Every 5 s this adds 0.05 speed and, through UpdateScore, 50 score.
            rf.RewardSpeed(autoGainSpeed);
            autoGainTimer = 0;
        }
    }

    //玩家闪现技能释放方法
    public void UseFlash()
    {
        if (transform.tag == "Player")
        {
            // The player's buff icon empties on use and FlashRecover refills it.
            playerController.buffSprite.fillAmount = 0;
        }
        flash = true;
        rf.headCol.enabled = false;
        transform.localPosition += transform.up * flashDis;
        // The trail jumps the same 110 units so Move does not have to lerp it across the gap.
        rf.trail.localPosition += transform.up * flashDis;
        rf.RewardSpeed(flashGainSpeed);
        rf.headCol.enabled = true;
    }

    //闪现技能冷却方法
    private void FlashRecover()
    {
        if (!flash)
        {
            return;
        }
        if (transform.tag == "Player")
        {
            // Fills 1/6 per second, reaching about 1 as the cooldown ends; the set to 1 below
            // makes it exact.
            playerController.buffSprite.fillAmount += (1f / flashTime) * Time.deltaTime;
        }
        flashTimer += Time.deltaTime;
        if (flashTimer >= flashTime)
        {
            flashTimer = 0;
            flash = false;
            if (transform.tag == "Player")
            {
                playerController.buffSprite.fillAmount = 1;
            }
        }
    }

    //玩家碰撞技能释放方法
    public void UseSword()
    {
        sword = true;
        //激活攻击tweener动画
        Go.SetActive(true);
        tweenRotate.PlayForward();

        // With spurtCount 3 and tween duration d, this call schedules SwordReverse and Spurt at d;
        // SwordReverse schedules UseSword and Spurt at 2d; that UseSword, with one charge left,
        // schedules only Spurt and CloseSword at 3d, so three spurts then a reset to 3.
        if (spurtCount > 0)
        {
            //当该技能还能发射冲刺时
            if (spurtCount > 1)
            {
                Invoke("SwordReverse", tweenRotate.duration);
            }
            Invoke("Spurt", tweenRotate.duration);
            spurtCount--;
            if (spurtCount <= 0)
            {
                //冲刺次数用尽后关闭技能
                Invoke("CloseSword", tweenRotate.duration);
            }
        }
    }

    //玩家挥动技能与收刀动画切换方法
    private void SwordReverse()
    {
        tweenRotate.PlayReverse();
        if (spurtCount > 0)
        {
            Invoke("UseSword", tweenRotate.duration);
            Invoke("Spurt", tweenRotate.duration);
            spurtCount--;
        }
        else
        {
            Invoke("CloseSword", tweenRotate.duration);
        }
    }

    //技能进攻时传参角色进攻向量方法
    private void Spurt()
    {
        // Head and trail move 50 units together so the trail does not stretch.
        transform.localPosition += transform.up * spurtDis;
        rf.trail.localPosition += transform.up * spurtDis;
    }

    //玩家碰撞技能关闭方法，重置冲刺次数
    private void CloseSword()
    {
        Go.SetActive(false);
        // Resets the charges so the next UseSword starts a fresh run of three spurts.
        spurtCount = 3;
    }

    //玩家碰撞技能冷却方法
    private void SwordRecover()
    {
        if (sword)
        {
            swordTimer += Time.deltaTime;
            if (swordTimer >= swordTime)
            {
                swordTimer = 0;
                sword = false;
            }
        }
    }
}
