/*
 * Fills one leaderboard row: Awake caches its portrait sprite and two labels, and ReceiveInfo
 * writes the portrait, name and rank, where id 3 gives the sprite portrait_3.
 */
using UnityEngine;

public class ServerRank : MonoBehaviour
{
    private UISprite idSprite;
    private UILabel nameLabel;
    private UILabel ranking;

    void Awake()
    {
        idSprite = transform.Find("idSprite").GetComponent<UISprite>();
        nameLabel = transform.Find("nameLabel").GetComponent<UILabel>();
        ranking = transform.Find("ranking").GetComponent<UILabel>();
    }

    public void ReceiveInfo(int idSprite, string nameLabel, int ranking)
    {
        this.idSprite.spriteName = "portrait_" + idSprite;
        this.nameLabel.text = nameLabel;
        this.ranking.text = ranking.ToString();
    }
}
