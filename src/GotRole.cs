using UnityEngine;

public class GotRole : MonoBehaviour {
    private ShopFace shopFace;
    private UISprite headSprite;
    private UISprite midSprite;
    private UISprite trailSprite;
    private UIButton useBtn;

    private int rowNum;
    private int roleNum;

    /// <summary>
    /// Looks up its parts in Awake: ShopFace.Start hides the list before this row's Start would run.
    /// rowNum is this object's index among the siblings whose names contain "gotRole".
    /// </summary>
    void Awake() {
        shopFace = transform.parent.parent.GetComponent<ShopFace>();
        headSprite = transform.Find("headSprite").GetComponent<UISprite>();
        midSprite = transform.Find("midSprite").GetComponent<UISprite>();
        trailSprite = transform.Find("trailSprite").GetComponent<UISprite>();
        useBtn = transform.Find("useBtn").GetComponent<UIButton>();
        useBtn.onClick.Add(new EventDelegate(this,"OnUseClick"));
        int objNum = 0;
        foreach (Transform child in transform.parent) {
            if (child.name.Contains("gotRole")) {
                if(child == transform) {
                    rowNum = objNum;
                    break;
                }
                objNum++;
            }
        }
    }

    /// <summary>
    /// Shows the owned role at this row's place, or hides the row when there is none.
    /// </summary>
    public void UpdateHaveRole() {
        if (rowNum >= shopFace.haveRoleNum.Count) {
            gameObject.SetActive(false);
            return;
        }
        roleNum = shopFace.haveRoleNum[rowNum];
        headSprite.spriteName = "role_" + roleNum.ToString() + "_head";
        midSprite.spriteName = "role_" + roleNum.ToString() + "_mid";
        trailSprite.spriteName = "role_" + roleNum.ToString() + "_trail";
        gameObject.SetActive(true);
    }

    void OnUseClick() {
        MenuFace.MusicManager(useBtn);
        PlayerPrefs.SetString("useRole", "role_" + roleNum.ToString());
    }
}
