/*
 * Drives the player's role from touch input and on-screen buttons. Awake applies the sprite set
 * named in PlayerPrefs; Start finds the joystick, buttons and labels under the sibling Camera,
 * registers press handlers, and shows either a skill button or a buff icon according to
 * roleFunction.useSkill. Each frame Update advances the skill cooldown and then, unless the role
 * is in stasis, turns the role toward the joystick thumb's offset from its rest point. The button
 * handlers spend prop and shield charges on RoleFunction and refresh the labels; Prop also calls
 * UpdatePropLabel when a pickup adds a charge.
 */
using CnControls;
using UnityEngine;

[DefaultExecutionOrder(-1)]
public class PlayerController : MonoBehaviour
{
    public UISprite buffSprite;

    private Transform _camera;
    private Transform joystick;
    private Transform thumb;
    private Vector2 thumbOriginal;
    private Vector2 thumbOriginalScreenPos;
    private RoleFunction roleFunction;
    private Skill skill;
    UISprite thumbSprite;

    private Joystick stick;

    private UIEventListener propBtn;
    private UIEventListener invincibleBtn;
    private UIEventListener skillBtn;
    private UISprite skillBtnSprite;
    private UISprite skillSprite;
    UILabel propLabel;
    private UILabel invincibleLabel;
    private Transform pauseBtn;

    private Vector3 propBtnPos;
    private Vector3 pauseBtnPos;
    /// <summary>
    /// skillCD is true while cooling down; cd is the seconds left, and every skill press requires
    /// it to be exactly 0.
    /// </summary>
    bool skillCD = false;
    float cd;

    UISprite headSprite;
    UISprite midSprite;
    UISprite trailSprite;

    /// <summary>
    /// Full length of the running cooldown, used to scale the icon refill.
    /// </summary>
    float noteCD;
    /// <summary>
    /// Button screen positions are measured once, on the first touch, and not updated afterwards.
    /// </summary>
    bool isShieldGetPos = false;

    private void Awake()
    {
        headSprite = GetComponent<UISprite>();
        midSprite = transform.Find("mid").GetComponent<UISprite>();
        trailSprite = transform.Find("trail").GetComponent<UISprite>();

        // The saved string is the prefix of all three sprite names, as in NpcAI.RandomRole.
        string role = PlayerPrefs.GetString("useRole");
        headSprite.spriteName = role + "_head";
        midSprite.spriteName = role + "_mid";
        trailSprite.spriteName = role + "_trail";
    }

    void Start()
    {
        roleFunction = GetComponent<RoleFunction>();
        skill = GetComponent<Skill>();

        // Every UI lookup goes through child names under the sibling Camera, so renaming any of
        // those children makes Start fail with a null reference.
        _camera = transform.parent.Find("Camera");
        joystick = _camera.Find("joystick");
        thumb = joystick.Find("thumb");
        thumbOriginal = thumb.localPosition;
        thumbSprite = thumb.GetComponent<UISprite>();
        stick = joystick.GetComponent<Joystick>();

        propBtn = _camera.Find("propBtn").GetComponent<UIEventListener>();
        propBtn.onPress += PutProp;
        propLabel = propBtn.transform.Find("propLabel").GetComponent<UILabel>();

        invincibleBtn = _camera.Find("invincibleBtn").GetComponent<UIEventListener>();
        invincibleBtn.onPress += UseInvincible;
        invincibleLabel = invincibleBtn.transform.Find("invincibleLabel").GetComponent<UILabel>();

        pauseBtn = _camera.Find("pauseBtn");
        skillBtn = _camera.Find("skillBtn").GetComponent<UIEventListener>();
        skillBtn.onPress += OnSkillClick;
        skillSprite = skillBtn.transform.Find("skillSprite").GetComponent<UISprite>();
        buffSprite = _camera.transform.Find("buffSprite").GetComponent<UISprite>();

        // A fill of 1 shows the skill icon as ready.
        skillSprite.fillAmount = 1;
        // The four active skills reveal the skill button; the four passive gains reveal only the
        // buff icon; any other value shows neither.
        switch (roleFunction.useSkill)
        {
            case "air":
                skillSprite.spriteName = "icon_air";
                skillBtn.gameObject.SetActive(true);
                break;
            case "ice":
                skillSprite.spriteName = "icon_ice";
                skillBtn.gameObject.SetActive(true);
                break;
            case "missle":
                skillSprite.spriteName = "icon_missle";
                skillBtn.gameObject.SetActive(true);
                break;
            case "sword":
                skillSprite.spriteName = "icon_sword";
                skillBtn.gameObject.SetActive(true);
                break;
            case "propGain":
                buffSprite.spriteName = "icon_propGain";
                buffSprite.transform.gameObject.SetActive(true);
                break;
            case "rewardGain":
                buffSprite.spriteName = "icon_rewardGain";
                buffSprite.transform.gameObject.SetActive(true);
                break;
            case "autoGain":
                buffSprite.spriteName = "icon_autoGain";
                buffSprite.transform.gameObject.SetActive(true);
                break;
            case "flash":
                buffSprite.spriteName = "icon_flash";
                buffSprite.transform.gameObject.SetActive(true);
                break;
        }
        buffSprite.MakePixelPerfect();
        skillSprite.MakePixelPerfect();
    }

