/*
 * Drives the player's on-screen UI: the speed label with its pulse and fade tweens, the pause
 * button, the account screen after death and a kill-count pop-up. DefaultExecutionOrder(-1) makes
 * this Start run before default-order scripts, so the labels are cached before RoleFunction.Start
 * calls Init, which writes the speed label. Background audio is off when the saved musicSound
 * setting is 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[DefaultExecutionOrder(-1)]
public class ViewFace : MonoBehaviour
{
    //当前速度显示label
    private UILabel curSpeedLabel;

    //速度label缩放tween动画
    private TweenScale speedTweenScale;

    //速度label透明tween动画
    private TweenAlpha speedTweenAlpha;

    //最顶部的暂停键
    private UIButton pauseBtn;

    //暂停界面
    private GameObject pauseFace;

    //玩家物体及mark物体
    public GameObject player;
    public GameObject mark;
    public RoleFunction roleFunction;

    //结算界面及杀敌数显示
    private GameObject accountFace;
    private TweenScale accountTweenScale;
    private UILabel killCountLabel;
    private TweenAlpha killTweenAlpha;
    private TweenPosition killTweenPos;
    private TweenScale killScale;
    private UISprite skillSprite;

    //背景音源缓存
    AudioSource bgAudio;

    void Start()
    {
        curSpeedLabel = transform.Find("curSpeedLabel").GetComponent<UILabel>();
        speedTweenScale = curSpeedLabel.GetComponent<TweenScale>();
        speedTweenAlpha = curSpeedLabel.GetComponent<TweenAlpha>();

        mark = transform.Find("mark").gameObject;
        pauseBtn = transform.Find("pauseBtn").GetComponent<UIButton>();
        //为pauseBtn添加OnPauseClick点击事件
        pauseBtn.onClick.Add(new EventDelegate(this, "OnPauseClick"));
        pauseFace = transform.Find("pauseFace").gameObject;
        player = transform.parent.Find("player").gameObject;
        roleFunction = player.GetComponent<RoleFunction>();
        accountFace = transform.Find("accountFace").gameObject;
        accountTweenScale = accountFace.GetComponent<TweenScale>();
        // Starts at zero scale so the tween in ShowAccountFace grows it into view.
        accountFace.transform.localScale = new Vector3(0, 0, 1);
        killCountLabel = transform.Find("killCountLabel").GetComponent<UILabel>();
        killTweenAlpha = killCountLabel.GetComponent<TweenAlpha>();
        killTweenPos = killCountLabel.GetComponent<TweenPosition>();
        killScale = killCountLabel.GetComponent<TweenScale>();
        skillSprite = killCountLabel.transform.Find("skillSprite").GetComponent<UISprite>();
        bgAudio = GetComponent<AudioSource>();
        if (PlayerPrefs.GetInt("musicSound") == 0)
        {
            bgAudio.enabled = false;
        }
    }

    //当前角色速度显示label
    public void ShowCurSpeed(float curSpeed)
    {
        // Shown as ten times the internal speed with two decimals, so 1.2 displays as 12.00m/s.
        curSpeedLabel.text = (curSpeed * 10).ToString("f2") + "m/s";
    }

    //播放速度label缩放动画
    public void ShowSpeedScale_PlayForward()
    {
        //启动缩放动画
        speedTweenScale.PlayForward();
    }

    //延迟后反向播放速度label缩放动画
    public IEnumerator ShowSpeedScale_PlayReverse()
    {
        // RoleFunction starts these coroutines, so they run on that component, and
        // StopAllCoroutines here leaves them alone.
        yield return new WaitForSeconds(speedTweenScale.duration);
        speedTweenScale.PlayReverse();
    }

    //播放速度label透明动画
    public void ShowSpeedAlpha_PlayForward()
    {
        speedTweenAlpha.PlayForward();
    }

    //延迟后反向播放速度label透明动画
    public IEnumerator ShowSpeedAlpha_PlayReverse()
    {
        yield return new WaitForSeconds(speedTweenAlpha.duration);
        speedTweenAlpha.PlayReverse();
    }

    //暂停按钮点击方法
    private void OnPauseClick()
    {
        //调用音乐管理方法
        MenuFace.MusicManager(pauseBtn);
        //显示mark和暂停界面，禁用角色物体和尾巴
        mark.SetActive(true);
        pauseFace.SetActive(true);
        // The trail is switched off separately because it no longer sits under the player object.
        player.SetActive(false);
        roleFunction.trail.gameObject.SetActive(false);
    }

    //玩家死亡弹出结算界面
    public void ShowAccountFace()
    {
        mark.gameObject.SetActive(true);
        accountFace.SetActive(true);
        accountTweenScale.PlayForward();
    }

    public void ShowKillLabel(int killCount)
    {
        killCountLabel.text = killCount.ToString();
        // Resetting all three tweens restarts the pop-up even when the previous one is still
        // playing.
        killTweenAlpha.ResetToBeginning();
        killTweenPos.ResetToBeginning();
        killScale.ResetToBeginning();
        killCountLabel.enabled = true;
        skillSprite.enabled = true;
        killTweenAlpha.PlayForward();
        killTweenPos.PlayForward();
        killScale.PlayForward();
        // An earlier pop-up's hide would cut this one short.
        StopAllCoroutines();
        StartCoroutine(HideKillLabel());
    }

    IEnumerator HideKillLabel()
    {
        // The label and icon hide once the position tween's duration has passed.
        yield return new WaitForSeconds(killTweenPos.duration);
        killCountLabel.enabled = false;
        skillSprite.enabled = false;
    }
}
