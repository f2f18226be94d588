/*
 * Shows the end-of-round summary and leaves the round. On Start it finds its labels and buttons
 * under its own transform and wires the buttons. It then reads kill count, top speed and score
 * from the parent ViewFace's roleFunction and fills the labels. It posts the kill count to the
 * server in a coroutine and passes the coin text to MenuFace.UpdateServerGold. Each button handler
 * plays a click sound through MenuFace.MusicManager before doing its own work.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using LitJson;
using System.Text;

public class AccountFace : MonoBehaviour
{
    //父对象
    private ViewFace viewFace;
    //统计显示(击杀数、游戏币、速度、分数)
    private UILabel killCountLabel;
    private UILabel killCountRewardLabel;
    private UILabel speedLabel;
    private UILabel speedRewardLabel;
    private UILabel rewardLabel;
    private UILabel scoreLabel;
    //按钮(分享、返回、重新开始)
    private UIButton shareBtn;
    private UIButton backBtn;
    private UIButton restartBtn;

    void Start()
    {
        // Start needs this object's parent to carry ViewFace, because ShowAccount reads its
        // roleFunction, so this lookup must come before ShowAccount runs.
        viewFace = transform.parent.GetComponent<ViewFace>();
        //统计显示(击杀数、游戏币、速度、分数)
        killCountLabel = transform.Find("killCountLabel").GetComponent<UILabel>();
        rewardLabel = transform.Find("rewardLabel").GetComponent<UILabel>();
        speedLabel = transform.Find("speedLabel").GetComponent<UILabel>();
        scoreLabel = transform.Find("scoreLabel").GetComponent<UILabel>();
        //按钮(分享、返回、重新开始)
        shareBtn = transform.Find("shareBtn").GetComponent<UIButton>();
        backBtn = transform.Find("backBtn").GetComponent<UIButton>();
        restartBtn = transform.Find("restartBtn").GetComponent<UIButton>();
        //按钮事件
        shareBtn.onClick.Add(new EventDelegate(this, "OnShareClick"));
        backBtn.onClick.Add(new EventDelegate(this, "OnBackClick"));
        restartBtn.onClick.Add(new EventDelegate(this, "OnRestartClick"));
        //账务统计
        ShowAccount();
    }
    //账务统计
    private void ShowAccount()
    {
        int killCount = viewFace.roleFunction.killCount;
        killCountLabel.text = killCount.ToString();//击杀

        float speed = viewFace.roleFunction.playerMaxSpeed;
        // The stored speed is scaled by 10 for display, and values above 40 then lose 40. For
        // example, 5.3 becomes 53 and shows 13.00m/s, while 3.5 shows 35.00m/s.
        speed *= 10;//速度
        if (speed > 40)
            speed -= 40;
        speedLabel.text = speed.ToString("f2") + "m/s";

        int score = viewFace.roleFunction.score;//分数
        scoreLabel.text = score.ToString();
        // Coins are one hundredth of the score, truncated toward zero: 1234 gives 12 and 99 gives
        // 0. The label text, not a number, is later sent to MenuFace.UpdateServerGold, so that
        // call must follow this assignment.
        rewardLabel.text = ((int)(score * 0.01f)).ToString();//将分数自动换算成游戏币

        // The upload runs as a coroutine and does not block, so the coin update below is issued
        // without waiting for it.
        StartCoroutine(PostServerKillCount(killCount));

        //记录游戏币至服务器
        MenuFace.UpdateServerGold(rewardLabel.text);
    }
    /// <summary>
    /// 分享按钮触发
    /// </summary>
    private void OnShareClick()
    {
        MenuFace.MusicManager(shareBtn);
    }
    /// <summary>
    /// 返回按钮触发
    /// </summary>
    private void OnBackClick()
    {
        MenuFace.MusicManager(backBtn);
        // The Menu scene replaces this one once the asynchronous load finishes.
        SceneManager.LoadSceneAsync("Menu");
    }
    /// <summary>
    /// 重新开始按钮触发
    /// </summary>
    private void OnRestartClick()
    {
        MenuFace.MusicManager(restartBtn);
        SceneManager.LoadSceneAsync("Game");
        // Requests a full garbage collection right after the Game scene load is started.
        GC.Collect();
    }

    /// <summary>
    /// 提交击杀数到服务器
    /// </summary>
    /// <param name="killCount">击杀数</param>
    private IEnumerator PostServerKillCount(int killCount)
    {
        // The body is the JSON object with key "kill" holding the count as a string, encoded as
        // UTF-8. The path uses the id saved in PlayerPrefs under "id", and passing bytes to WWW
        // sends a POST.
        JsonData data = new JsonData();
        data["kill"] = killCount.ToString();
        string id = PlayerPrefs.GetString("id");
        string uploadUrl = "http://game-server.example/users/" + id + "/kill";
        WWW www = new WWW(uploadUrl, Encoding.UTF8.GetBytes(data.ToJson()));
        // Polls once per frame until the request finishes, whether it succeeded or failed.
        while (!www.isDone)
        {
            yield return null;
        }
        // The reply bytes are decoded as UTF-8 and mapped onto WWWResult with LitJson.
        string val = Encoding.UTF8.GetString(www.bytes, 0, www.bytes.Length);
        WWWResult GSR = JsonMapper.ToObject<WWWResult>(val);
    }
}
