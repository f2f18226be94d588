/*
 * Drives one skill entry in the shop. It finds its index among its "skillGrid"-named siblings,
 * maps that index to a sprite name and derives a short skill name from it. That short name serves
 * as the PlayerPrefs ownership key and as the suffix for the name sprite and the description
 * sprite. Pressing the skill icon shows the description through ShopFace and releasing it closes
 * the description, while the buy button works like ShopRole's, with the short name as the key.
 */
using UnityEngine;

public class SkillGrid : MonoBehaviour {
    private MenuFace menuFace;
    private ShopFace shopFace;
    private UISprite skillSprite;
    private UISprite skillNameSprite;
    private UISprite haveSprite;
    private UISprite goldSprite;
    private UIButton buyBtn;
    private UILabel priceLabel;
    private UIEventListener listener;

    private int skillNum;
    private string skillName;

    void Start() {
        shopFace = transform.parent.parent.GetComponent<ShopFace>();
        menuFace = shopFace.transform.parent.Find("menuFace").GetComponent<MenuFace>();
        skillSprite = transform.Find("skillSprite").GetComponent<UISprite>();
        skillNameSprite = transform.Find("skillNameSprite").GetComponent<UISprite>();
        buyBtn = transform.Find("buyBtn").GetComponent<UIButton>();
        priceLabel = buyBtn.transform.Find("priceLabel").GetComponent<UILabel>();
        haveSprite = buyBtn.transform.Find("haveSprite").GetComponent<UISprite>();
        goldSprite = buyBtn.transform.Find("goldSprite").GetComponent<UISprite>();
        // skillSprite must carry a UIEventListener; its onPress event drives the description
        // popup.
        listener = skillSprite.GetComponent<UIEventListener>();
        buyBtn.onClick.Add(new EventDelegate(this,"OnBuyClick"));
        listener.onPress += ShowSkillDes;
        Init();
    }

    void Init() {
        // Works the same way as ShopRole.Init: skillNum is the count of earlier "skillGrid"-named
        // siblings, and it stays 0 if this object's own name lacks "skillGrid".
        int objNum = 0;
        foreach (Transform child in transform.parent) {
            if (child.name.Contains("skillGrid")) {
                if(child == transform) {
                    skillNum = objNum;
                    break;
                }
                objNum++;
            }
        }

        // Only indices 0 to 7 are mapped; any other index keeps whatever sprite name the scene
        // set.
        switch (skillNum) {
        case 0:
            skillSprite.spriteName = "shop_air";
            break;

        case 1:
            skillSprite.spriteName = "shop_sword";
            break;

        case 2:
            skillSprite.spriteName = "shop_missle";
            break;

        case 3:
            skillSprite.spriteName = "shop_ice";
            break;

        case 4:
            skillSprite.spriteName = "shop_propGain";
            break;

        case 5:
            skillSprite.spriteName = "shop_flash";
            break;

        case 6:
            skillSprite.spriteName = "shop_rewardGain";
            break;

        case 7:
            skillSprite.spriteName = "shop_autoGain";
            break;
        }
        // Removes the five-character "shop_" prefix: "shop_ice" becomes "ice", which then gives
        // "word_ice", "des_ice" and the PlayerPrefs key "ice".
        skillName = skillSprite.spriteName.Remove(0,5);
        skillNameSprite.spriteName = "word_" + skillName;
        skillNameSprite.MakePixelPerfect();
        // skillNum indexes skillPriceArray, which has eight entries.
        priceLabel.text = shopFace.skillPriceArray[skillNum].ToString();
        if (PlayerPrefs.GetInt(skillName) == 1) {
            priceLabel.enabled = false;
            goldSprite.enabled = false;
            haveSprite.enabled = true;
            shopFace.haveSkillName.Add(skillName);
        }
    }

    void ShowSkillDes(GameObject go, bool isPress) {
        if (isPress) {
            // WorldToScreenPoint returns a Vector3 that converts implicitly to Vector2, dropping
            // z; ShopFace then shifts the point into the panel's local space.
            shopFace.ShowSkillDes("des_" + skillName, UICamera.currentCamera.WorldToScreenPoint(skillSprite.transform.position));
        } else {
            // Any release, including one that ends away from the icon, closes the description.
            shopFace.CloseSkillDes();
        }        
    }

    void OnBuyClick() {
        MenuFace.MusicManager(buyBtn);
        // The ownership key is the bare skill name, with no "skill_" style prefix as roles use.
        if (PlayerPrefs.GetInt(skillName) == 1) {
            return;
        }
        int serverGold = MenuFace.GetServerGold();
        int nowPrice = int.Parse(priceLabel.text);
        if (serverGold < nowPrice) {
            return;
        }
        serverGold = serverGold - nowPrice;
        MenuFace.UpdateServerGold("-" + nowPrice);
        PlayerPrefs.SetInt(skillName,1);
        shopFace.UpdateShowGoldLabel();
        menuFace.UpdateShowGold();
    
        goldSprite.enabled = false;
        priceLabel.enabled = false;
        haveSprite.enabled = true;
        shopFace.haveSkillName.Add(skillName);
    }
}