    private void OnSkillClick(GameObject go, bool state)
    {
        // Skills cannot be used while the role is in stasis.
        if (roleFunction.isStasis)
        {
            return;
        }
        // onPress fires on both press and release; only the press acts.
        if (state)
        {
            // Each active skill starts its own cooldown length, empties the icon, and leaves
            // SkillCD to refill it.
            switch (roleFunction.useSkill)
            {
                case "air":
                    if (cd == 0)
                    {
                        skill.air = true;
                        skillCD = true;
                        cd = skill.airTime;
                        noteCD = skill.airTime;
                        skillSprite.fillAmount = 0;
                    }
                    break;
                case "ice":
                    if (cd == 0)
                    {
                        skill.UseIce();
                        skillCD = true;
                        cd = skill.iceTime;
                        noteCD = skill.iceTime;
                        skillSprite.fillAmount = 0;
                    }
                    break;
                case "missle":
                    if (cd == 0)
                    {
                        skill.UseMissle();
                        skillCD = true;
                        cd = skill.missleTime;
                        noteCD = skill.missleTime;
                        skillSprite.fillAmount = 0;
                    }
                    break;
                case "sword":
                    if (cd == 0)
                    {
                        skill.UseSword();
                        skillCD = true;
                        cd = skill.swordTime;
                        noteCD = skill.swordTime;
                        skillSprite.fillAmount = 0;
                    }
                    break;
            }
        }
    }

    private void SkillCD()
    {
        // Example with airTime 5: the fill grows by 1/5 per second and is full as cd reaches 0,
        // then both are pinned to exact values so the next press's cd == 0 test passes. This runs
        // before the stasis check, so cooldowns progress even while the role is frozen.
        if (skillCD)
        {
            cd -= Time.deltaTime;
            skillSprite.fillAmount += 1 / noteCD * Time.deltaTime;
            if (cd <= 0)
            {
                skillCD = false;
                skillSprite.fillAmount = 1;
                cd = 0;
            }
        }
    }

    public void ReduceCD()
    {
        // Takes the remaining time from Skill's sword timer and advances the fill by 6 /
        // swordTime; for example, a swordTime of 12 adds 0.5.
        cd = skill.swordTimer;
        skillSprite.fillAmount += 6 / skill.swordTime;
    }

    private void UseInvincible(GameObject go, bool isPress)
    {
        if (isPress)
        {
            // A shield is used only while charges remain, and the label is refreshed after
            // spending one.
            if (roleFunction.invincibleCount > 0)
            {
                roleFunction.UseInvincibleSkill();
                UpdateInvincibleLable();
            }
        }
    }

    public void UpdateInvincibleLable()
    {
        invincibleLabel.text = roleFunction.invincibleCount.ToString();
    }

    private void PutProp(GameObject go, bool isPress)
    {
        if (isPress)
        {
            if (roleFunction.propCount > 0)
            {
                // The charge is taken and the label updated before the obstacle is placed.
                roleFunction.propCount --;
                UpdatePropLabel();
                roleFunction.InsPropObstacle();
            }
        }
    }

    public void UpdatePropLabel()
    {
        propLabel.text = roleFunction.propCount.ToString();
    }

    // Update is called once per frame
    void Update()
    {
        SkillCD();
        if (roleFunction.isStasis)
        {
            return;
        }
        DirControl();
    }

    private void DirControl()
    {
        if (Input.GetMouseButton(0))
        {
            if (!isShieldGetPos)
            {
                ShieldBtnPos();
            }
            // Touches left of and above the shifted pause-button point fall in the pause corner
            // and do not steer.
            if (Input.mousePosition.x < pauseBtnPos.x && Input.mousePosition.y > pauseBtnPos.y)
            {
                return;
            }
            Vector2 thumbScreenPos = UICamera.currentCamera.WorldToScreenPoint(thumb.position);
            // The thumb's rest point is taken through the joystick, which moves with the camera.
            thumbOriginalScreenPos = UICamera.currentCamera.WorldToScreenPoint(joystick.TransformPoint(thumbOriginal));
            // A thumb at its rest point or at local zero means the stick is centred, so the
            // current heading is kept.
            if (thumbScreenPos == thumbOriginalScreenPos || thumb.localPosition == Vector3.zero)
            {
                return;
            }
            Vector2 vec = thumbScreenPos - thumbOriginalScreenPos;
            // The normalized offset becomes the role's travel direction, and the sprite turns
            // toward it smoothly at turnSpeed.
            roleFunction.dir = vec.normalized;
            transform.up = Vector2.Lerp(transform.up, roleFunction.dir, Time.deltaTime * roleFunction.turnSpeed);
        }
    }

    private void ShieldBtnPos()
    {
        propBtnPos = UICamera.currentCamera.WorldToScreenPoint(propBtn.transform.position);
        propBtnPos += new Vector3(-150, 150);
        // The pause button's screen point is moved 80 px right and 80 px down to mark the corner
        // of the non-steering area.
        pauseBtnPos = UICamera.currentCamera.WorldToScreenPoint(pauseBtn.position);
        pauseBtnPos += new Vector3(80, -80);
        isShieldGetPos = true;
    }
}
