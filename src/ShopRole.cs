/*
 * Drives one role entry in the shop. It works out its role index from its position among its
 * "role"-named siblings, then uses that index for sprite names, for the price in
 * ShopFace.rolePriceArray and for the PlayerPrefs key "role_N", where 1 means owned. A purchase
 * checks ownership and gold, deducts gold through MenuFace, saves ownership, refreshes both gold
 * displays and records the role in ShopFace.haveRoleNum.
 */
using UnityEngine;

public class ShopRole : MonoBehaviour {
    private MenuFace menuFace;
    private ShopFace shopFace;
    private UISprite headSprite;
    private UISprite midSprite;
    private UISprite trailSprite;
    private UISprite goldSprite;
    private UISprite haveSprite;
    private UIButton buyBtn;
    private UILabel priceLabel;

    private int roleNum;

    void Start() {
        // The grandparent must carry ShopFace; ShopFace's Awake has already filled the price
        // arrays and lists this entry uses.
        shopFace = transform.parent.parent.GetComponent<ShopFace>();
        menuFace = shopFace.transform.parent.Find("menuFace").GetComponent<MenuFace>();
        buyBtn = transform.Find("buyBtn").GetComponent<UIButton>();
        buyBtn.onClick.Add(new EventDelegate(this,"OnBuyClick"));
        headSprite = transform.Find("headSprite").GetComponent<UISprite>();
        midSprite = transform.Find("midSprite").GetComponent<UISprite>();
        trailSprite = transform.Find("trailSprite").GetComponent<UISprite>();
        priceLabel = buyBtn.transform.Find("priceLabel").GetComponent<UILabel>();
        goldSprite = buyBtn.transform.Find("goldSprite").GetComponent<UISprite>();
        haveSprite = buyBtn.transform.Find("haveSprite").GetComponent<UISprite>();
        Init();
    }

    void Init() {
        // Counts only "role"-named siblings that come before this one: with siblings roleA, label,
        // roleB (this), roleNum is 1. If this object's own name lacks "role", the loop never
        // matches and roleNum stays 0.
        int objNum = 0;
        foreach (Transform child in transform.parent) {
            if (child.name.Contains("role")) {
                if(child == transform) {
                    roleNum = objNum;
                    break;
                }
                objNum++;
            }
        }

        headSprite.spriteName = "role_" + roleNum.ToString() + "_head";
        midSprite.spriteName = "role_" + roleNum.ToString() + "_mid";
        trailSprite.spriteName = "role_" + roleNum.ToString() + "_trail";
        priceLabel.text = shopFace.rolePriceArray[roleNum].ToString();
        // PlayerPrefs.GetInt returns 0 for a missing key, so a role that was never bought counts
        // as not owned.
        if (PlayerPrefs.GetInt("role_" + roleNum.ToString()) == 1) {
            goldSprite.enabled = false;
            priceLabel.enabled = false;
            haveSprite.enabled = true;
            shopFace.haveRoleNum.Add(roleNum);
            shopFace.haveRoleNum.Sort();
        }
    }

    void OnBuyClick() {
        MenuFace.MusicManager(buyBtn);
        // Buying a role that is already owned only plays the sound.
        if (PlayerPrefs.GetInt("role_" + roleNum.ToString()) == 1) {
            return;
        }
        int serverGold = MenuFace.GetServerGold();
        // The price is parsed back from the label text that Init filled from rolePriceArray.
        int nowPrice = int.Parse(priceLabel.text);
        if (serverGold < nowPrice) {
            return;
        }
        serverGold = serverGold - nowPrice;
        // The deduction is passed as a signed string, for example "-100" for a role costing 100.
        MenuFace.UpdateServerGold("-" + nowPrice);
        PlayerPrefs.SetInt("role_" + roleNum.ToString(),1);
        shopFace.UpdateShowGoldLabel();
        menuFace.UpdateShowGold();
    
        goldSprite.enabled = false;
        priceLabel.enabled = false;
        haveSprite.enabled = true;
        shopFace.haveRoleNum.Add(roleNum);
        shopFace.haveRoleNum.Sort();
    }
}
