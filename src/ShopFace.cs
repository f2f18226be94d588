/*
 * Runs the shop panel: it slides in with its position tween whenever it is enabled, and it
 * switches between a role (skin) category and a skill category, each with an "all" list and an
 * "owned" list. Which category is current is not stored in a field; it is read from whether
 * skinBtnSprite or skillBtnSprite is enabled. ShopRole and SkillGrid children read the price
 * arrays here and add to the owned lists, and SkillGrid calls ShowSkillDes and CloseSkillDes for
 * its press-and-hold description. Gold is shown from MenuFace's static accessor and refreshed by
 * the children after a purchase.
 */
using UnityEngine;

public class ShopFace : MonoBehaviour {
    private TweenPosition tweenPos;
    private UILabel goldLabel;
    private UIButton backBtn;
    private UIButton haveBtn;
    private UIButton allBtn;
    private UIButton shareBtn;
    private UIButton skinBtn;
    private UIButton skillBtn;
    private UISprite allSprite;
    private UISprite haveSprite;
    private UISprite skillBtnSprite;
    private UISprite skinBtnSprite;
    private GameObject allRole;
    private GameObject haveRole;
    private GameObject allSkill;
    private GameObject haveSkill;
    private MenuFace menuFace;

    /// <summary>
    /// Indexed by a role's position among its "role"-named siblings (see ShopRole.Init), so it
    /// needs at least as many entries as there are role entries; here that is eight.
    /// </summary>
    public int[] rolePriceArray = {100,100,100,100,400,400,400,400};
    public int[] skillPriceArray = {200,200,200,200,200,200,200,200};
    /// <summary>
    /// Filled by ShopRole when it finds a role already owned and again after each purchase, and
    /// sorted after every add so it stays in ascending role order.
    /// </summary>
    public System.Collections.Generic.List<int> haveRoleNum = new System.Collections.Generic.List<int>();
    /// <summary>
    /// Filled by SkillGrid the same way but never sorted, so its order is the order in which skills
    /// were found owned or bought.
    /// </summary>
    public System.Collections.Generic.List<string> haveSkillName = new System.Collections.Generic.List<string>();

    private GameObject desPanel;
    private UISprite desSprite;

    void Awake() {
        // The menuFace sibling must exist under the same parent; the children later reach MenuFace
        // through this same path.
        menuFace = transform.parent.Find("menuFace").GetComponent<MenuFace>();
        tweenPos = GetComponent<TweenPosition>();
        allRole = transform.Find("allRole").gameObject;
        haveRole = transform.Find("haveRole").gameObject;
        allSkill = transform.Find("allSkill").gameObject;
        haveSkill = transform.Find("haveSkill").gameObject;

        goldLabel = transform.Find("goldSprite/goldLabel").GetComponent<UILabel>();
        backBtn = transform.Find("backBtn").GetComponent<UIButton>();
        haveBtn = transform.Find("haveBtn").GetComponent<UIButton>();
        allBtn = transform.Find("allBtn").GetComponent<UIButton>();
        shareBtn = transform.Find("shareBtn").GetComponent<UIButton>();
        skinBtn = transform.Find("skinBtn").GetComponent<UIButton>();
        skillBtn = transform.Find("skillBtn").GetComponent<UIButton>();

        // Handlers are bound by method name as strings, so renaming OnBackClick and the other
        // handlers silently breaks these bindings.
        backBtn.onClick.Add(new EventDelegate(this,"OnBackClick"));
        haveBtn.onClick.Add(new EventDelegate(this,"OnHaveClick"));
        allBtn.onClick.Add(new EventDelegate(this,"OnAllClick"));
        shareBtn.onClick.Add(new EventDelegate(this,"OnShareClick"));
        skillBtn.onClick.Add(new EventDelegate(this,"OnSkillClick"));
        skinBtn.onClick.Add(new EventDelegate(this,"OnSkinClick"));

        allSprite = allBtn.transform.Find("allSprite").GetComponent<UISprite>();
        haveSprite = haveBtn.transform.Find("haveSprite").GetComponent<UISprite>();
        skillBtnSprite = skillBtn.transform.Find("Sprite").GetComponent<UISprite>();
        skinBtnSprite = skinBtn.transform.Find("Sprite").GetComponent<UISprite>();

        desPanel = transform.Find("desPanel").gameObject;
        desSprite = desPanel.transform.Find("desSprite").GetComponent<UISprite>();

        // Runs in Awake rather than Start so the skin category is already marked current before
        // any child's Start or any click handler reads skinBtnSprite.enabled.
        Init();
    }

    void Start() {
        // allRole is left untouched here, so after startup the role "all" list is the only list
        // these lines do not hide.
        haveRole.SetActive(false);
        allSkill.SetActive(false);
        haveSkill.SetActive(false);
    }

    void Init() {
        skinBtnSprite.enabled = true;
        skillBtnSprite.enabled = false;
        UpdateShowGoldLabel();
    }

