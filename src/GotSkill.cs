using UnityEngine;

public class GotSkill : MonoBehaviour {
    private ShopFace shopFace;
    private UISprite skillSprite;
    private UISprite skillNameSprite;
    private UIButton useBtn;

    private int rowNum;
    private string skillName;

    /// <summary>
    /// Looks up its parts in Awake: ShopFace.Start hides the list before this row's Start would run.
    /// rowNum is this object's index among the siblings whose names contain "gotSkill".
    /// </summary>
    void Awake() {
        shopFace = transform.parent.parent.GetComponent<ShopFace>();
        skillSprite = transform.Find("skillSprite").GetComponent<UISprite>();
        skillNameSprite = transform.Find("skillNameSprite").GetComponent<UISprite>();
        useBtn = transform.Find("useBtn").GetComponent<UIButton>();
        useBtn.onClick.Add(new EventDelegate(this,"OnUseClick"));
        int objNum = 0;
        foreach (Transform child in transform.parent) {
            if (child.name.Contains("gotSkill")) {
                if(child == transform) {
                    rowNum = objNum;
                    break;
                }
                objNum++;
            }
        }
    }

    /// <summary>
    /// Shows the owned skill at this row's place, or hides the row when there is none.
    /// </summary>
    public void UpdateHaveSkill() {
        if (rowNum >= shopFace.haveSkillName.Count) {
            gameObject.SetActive(false);
            return;
        }
        skillName = shopFace.haveSkillName[rowNum];
        skillSprite.spriteName = "shop_" + skillName;
        skillNameSprite.spriteName = "word_" + skillName;
        skillNameSprite.MakePixelPerfect();
        gameObject.SetActive(true);
    }

    void OnUseClick() {
        MenuFace.MusicManager(useBtn);
        PlayerPrefs.SetString("useSkill", skillName);
    }
}
