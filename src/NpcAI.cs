/*
 * Steers a computer-controlled role. Each frame Update does nothing while the role is in stasis;
 * otherwise AIState first turns the role back inward once it leaves the square bounded by
 * boundary, and only then runs the behaviour for npcState before turning toward targetDir. The
 * trigger callbacks pick target, targetDir and npcState from what the role touches: food and props
 * give Eat, a faster trail gives Avoid, and a slower, live, non-immune trail may give Pursuit.
 * When the target's trigger exits, the role returns to Idle. Init resets to Idle with fresh random
 * timings; Start calls it, and so does the end of a pursuit.
 */
using System;
using UnityEngine;

public class NpcAI : MonoBehaviour
{
    public enum NpcState
    {
        Idle,
        Pursuit,
        Avoid,
        Eat
    }
    public NpcState npcState;

    Transform head;
    RoleFunction roleFunction;
    float pursuitTime;
    float pursuitTimer;
    Transform target;
    Vector2 targetDir;
    float usePropInterval;
    float usePropTimer;
    Skill skill;
    /// <summary>
    /// Half-width of the square play area, in local coordinates; outside it, the return-to-centre
    /// steering overrides every state.
    /// </summary>
    float boundary = 1300;

    UISprite headSprite;
    UISprite midSprite;
    UISprite trailSprite;

    /// <summary>
    /// Pursuit chance is Random.Range(0, attackRateMax) &gt; attackRateMax - attackRate; with 10
    /// and 6 that is a value in 0..9 above 4, so 5 of 10 draws (50%).
    /// </summary>
    int attackRateMax = 10;
    int attackRate = 6;
    bool arriveBoundary = false;
    float useInvincibleDis = 100;
    /// <summary>
    /// Adds up time spent touching obstacles, so the dodge direction is re-rolled at most about
    /// every 0.3 s rather than every physics step.
    /// </summary>
    float avoidTimer;

    void Awake()
    {
        headSprite = GetComponent<UISprite>();
        midSprite = transform.Find("mid").GetComponent<UISprite>();
        trailSprite = transform.Find("trail").GetComponent<UISprite>();
    }

    void Start()
    {
        // RandomRole writes to the sprites, so it relies on Awake having cached them first.
        RandomRole();
        roleFunction = GetComponent<RoleFunction>();
        head = transform.Find("head");
        skill = GetComponent<Skill>();
        Init();
    }

    public void Init()
    {
        target = null;
        npcState = NpcState.Idle;
        // Each pursuit lasts a random 3–7 s before Init gives it up.
        pursuitTime = UnityEngine.Random.Range(3f, 7f);
        pursuitTimer = 0;
        usePropInterval = UnityEngine.Random.Range(1f, 4f);
        // Starting the timer equal to the interval makes the first Avoid frame drop a prop at
        // once, because AIState drops only when the two are exactly equal.
        usePropTimer = usePropInterval;
        arriveBoundary = false;
    }

    private void Update()
    {
        if (roleFunction.isStasis)
        {
            return;
        }
        AIState();
    }

