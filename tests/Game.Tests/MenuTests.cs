using System.Linq;
using System.Text;
using LitJson;
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Base address of the user records; an id or a sub-path such as /kill or /name is appended to
    /// it.
    /// </summary>
    const string Users = "http://game-server.example/users";

    static void Start(int gold = 0)
    {
        World.Load("Menu");
        World.Frames(1);
        // With gold 0 the server value is left as the menu start set it.
        if (gold != 0)
        {
            // The server value is set first and then the menu's label is refreshed from it.
            MenuFace.UpdateServerGold(gold.ToString());
            World.Get<MenuFace>("menuFace").UpdateShowGold();
        }
    }

    /// <summary>
    /// POSTs the JSON as UTF-8 and maps the response text to a WWWResult.
    /// </summary>
    static WWWResult Post(string url, string json) { return JsonMapper.ToObject<WWWResult>(new WWW(url, Encoding.UTF8.GetBytes(json)).text); }

    /// <summary>
    /// Reads the record for the id the menu stored in PlayerPrefs.
    /// </summary>
    static WWWResult Me() { return JsonMapper.ToObject<WWWResult>(new WWW(Users + "/" + PlayerPrefs.GetString("id")).text); }

    static bool Active(string path) { return World.Find(path).activeSelf; }

    static string Sprite(string path) { return World.Get<UISprite>(path).spriteName; }

    [Fact]
    public void MenuStartRegistersAndShowsServerGoldAndRank()
    {
        Start();
        string id = PlayerPrefs.GetString("id");
        Assert.Equal(32, id.Length);
        Assert.Equal("0", World.Text("menuFace/goldLabel"));
        MenuFace.UpdateServerGold("250");
        WWWResult top = Post(Users, "{}");
        // A separate user is given 100000 kills and the name Top, so it ranks first when the menu
        // loads again.
        Post(Users + "/" + top._id + "/kill", "{\"kill\":\"100000\"}");
        Post(Users + "/" + top._id + "/name", "{\"name\":\"Top\"}");
        Engine.LoadScene("Menu");
        World.Frames(1);
        // Loading the menu again keeps the stored id instead of registering anew.
        Assert.Equal(id, PlayerPrefs.GetString("id"));
        Assert.Equal("250", World.Text("menuFace/goldLabel"));
        Assert.Equal("Top", World.Text("menuFace/rank0/nameLabel"));
        // The rank sprite is named from the record's portaiture field.
        Assert.Equal("portrait_" + top.portaiture, Sprite("menuFace/rank0/idSprite"));
        Assert.Equal("1", World.Text("menuFace/rank0/ranking"));
        Assert.Equal("2", World.Text("menuFace/rank1/ranking"));
        World.NoExceptions();
    }

    [Fact]
    public void EffectAndMusicButtonsFlipTheirSettings()
    {
        Start();
        AudioSource click = World.Get<AudioSource>("menuFace/shareBtn");
        // The menu music starts disabled.
        Assert.False(World.Get<AudioSource>("menuFace").enabled);
        // This click comes before effects are on, so it must not be counted.
        World.Click("menuFace/shareBtn");
        World.Click("menuFace/effectBtn");
        Assert.Equal(1, PlayerPrefs.GetInt("musicEffect"));
        World.Click("menuFace/shareBtn");
        Assert.Equal(1, click.playCount);
        World.Click("menuFace/effectBtn");
        World.Click("menuFace/shareBtn");
        Assert.Equal(0, PlayerPrefs.GetInt("musicEffect"));
        // With effects switched off again, the third click leaves the count at 1.
        Assert.Equal(1, click.playCount);

        World.Click("menuFace/musicBtn");
        Assert.Equal(1, PlayerPrefs.GetInt("musicSound"));
        Assert.True(World.Get<AudioSource>("menuFace").enabled);
        Engine.LoadScene("Game");
        World.Frames(1);
        // The music setting carries into the Game scene's camera.
        Assert.True(World.Get<AudioSource>("Camera").enabled);
        Engine.LoadScene("Menu");
        World.Frames(1);
        World.Click("menuFace/musicBtn");
        Assert.False(World.Get<AudioSource>("menuFace").enabled);
        Engine.LoadScene("Game");
        World.Frames(1);
        Assert.False(World.Get<AudioSource>("Camera").enabled);
        World.NoExceptions();
    }

    [Fact]
    public void TypedNameIsThePlayersNameInTheGameAndOnTheServer()
    {
        Start();
        World.Get<UIInput>("menuFace/nameInput").value = "李雷";
        World.Click("menuFace/startBtn");
        // After three frames the Game scene is running with the typed name.
        World.Frames(3);
        Assert.Equal("Game", Engine.sceneName);
        Assert.Equal("李雷", World.Player.nameLabel.text);
        Assert.Contains(World.Get<Billboard>("Camera/Billboard").personalInfo, p => p.Name == "李雷");
        // The name is also expected on the player's server record.
        Assert.Equal("李雷", Me().name);
        World.NoExceptions();
    }

    [Fact]
    public void SkinShopBuysListsAndUsesRoles()
    {
        Start(500);
        World.Click("menuFace/shopBtn");
        World.Frames(30);
        // After 30 frames the shop has slid fully into place at the origin.
        Assert.Equal(Vector3.zero, World.Find("shopFace").transform.localPosition);
        Assert.Equal("500", World.Text("shopFace/goldSprite/goldLabel"));
        World.Click("shopFace/allRole/role4/buyBtn");
        // Gold falls from 500 to 100, so role 4 costs 400, and both labels follow the server
        // value.
        Assert.Equal(100, Me().gold);
        Assert.Equal("100", World.Text("shopFace/goldSprite/goldLabel"));
        Assert.Equal("100", World.Text("menuFace/goldLabel"));
        Assert.True(World.Get<UISprite>("shopFace/allRole/role4/buyBtn/haveSprite").enabled);
        Assert.False(World.Get<UILabel>("shopFace/allRole/role4/buyBtn/priceLabel").enabled);
        World.Click("shopFace/allRole/role0/buyBtn");
        World.Click("shopFace/allRole/role1/buyBtn");
        World.Click("shopFace/allRole/role4/buyBtn");
        Assert.Equal(0, Me().gold);
        // The three later clicks leave no gold, and role_1 is still unset.
        Assert.Equal(0, PlayerPrefs.GetInt("role_1"));

        World.Click("shopFace/haveBtn");
        Assert.Equal("role_0_head", Sprite("shopFace/haveRole/gotRole0/headSprite"));
        // The owned list holds roles 0 and 4 in that order, with no third entry.
        Assert.Equal("role_4_trail", Sprite("shopFace/haveRole/gotRole1/trailSprite"));
        Assert.False(Active("shopFace/haveRole/gotRole2"));
        World.Click("shopFace/haveRole/gotRole1/useBtn");
        Engine.LoadScene("Game");
        World.Frames(1);
        // Choosing the second owned role makes the player's sprite role 4's head in the game.
        Assert.Equal("role_4_head", World.Get<UISprite>("player").spriteName);
        World.NoExceptions();
    }

    [Fact]
    public void SkillShopBuysDescribesListsAndUsesSkills()
    {
        Start(200);
        World.Click("menuFace/shopBtn");
        World.Frames(30);
        World.Click("shopFace/skillBtn");
        World.Frames(1);
        World.Click("shopFace/allSkill/skillGrid3/buyBtn");
        // Skill 3 costs all 200 gold.
        Assert.Equal(0, Me().gold);
        Assert.Equal("0", World.Text("menuFace/goldLabel"));
        Assert.True(World.Get<UISprite>("shopFace/allSkill/skillGrid3/buyBtn/haveSprite").enabled);

        // Holding the skill sprite shows its description panel within 60 units of it, and
        // releasing hides it.
        World.Press("shopFace/allSkill/skillGrid3/skillSprite", true);
        Assert.True(Active("shopFace/desPanel"));
        Assert.Equal("des_ice", Sprite("shopFace/desPanel/desSprite"));
        Assert.True(Vector3.Distance(World.At(World.Find("shopFace/desPanel/desSprite").transform), World.At(World.Find("shopFace/allSkill/skillGrid3/skillSprite").transform)) < 60);
        World.Press("shopFace/allSkill/skillGrid3/skillSprite", false);
        Assert.False(Active("shopFace/desPanel"));

        World.Click("shopFace/haveBtn");
        Assert.Equal("shop_ice", Sprite("shopFace/haveSkill/gotSkill0/skillSprite"));
        Assert.Equal("word_ice", Sprite("shopFace/haveSkill/gotSkill0/skillNameSprite"));
        Assert.False(Active("shopFace/haveSkill/gotSkill1"));
        World.Click("shopFace/haveSkill/gotSkill0/useBtn");
        Engine.LoadScene("Game");
        World.Frames(1);
        Assert.True(Active("Camera/skillBtn"));
        // The chosen skill shows its button and icon in the game.
        Assert.Equal("icon_ice", Sprite("Camera/skillBtn/skillSprite"));
        World.NoExceptions();
    }

    [Fact]
    public void ShopTabsSwapListsAndBackSlidesTheShopOut()
    {
        Start();
        PlayerPrefs.SetInt("musicEffect", 1);
        World.Click("menuFace/shopBtn");
        World.Frames(30);
        World.Click("shopFace/haveBtn");
        // The have and all tabs swap which list is active; the skill and skin tabs switch to the
        // matching list of the other kind.
        Assert.True(Active("shopFace/haveRole") && !Active("shopFace/allRole"));
        Assert.Equal("皮肤按钮选中状态", Sprite("shopFace/haveBtn/haveSprite"));
        World.Click("shopFace/allBtn");
        Assert.True(Active("shopFace/allRole") && !Active("shopFace/haveRole"));
        Assert.Equal("皮肤按钮选中状态", Sprite("shopFace/allBtn/allSprite"));
        World.Click("shopFace/skillBtn");
        Assert.True(Active("shopFace/allSkill") && !Active("shopFace/allRole"));
        World.Click("shopFace/haveBtn");
        Assert.True(Active("shopFace/haveSkill") && !Active("shopFace/allSkill"));
        World.Click("shopFace/skinBtn");
        Assert.True(Active("shopFace/allRole") && !Active("shopFace/haveSkill"));
        World.Click("shopFace/shareBtn");
        // The shop's share button plays the menu share button's sound.
        Assert.Equal(1, World.Get<AudioSource>("menuFace/shareBtn").playCount);

        World.Click("shopFace/backBtn");
        World.Frames(10);
        // The shop slides out over more than 10 frames and is hidden by 20.
        Assert.True(Active("shopFace"));
        World.Frames(10);
        Assert.False(Active("shopFace"));
        World.Click("menuFace/shopBtn");
        World.Frames(30);
        // Opening the shop again slides it back to the origin.
        Assert.Equal(Vector3.zero, World.Find("shopFace").transform.localPosition);
        World.NoExceptions();
    }

    [Fact]
    public void AnalyticsSessionLevelsAndPauses()
    {
        Start();
        Assert.Equal("app key", Umeng.Analytics.appKey);
        Assert.Equal("App Store", Umeng.Analytics.channelId);
        Assert.True(Umeng.Analytics.logEnabled);
        // Touches at screen points (400, 570) and then (400, 370), each held one frame, record the
        // start and then the finish level event.
        Engine.Touch(400, 570);
        World.Frames(1);
        Engine.Untouch();
        Assert.Equal("start level your level name", Umeng.GA.levelEvents.Last());
        Engine.Touch(400, 370);
        World.Frames(1);
        Engine.Untouch();
        Assert.Equal("finish level your level name", Umeng.GA.levelEvents.Last());
        // Application pause is passed to the analytics pause state and back.
        Engine.ApplicationPause(true);
        Assert.True(Umeng.Analytics.paused);
        Engine.ApplicationPause(false);
        Assert.False(Umeng.Analytics.paused);
        Engine.LoadScene("Game");
        Engine.LoadScene("Menu");
        // After loading Game and Menu in a row, the UmengManager object is still found.
        Assert.NotNull(World.Find("UmengManager"));
        World.NoExceptions();
    }
}