    void OnEnable() {
        // Runs on every activation, so the panel slides in each time it is shown, not only the
        // first time.
        tweenPos.PlayForward();
    }

    public void UpdateShowGoldLabel() {
        goldLabel.text = MenuFace.GetServerGold().ToString();
    }

    void OnBackClick() {
        MenuFace.MusicManager(backBtn);
        tweenPos.PlayReverse();
        // Reverses the slide and hands MenuFace.HidePanel this panel together with the tween
        // duration.
        StartCoroutine(MenuFace.HidePanel(gameObject,tweenPos.duration));
    }

    void OnShareClick() {
        menuFace.OnShareClick();
    }

    void OnAllClick() {
        MenuFace.MusicManager(allBtn);
        // True means the role category is current, false means the skill category; OnSkinClick and
        // OnSkillClick are the only places that change it after Init.
        if (skinBtnSprite.enabled) {
            // If the "all" list is already showing, only the click sound plays and the button
            // visuals are left as they are.
            if (allRole.activeSelf) {
                return;
            }
            allRole.SetActive(true);
            haveRole.SetActive(false);
        } else {
            if (allSkill.activeSelf) {
                return;
            }
            allSkill.SetActive(true);
            haveSkill.SetActive(false);
        }
        // allSprite and haveSprite swap between the same two sprite names; OnHaveClick assigns
        // them the other way round.
        allSprite.spriteName = "皮肤按钮选中状态";
        allSprite.transform.localEulerAngles = new Vector3(0,0,0);
        haveSprite.spriteName = "皮肤按钮未选中状态";
        haveSprite.transform.localEulerAngles = new Vector3(0,0,0);
    }

    void OnHaveClick() {
        MenuFace.MusicManager(haveBtn);
        if (skinBtnSprite.enabled) {
            if (haveRole.activeSelf) {
                return;
            }
            allRole.SetActive(false);
            // Each gotRole child is refreshed before haveRole is activated, so roles bought since
            // the list was last shown appear as soon as it becomes visible.
            foreach (Transform child in haveRole.transform) {
                if (child.name.Contains("gotRole")) {
                    child.GetComponent<GotRole>().UpdateHaveRole();
                }
            }
            haveRole.SetActive(true);
        } else {
            if (haveSkill.activeSelf) {
                return;
            }
            allSkill.SetActive(false);
            foreach (Transform child in haveSkill.transform) {
                if (child.name.Contains("gotSkill")) {
                    child.GetComponent<GotSkill>().UpdateHaveSkill();
                }
            }
            haveSkill.SetActive(true);
        }
        allSprite.spriteName = "皮肤按钮未选中状态";
        // The owned state also rotates both sprites by (0,180,180); the "all" state puts them back
        // to (0,0,0).
        allSprite.transform.localEulerAngles = new Vector3(0,180,180);
        haveSprite.spriteName = "皮肤按钮选中状态";
        haveSprite.transform.localEulerAngles = new Vector3(0,180,180);
    }

    /// <summary>
    /// Unlike OnAllClick, this never returns early: a click always resets the view to the skill
    /// "all" list, even when skills were already showing.
    /// </summary>
    void OnSkillClick() {
        MenuFace.MusicManager(skillBtn);
        skillBtnSprite.enabled = true;
        skinBtnSprite.enabled = false;
        allRole.SetActive(false);
        haveRole.SetActive(false);
        allSkill.SetActive(true);
        haveSkill.SetActive(false);
        allSprite.spriteName = "皮肤按钮选中状态";
        allSprite.transform.localEulerAngles = new Vector3(0,0,0);
        haveSprite.spriteName = "皮肤按钮未选中状态";
        haveSprite.transform.localEulerAngles = new Vector3(0,0,0);
    }

    void OnSkinClick() {
        MenuFace.MusicManager(skinBtn);
        skinBtnSprite.enabled = true;
        skillBtnSprite.enabled = false;
        allSkill.SetActive(false);
        haveSkill.SetActive(false);
        allRole.SetActive(true);
        haveRole.SetActive(false);
        allSprite.spriteName = "皮肤按钮选中状态";
        allSprite.transform.localEulerAngles = new Vector3(0,0,0);
        haveSprite.spriteName = "皮肤按钮未选中状态";
        haveSprite.transform.localEulerAngles = new Vector3(0,0,0);
    }

    public void ShowSkillDes(string desName, Vector2 desSpritePos) {
        desSprite.spriteName = desName;
        // The position comes in as a screen point and is shifted by a fixed (630,150); for
        // example, a point at (700,300) puts the sprite at local (70,150).
        desSprite.transform.localPosition = desSpritePos - new Vector2(630,150);
        // Called after the sprite name changes so the sprite's size matches the newly chosen
        // description image.
        desSprite.MakePixelPerfect();
        desPanel.SetActive(true);
    }

    public void CloseSkillDes() {
        desPanel.SetActive(false);
    }
}