    private void AIState()
    {
        // While returning from outside, only turning happens; states resume once the role is
        // strictly inside all four edges.
        if (arriveBoundary)
        {
            transform.up = Vector2.Lerp(transform.up, targetDir, Time.deltaTime * roleFunction.turnSpeed);
            if (transform.localPosition.x < boundary && transform.localPosition.x > -boundary && transform.localPosition.y < boundary && transform.localPosition.y > -boundary)
            {
                arriveBoundary = false;
            }
            return;
        }
        else if (transform.localPosition.x > boundary || transform.localPosition.x < -boundary || transform.localPosition.y > boundary || transform.localPosition.y < -boundary)
        {
            arriveBoundary = true;
            target = null;
            // Negating the world position gives a direction pointing back toward the world origin.
            targetDir = (-transform.position);
            return;
        }
        switch (npcState)
        {
            // Idle and Eat do nothing per frame; the role just keeps turning toward the targetDir
            // chosen in the trigger.
            case NpcState.Idle:
                break;
            case NpcState.Pursuit:
                pursuitTimer += Time.deltaTime;
                // After Init clears target, the block below is skipped for the rest of this frame.
                if (pursuitTimer >= pursuitTime)
                {
                    Init();
                }
                if (target != null)
                {
                    targetDir = (target.position - head.position).normalized;
                    // Each skill fires only when its Skill timer is exactly 0, i.e. off cooldown;
                    // air is started by setting a flag rather than by a method call.
                    switch (roleFunction.useSkill)
                    {
                        case "air":
                            if (skill.airTimer == 0)
                            {
                                skill.air = true;
                            }
                            break;
                        case "missle":
                            if (skill.missleTimer == 0)
                            {
                                skill.UseMissle();
                            }
                            break;
                        case "sword":
                            if (skill.swordTimer == 0)
                            {
                                skill.UseSword();
                            }
                            break;
                    }
                    // Only role targets carry RoleFunction, so only they are checked for death; a
                    // dead target ends the chase.
                    if (target.tag == "npc" || target.tag == "Player")
                    {
                        if (target.GetComponent<RoleFunction>().isDeath)
                        {
                            Init();
                        }
                    }
                }
                break;
            case NpcState.Eat:
                break;
            case NpcState.Avoid:
                if (roleFunction.propCount > 0)
                {
                    // Example with a 2 s interval: a prop drops on the first Avoid frame, the
                    // timer counts down to 0 or below about 2 s later, is reset to 2, and the next
                    // frame drops another, while propCount lasts.
                    if (usePropTimer == usePropInterval)
                    {
                        roleFunction.InsPropObstacle();
                        roleFunction.propCount--;
                    }
                    usePropTimer -= Time.deltaTime;
                    if (usePropTimer <= 0)
                    {
                        usePropTimer = usePropInterval;
                    }
                }
                // Within 50 units of the threat, a shield charge is spent first; the ice skill is
                // used only when no charges are left.
                if (target != null && !roleFunction.isInvincible && Vector2.Distance(target.localPosition, transform.localPosition) < 50)
                {
                    if (roleFunction.invincibleCount > 0)
                    {
                        roleFunction.UseInvincibleSkill();
                    }
                    else if (roleFunction.useSkill == "ice" && skill.iceTimer == 0)
                    {
                        skill.UseIce();
                    }
                }
                break;
        }
        // Turning by a fraction of deltaTime * turnSpeed each frame makes changes of heading
        // smooth rather than instant.
        transform.up = Vector2.Lerp(transform.up, targetDir, Time.deltaTime * roleFunction.turnSpeed);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        //碰到场上的东西
        #region opponent
        if (other.tag == "propObstacle")
        {
            float angle = Vector2.Angle(head.up, other.transform.position - head.position);
            // Obstacles more than 90° from the head's facing are behind the role and are ignored.
            if (angle > 90)
            {
                return;
            }
            target = other.transform;
            // Int Range gives 40..79°; if RoundDir returns -1 the rotated vector is reversed, so
            // the new heading is either 40–79° or 220–259° from the obstacle direction.
            Quaternion quaternion = Quaternion.Euler(0,0,UnityEngine.Random.Range(40, 80)); 
            targetDir = (quaternion * (other.transform.position - head.position).normalized * RoundDir());
        }
        if (other.tag == "wall")
        {
            // Walls are handled before the Pursuit check below, so they end a chase too, turning
            // the role around and into Idle.
            target = other.transform;
            targetDir = -transform.up;
            npcState = NpcState.Idle;
        }
        // A pursuing role ignores trails, props and food so nothing breaks off the chase;
        // obstacles and walls above are still handled.
        if (npcState == NpcState.Pursuit)
        {
            return;
        }
        //trail
        if (other.tag == "trail")
        {
            var trailRoleFunction = other.GetComponent<Trail>().roleFunction;
            // The role's own trail is skipped.
            if (trailRoleFunction.transform == transform)
            {
                return;
            }
            else if (trailRoleFunction.curSpeed > roleFunction.curSpeed)
            {
                target = other.transform;
                // Fleeing reverses the current heading; a trail moving above 1.5 also triggers a
                // shield if a charge is available.
                targetDir = (Quaternion.Euler(0, 0, 180) * transform.up).normalized;
                npcState = NpcState.Avoid;
                if (trailRoleFunction.curSpeed > 1.5f && roleFunction.invincibleCount > 0 && !roleFunction.isInvincible)
                {
                    roleFunction.UseInvincibleSkill();
                }
            }
            else if (!trailRoleFunction.isDeath && !trailRoleFunction.isImmune && UnityEngine.Random.Range(0, attackRateMax) > attackRateMax - attackRate)
            {
                target = other.transform;
                npcState = NpcState.Pursuit;
            }
        }
        //prop
        else if (other.tag == "prop" || other.tag == "invincibleProp")
        {
            target = other.transform;
            targetDir = (other.transform.position - head.position).normalized;
            npcState = NpcState.Eat;
        }
        //food
        else if (other.tag == "food")
        {
            // While already heading for food, further food is ignored, so the target does not
            // switch each time another food enters range.
            if (target != null && target.tag == "food")
            {
                return;
            }
            target = other.transform;
            targetDir = (other.transform.position - transform.position).normalized;
            npcState = NpcState.Eat;
        }
        #endregion
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.tag == "obstacle")
        {
            // The timer is shared by all obstacles the role is touching.
            avoidTimer += Time.deltaTime;

            if (avoidTimer > 0.3f)
            {
                float angle = Vector2.Angle(head.up, other.transform.position - head.position);
                // Returning here skips the shield check below and leaves avoidTimer above 0.3, so
                // the re-aim is retried on the next stay callback.
                if (angle > 70)
                {
                    return;
                }

                // Aims 60–89° away from the obstacle direction.
                targetDir = (Quaternion.Euler(0, 0, UnityEngine.Random.Range(60, 90)) * (other.transform.position - head.position).normalized);

                avoidTimer = 0;
            }
            //障碍物在一定范围内使用无敌盾
            if (Vector2.Distance(other.transform.localPosition, transform.localPosition) < 50 && roleFunction.invincibleCount > 0 && !roleFunction.isInvincible)
            {
                roleFunction.UseInvincibleSkill();
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        // targetDir is kept, so after losing its target the role carries on in the same heading
        // while Idle.
        if (other.transform == target)
        {
            target = null;
            npcState = NpcState.Idle;
        }
    }


    #region other
    public void RandomRole()
    {
        // Int Range gives 0..7, choosing one of eight sprite sets by the role_N prefix.
        string role = "role_" + UnityEngine.Random.Range(0, 8);
        headSprite.spriteName = role + "_head";
        midSprite.spriteName = role + "_mid";
        trailSprite.spriteName = role + "_trail";
    }

    private int RoundDir()
    {
        // Returns 1 or -1 with equal chance.
        int dir = UnityEngine.Random.Range(0, 2);
        return dir == 0 ? 1 : -1;
    }
    #endregion
}
