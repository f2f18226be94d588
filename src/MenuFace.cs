/*
 * Runs the menu screen. On Start it finds its child widgets and the sibling shopFace, wires each
 * button's click to a handler, switches the background music by the musicSound preference, and
 * loads the gold and the top five users from the game server. A first start also registers with
 * the server and stores the returned id in PlayerPrefs; UserUrl then appends that id to each
 * per-user address. Every server call in this class goes through Request, which waits until the
 * answer is complete, so callers get the JSON text at once. The shop rows also call the static
 * MusicManager for their click sounds.
 */
using System.Collections;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuFace : MonoBehaviour {
    private const string usersUrl = "http://game-server.example/users";
    private AudioSource bgAudio;
    private UILabel goldLabel;
    private UIInput nameInput;
    private UIButton startBtn;
    private UIButton shopBtn;
    private UIButton shareBtn;
    private UIButton musicBtn;
    private UIButton effectBtn;
    private GameObject shopFace;

    void Start() {
        bgAudio = GetComponent<AudioSource>();
        shopFace = transform.parent.Find("shopFace").gameObject;
        goldLabel = transform.Find("goldLabel").GetComponent<UILabel>();
        nameInput = transform.Find("nameInput").GetComponent<UIInput>();
        startBtn = transform.Find("startBtn").GetComponent<UIButton>();
        shopBtn = transform.Find("shopBtn").GetComponent<UIButton>();
        shareBtn = transform.Find("shareBtn").GetComponent<UIButton>();
        musicBtn = transform.Find("musicBtn").GetComponent<UIButton>();
        effectBtn = transform.Find("effectBtn").GetComponent<UIButton>();
        startBtn.onClick.Add(new EventDelegate(this,"OnStartClick"));
        shopBtn.onClick.Add(new EventDelegate(this,"OnShopClick"));
        shareBtn.onClick.Add(new EventDelegate(this,"OnShareClick"));
        musicBtn.onClick.Add(new EventDelegate(this,"OnMusicClick"));
        effectBtn.onClick.Add(new EventDelegate(this,"OnEffectClick"));
        // musicSound and musicEffect are 1 when on. An unset key reads as 0, so music and effects
        // start off.
        bgAudio.enabled = PlayerPrefs.GetInt("musicSound") == 1;
        // A first start registers with the server and keeps the id it gives.
        if (!PlayerPrefs.HasKey("id")) {
            // Posting an empty JSON object creates the user; only _id is taken from the answer.
            WWWResult user = JsonMapper.ToObject<WWWResult>(Request(usersUrl, "{}"));
            PlayerPrefs.SetString("id", user._id);
        }
        UpdateShowGold();
        ShowServerRank();
    }

    /// <summary>
    /// Fills rank0 to rank4 with the server's users, most kills first. Rows beyond the number of
    /// users keep what they show.
    /// </summary>
    void ShowServerRank() {
        WWWResult[] users = JsonMapper.ToObject<WWWResult[]>(Request(usersUrl, null));
        // The server's order is kept, and the ranks shown start at 1.
        for (int i = 0; i < users.Length && i < 5; i++) {
            ServerRank rank = transform.Find("rank" + i).GetComponent<ServerRank>();
            rank.ReceiveInfo(users[i].portaiture, users[i].name, i + 1);
        }
    }

    public void UpdateShowGold() {
        goldLabel.text = GetServerGold().ToString();
    }

    void OnStartClick() {
        MusicManager(startBtn);
        // The name is kept locally in playerName as well as sent to the user's /name address.
        PlayerPrefs.SetString("playerName", nameInput.value);
        JsonData data = new JsonData();
        data["name"] = nameInput.value;
        Request(UserUrl() + "/name", data.ToJson());
        SceneManager.LoadSceneAsync("Game");
    }

    void OnShopClick() {
        MusicManager(shopBtn);
        shopFace.SetActive(true);
    }

    public void OnShareClick() {
        MusicManager(shareBtn);
    }

    void OnMusicClick() {
        MusicManager(musicBtn);
        // 1 - x flips between 0 and 1. The music follows the new value at once, while effects are
        // read again at each click.
        PlayerPrefs.SetInt("musicSound", 1 - PlayerPrefs.GetInt("musicSound"));
        bgAudio.enabled = PlayerPrefs.GetInt("musicSound") == 1;
    }

    void OnEffectClick() {
        MusicManager(effectBtn);
        PlayerPrefs.SetInt("musicEffect", 1 - PlayerPrefs.GetInt("musicEffect"));
    }

    /// <summary>
    /// Plays the button's click when effects are on.
    /// </summary>
    public static void MusicManager(UIButton btn) {
        if (PlayerPrefs.GetInt("musicEffect") == 1) {
            btn.GetComponent<AudioSource>().Play();
        }
    }

    public static int GetServerGold() {
        // Fetches the whole user and keeps only its gold.
        return JsonMapper.ToObject<WWWResult>(Request(UserUrl(), null)).gold;
    }

    /// <summary>
    /// Adds the signed amount, e.g. "-400", to the server's gold.
    /// </summary>
    public static void UpdateServerGold(string gold) {
        JsonData data = new JsonData();
        data["gold"] = gold;
        Request(UserUrl() + "/gold", data.ToJson());
    }

    /// <summary>
    /// Meant to be run with StartCoroutine: it hides the panel after the given number of seconds of
    /// scaled game time.
    /// </summary>
    public static IEnumerator HidePanel(GameObject panel, float time) {
        yield return new WaitForSeconds(time);
        panel.SetActive(false);
    }

    static string UserUrl() {
        return usersUrl + "/" + PlayerPrefs.GetString("id");
    }

    /// <summary>
    /// Posts the JSON when there is one, else gets; answers the server's text.
    /// </summary>
    static string Request(string url, string json) {
        WWW www = json == null ? new WWW(url) : new WWW(url, Encoding.UTF8.GetBytes(json));
        // Spins until the download ends, so the caller, and the frame it runs in, waits for the
        // answer.
        while (!www.isDone) {
        }
        return Encoding.UTF8.GetString(www.bytes, 0, www.bytes.Length);
    }
}
