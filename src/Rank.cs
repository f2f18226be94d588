/*
 * One leaderboard row. Start caches five child labels by name; UpdateShow writes the name, the
 * speed to two decimals (3.14159 shows as "3.14"), the kill count and the score, and colours the
 * row red for the Player-tagged role and gray otherwise. UpdateShow must come after Start has
 * cached the labels.
 */
using UnityEngine;

public class Rank : MonoBehaviour
{
    UILabel rankLabel;
    UILabel nameLabel;
    UILabel speedLabel;
    UILabel killCountLabel;
    UILabel scoreLabel;

    private void Start()
    {
        rankLabel = transform.Find("rankLabel").GetComponent<UILabel>();
        nameLabel = transform.Find("nameLabel").GetComponent<UILabel>();
        speedLabel = transform.Find("speedLabel").GetComponent<UILabel>();
        killCountLabel = transform.Find("killCountLabel").GetComponent<UILabel>();
        scoreLabel = transform.Find("scoreLabel").GetComponent<UILabel>();
    }

    public void UpdateShow(string name, float curSpeed, int killCount, Transform tsf, int score)
    {
        nameLabel.text = name;
        speedLabel.text = curSpeed.ToString("f2");
        killCountLabel.text = killCount.ToString();
        scoreLabel.text = score.ToString();
        // rankLabel only gets a colour here, and scoreLabel keeps whatever colour it had.
        if (tsf.tag == "Player")
        {
            rankLabel.color = Color.red;
            nameLabel.color = Color.red;
            speedLabel.color = Color.red;
            killCountLabel.color = Color.red;
        }
        else
        {
            rankLabel.color = Color.gray;
            nameLabel.color = Color.gray;
            speedLabel.color = Color.gray;
            killCountLabel.color = Color.gray;
        }
    }
}
