// Builds what the Unity editor held for the scripts: the Menu and Game scenes and the prefabs under
// Resources/Prefab. No art: a sprite is its name. Objects named ...Label (and ranking) are labels,
// ...Sprite, thumb and mark are sprites, ...Btn are buttons with a click sound.
using System;
using System.Collections.Generic;
using System.Linq;
using CnControls;
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        // Only the builders are handed to Engine here; nothing is built until Engine calls them by
        // these names.
        Engine.RegisterScene("Menu", BuildMenu);
        Engine.RegisterScene("Game", BuildGame);
        // Prefabs are built without a parent, at the origin. UISprite is passed by type because
        // these names don't end with Sprite, and Add then names the sprite after the object.
        Engine.RegisterPrefab("Prefab/food", () => Add(null, "food", 0, 0, "food", typeof(UISprite), typeof(CircleCollider2D), typeof(Food)).Radius(12));
        Engine.RegisterPrefab("Prefab/prop", () => Add(null, "prop", 0, 0, "prop", typeof(UISprite), typeof(PolygonCollider2D), typeof(Prop)).Radius(25));
        Engine.RegisterPrefab("Prefab/invincibleProp", () => Add(null, "invincibleProp", 0, 0, "invincibleProp", typeof(UISprite), typeof(BoxCollider2D), typeof(InvincibleProp)).Box(50, 50));
        Engine.RegisterPrefab("Prefab/propObstacle", () => Add(null, "propObstacle", 0, 0, "propObstacle", typeof(UISprite), typeof(CircleCollider2D)).Radius(25));
        // Skill prefabs have no tag and come out inactive. Radius and Box size whichever collider
        // each one carries.
        Engine.RegisterPrefab("Prefab/Skill/ice", () => Inactive(Add(null, "ice", 0, 0, null, typeof(UISprite), typeof(Ice), typeof(BoxCollider2D)).Box(160, 24)));
        Engine.RegisterPrefab("Prefab/Skill/missle", () =>
        {
            GameObject missle = Add(null, "missle", 0, 0, null, typeof(UISprite), typeof(Missle), typeof(TweenScale), typeof(CircleCollider2D), typeof(Rigidbody2D)).Radius(15);
            // Once played, the missile grows from nothing to full size in 0.3 seconds.
            Tween<TweenScale>(missle, 0.3f, t => { t.from = Vector3.zero; t.to = Vector3.one; });
            return Inactive(missle);
        });
        Engine.RegisterPrefab("Prefab/Skill/sword", () =>
        {
            GameObject sword = Add(null, "sword", 0, 0, null, typeof(UISprite), typeof(Sword), typeof(TweenRotation), typeof(CircleCollider2D)).Radius(40);
            // The sword turns from 60 to -60 degrees about z in 0.15 seconds, a swing of 120
            // degrees.
            Tween<TweenRotation>(sword, 0.15f, t => { t.from = new Vector3(0, 0, 60); t.to = new Vector3(0, 0, -60); });
            return Inactive(sword);
        });
    }

    static void BuildMenu()
    {
        Transform root = Add(null, "Menu", 0, 0, null, typeof(UIRoot)).transform;
        // UICamera's Awake stores this Camera in UICamera.currentCamera, which the joystick uses
        // to place its thumb.
        Add(root, "Camera", 0, 0, null, typeof(Camera), typeof(UICamera));

        Transform menu = Add(root, "menuFace", 0, 0, null, typeof(MenuFace), typeof(AudioSource)).transform;
        // Names ending in Btn get a UIButton and an AudioSource from Add, and
        // MenuFace.MusicManager needs that AudioSource to play the click.
        Add(menu, "goldLabel", 500, 320);
        Add(menu, "nameInput", 0, -100, null, typeof(UIInput));
        Add(menu, "startBtn", 0, -200);
        Add(menu, "shopBtn", 500, -200);
        Add(menu, "shareBtn", 500, -300);
        Add(menu, "musicBtn", -500, -300);
        Add(menu, "effectBtn", -400, -300);
        // MenuFace.ShowServerRank looks up rank0 to rank4 by name, so these five names must stay.
        // The rows step down 60, from y 200 to -40.
        for (int i = 0; i < 5; i++)
        {
            Transform rank = Add(menu, "rank" + i, -450, 200 - i * 60, null, typeof(ServerRank)).transform;
            Add(rank, "idSprite", -60, 0);
            Add(rank, "nameLabel", 40, 0);
            Add(rank, "ranking", -120, 0);
        }

        // shopFace is a sibling of menuFace because MenuFace finds it through its parent. It
        // starts one screen height up, and its tween slides it down to 0 in 0.3 seconds.
        Transform shop = Add(root, "shopFace", 0, Screen.height, null, typeof(ShopFace), typeof(TweenPosition)).transform;
        Tween<TweenPosition>(shop.gameObject, 0.3f, t => { t.from = new Vector3(0, Screen.height); t.to = Vector3.zero; });
        Add(Add(shop, "goldSprite", 450, 320).transform, "goldLabel", 40, 0);
        Add(shop, "backBtn", -580, 320);
        Add(Add(shop, "haveBtn", -450, 180).transform, "haveSprite", 0, 0);
        Add(Add(shop, "allBtn", -450, 260).transform, "allSprite", 0, 0);
        Add(shop, "shareBtn", 580, -320);
        // A child named just Sprite still ends with Sprite, so it gets a UISprite whose sprite
        // name is "Sprite".
        Add(Add(shop, "skinBtn", -300, 320).transform, "Sprite", 0, 0);
        Add(Add(shop, "skillBtn", -150, 320).transform, "Sprite", 0, 0);
        // ShopFace places the description 210 pixels above the icon, so the panel sits lower.
        Add(Inactive(Add(shop, "desPanel", 0, -180)).transform, "desSprite", 0, 0);
        Transform allRole = Add(shop, "allRole", 0, 0).transform;
        Transform haveRole = Add(shop, "haveRole", 0, 0).transform;
        Transform allSkill = Add(shop, "allSkill", 0, 0).transform;
        Transform haveSkill = Add(shop, "haveSkill", 0, 0).transform;
        // Eight slots in four columns and two rows: i % 4 picks the column and i / 4, in integer
        // division, the row. For i = 5, x = -150 + 1 * 200 = 50 and y = 150 - 1 * 300 = -150.
        for (int i = 0; i < 8; i++)
        {
            float x = -150 + i % 4 * 200, y = 150 - i / 4 * 300;
            Transform role = Add(allRole, "role" + i, x, y, null, typeof(ShopRole)).transform;
            Add(role, "headSprite", 0, 60);
            Add(role, "midSprite", 0, 20);
            Add(role, "trailSprite", 0, -20);
            BuyButton(role);
            // GotRole takes its row from its place among the siblings whose names contain gotRole,
            // and it finds ShopFace on its grandparent. So these rows must stay directly under
            // haveRole, which sits under shopFace. The same holds for gotSkill.
            Transform gotRole = Add(haveRole, "gotRole" + i, x, y, null, typeof(GotRole)).transform;
            Add(gotRole, "headSprite", 0, 60);
            Add(gotRole, "midSprite", 0, 20);
            Add(gotRole, "trailSprite", 0, -20);
            Add(gotRole, "useBtn", 0, -90);
            Transform grid = Add(allSkill, "skillGrid" + i, x, y, null, typeof(SkillGrid)).transform;
            // Besides the UISprite that its name gives, the skill icon gets a UIEventListener for
            // press events.
            Add(grid, "skillSprite", 0, 40, null, typeof(UIEventListener));
            Add(grid, "skillNameSprite", 0, -20);
            BuyButton(grid);
            Transform gotSkill = Add(haveSkill, "gotSkill" + i, x, y, null, typeof(GotSkill)).transform;
            Add(gotSkill, "skillSprite", 0, 40);
            Add(gotSkill, "skillNameSprite", 0, -20);
            Add(gotSkill, "useBtn", 0, -90);
        }
        // The shop is switched off only after all its children are built; MenuFace.OnShopClick
        // switches it on.
        Inactive(shop.gameObject);

        // The analytics object is kept across loads, so a Menu loaded again keeps the first one.
        if (UnityEngine.Object.FindObjectOfType<UmengManager>() == null)
            Add(null, "UmengManager", 0, 0, null, typeof(UmengManager), typeof(Example));
    }

    static void BuyButton(Transform parent)
    {
        Transform buy = Add(parent, "buyBtn", 0, -90).transform;
        Add(buy, "priceLabel", 10, 0);
        Add(buy, "goldSprite", -30, 0);
        // The owned mark starts disabled, so show leaves it out until it is enabled.
        Add(buy, "haveSprite", 0, 0).GetComponent<UISprite>().enabled = false;
    }

    static void BuildGame()
    {
        Transform root = Add(null, "Game", 0, 0, null, typeof(UIRoot), typeof(AudioSource)).transform;
        // The HUD scripts sit on the camera, and every HUD widget below is its child.
        Transform hud = Add(root, "Camera", 0, 0, null, typeof(Camera), typeof(UICamera), typeof(ViewFace), typeof(ReadData), typeof(CameraFollow), typeof(AudioSource)).transform;
        // Only to is set, so the label grows from the default scale of one to 1.5 and fades from 1
        // to 0.3, both in 0.2 seconds.
        GameObject speed = Add(hud, "curSpeedLabel", 0, 300, null, typeof(TweenScale), typeof(TweenAlpha));
        Tween<TweenScale>(speed, 0.2f, t => t.to = new Vector3(1.5f, 1.5f, 1));
        Tween<TweenAlpha>(speed, 0.2f, t => t.to = 0.3f);
        Inactive(Add(hud, "mark", 0, 0));
        Transform pause = Add(hud, "pauseFace", 0, 0, null, typeof(PauseFace)).transform;
        Add(pause, "continueBtn", 0, 50);
        Add(pause, "backBtn", 0, -50);
        Inactive(pause.gameObject);
        Transform account = Add(hud, "accountFace", 0, 0, null, typeof(AccountFace), typeof(TweenScale)).transform;
        // The account panel scales up from zero to the default of one in 0.3 seconds, with z kept
        // at 1.
        Tween<TweenScale>(account.gameObject, 0.3f, t => t.from = new Vector3(0, 0, 1));
        Add(account, "killCountLabel", 0, 150);
        Add(account, "rewardLabel", 0, 90);
        Add(account, "speedLabel", 0, 30);
        Add(account, "scoreLabel", 0, -30);
        Add(account, "shareBtn", -200, -150);
        Add(account, "backBtn", 0, -150);
        Add(account, "restartBtn", 200, -150);
        Inactive(account.gameObject);
        // A second killCountLabel sits under the camera rather than accountFace, so the two have
        // different paths. Over one second it fades from 1 to 0, rises from y 100 to 200 and grows
        // to 1.5.
        GameObject kill = Add(hud, "killCountLabel", 0, 100, null, typeof(TweenAlpha), typeof(TweenPosition), typeof(TweenScale));
        Tween<TweenAlpha>(kill, 1, t => t.to = 0);
        Tween<TweenPosition>(kill, 1, t => { t.from = new Vector3(0, 100); t.to = new Vector3(0, 200); });
        Tween<TweenScale>(kill, 1, t => t.to = new Vector3(1.5f, 1.5f, 1));
        kill.GetComponent<UILabel>().enabled = false;
        Add(kill.transform, "skillSprite", -60, 0).GetComponent<UISprite>().enabled = false;
        // The joystick finds its child by the name thumb.
        Add(Add(hud, "joystick", -500, -250, null, typeof(Joystick)).transform, "thumb", 0, 0);
        Add(hud, "pauseBtn", -600, 320);
        // Passing UIEventListener stops Add from adding a UIButton and AudioSource, so propBtn and
        // invincibleBtn take presses, sent as OnPress, rather than clicks.
        Add(Add(hud, "propBtn", 500, -250, null, typeof(UIEventListener)).transform, "propLabel", 40, -40);
        Add(Add(hud, "invincibleBtn", 350, -250, null, typeof(UIEventListener)).transform, "invincibleLabel", 40, -40);
        Add(Inactive(Add(hud, "skillBtn", 550, -100, null, typeof(UIEventListener))).transform, "skillSprite", 0, 0);
        Inactive(Add(hud, "buffSprite", 550, -100));
        Transform billboard = Add(hud, "Billboard", 420, 300, null, typeof(Billboard)).transform;
        for (int i = 0; i < 5; i++)
        {
            // The rows step down 30 units, and each rankLabel holds a fixed place from 1 to 5.
            Transform rank = Add(billboard, "rank" + i, 0, -30 * i, null, typeof(Rank)).transform;
            Add(rank, "rankLabel", -180, 0).GetComponent<UILabel>().text = (i + 1).ToString();
            Add(rank, "nameLabel", -110, 0);
            Add(rank, "speedLabel", 0, 0);
            Add(rank, "killCountLabel", 60, 0);
            Add(rank, "scoreLabel", 120, 0);
        }

        Role(root, "player", "Player", 0, 0, typeof(PlayerController));
        for (int i = 0; i < 9; i++)
        {
            double angle = i * Math.PI * 2 / 9;
            // Nine NPCs stand evenly on a circle of radius 900, 40 degrees apart. For i = 1, x =
            // round(900 cos 40°) = 689 and y = round(900 sin 40°) = 579. Radius 150 sizes the
            // CircleCollider2D on the NPC root itself.
            Role(root, "npc" + i, "npc", (float)Math.Round(900 * Math.Cos(angle)), (float)Math.Round(900 * Math.Sin(angle)), typeof(NpcAI), typeof(CircleCollider2D)).Radius(150);
        }

        Add(root, "foodManager", 0, 0, null, typeof(FoodManager));
        Add(root, "propManager", 0, 0, null, typeof(PropManager));
        Transform obstacles = Add(root, "obstacleManager", 0, 0, null, typeof(ObstacleManager)).transform;
        foreach (Vector2 at in new[] { new Vector2(450, 450), new Vector2(-450, 450), new Vector2(-450, -450), new Vector2(450, -450) })
            Add(obstacles, "obstacle", at.x, at.y, "obstacle", typeof(UISprite), typeof(Obstacle), typeof(CircleCollider2D)).Radius(25);
        // Thick enough that a flash (110) from an inner face (+-1400) ends inside the wall.
        Add(root, "wallRight", 1550, 0, "wall", typeof(BoxCollider2D)).Box(300, 3400);
        // Each wall is 3400 long and so reaches 1700 from the centre, as far as the outer faces of
        // the crossing walls. Each corner square is therefore covered by two walls.
        Add(root, "wallLeft", -1550, 0, "wall", typeof(BoxCollider2D)).Box(300, 3400);
        Add(root, "wallTop", 0, 1550, "wall", typeof(BoxCollider2D)).Box(3400, 300);
        Add(root, "wallBottom", 0, -1550, "wall", typeof(BoxCollider2D)).Box(3400, 300);
    }

    /// <summary>
    /// The player and the NPCs share one body: the shared components come before the caller's own,
    /// and the same named children hang under each.
    /// </summary>
    static GameObject Role(Transform root, string name, string tag, float x, float y, params Type[] own)
    {
        Type[] shared = { typeof(UISprite), typeof(Rigidbody2D), typeof(RoleFunction), typeof(Skill), typeof(TweenAlpha) };
        GameObject role = Add(root, name, x, y, tag, shared.Concat(own).ToArray());
        Tween<TweenAlpha>(role, 0.3f, t => t.to = 0.3f);
        Add(role.transform, "head", 0, 10, "head", typeof(Head), typeof(PolygonCollider2D), typeof(AudioSource)).Radius(20);
        Add(role.transform, "mid", 0, -25, null, typeof(UISprite), typeof(CircleCollider2D)).Radius(18);
        Add(role.transform, "trail", 0, -60, "trail", typeof(Trail), typeof(UISprite), typeof(CircleCollider2D)).Radius(16);
        // The node sits at the same place as trail.
        Add(role.transform, "node", 0, -60);
        Add(role.transform, "immuneSprite", 0, 0);
        // The invincibility ring's sprite and its collider of radius 70 both start disabled, so
        // the ring neither shows nor collides until turned on.
        GameObject invincible = Add(role.transform, "invincibleSprite", 0, 0, "invincible", typeof(CircleCollider2D)).Radius(70);
        invincible.GetComponent<UISprite>().enabled = false;
        invincible.GetComponent<CircleCollider2D>().enabled = false;
        Add(role.transform, "nameLabel", 0, 50);
        return role;
    }

    /// <summary>
    /// Components named by the rules come first, then the ones passed in.
    /// </summary>
    static GameObject Add(Transform parent, string name, float x, float y, string tag = null, params Type[] components)
    {
        List<Type> types = new List<Type>();
        if (name.EndsWith("Label") || name == "ranking") types.Add(typeof(UILabel));
        if (name.EndsWith("Sprite") || name == "thumb" || name == "mark") types.Add(typeof(UISprite));
        // A Btn that takes presses through UIEventListener gets no UIButton and no AudioSource.
        if (name.EndsWith("Btn") && !components.Contains(typeof(UIEventListener))) types.AddRange(new[] { typeof(UIButton), typeof(AudioSource) });
        GameObject go = new GameObject(name, types.Concat(components).ToArray());
        if (tag != null) go.tag = tag;
        // Every sprite starts with its object's name, which is what show prints in brackets, e.g.
        // [goldSprite].
        if (go.GetComponent<UISprite>() != null) go.GetComponent<UISprite>().spriteName = name;
        // The parent is set before the local position, so x and y count in the parent's units. A
        // null parent leaves the object at the top of the scene.
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        go.transform.localScale = Vector3.one;
        return go;
    }

    static GameObject Radius(this GameObject go, float radius)
    {
        // Sets whichever of the two colliders is present; an object with neither comes back
        // unchanged.
        if (go.GetComponent<CircleCollider2D>() != null) go.GetComponent<CircleCollider2D>().radius = radius;
        if (go.GetComponent<PolygonCollider2D>() != null) go.GetComponent<PolygonCollider2D>().radius = radius;
        return go;
    }

    static GameObject Box(this GameObject go, float width, float height)
    {
        // The object needs a BoxCollider2D.
        go.GetComponent<BoxCollider2D>().size = new Vector2(width, height);
        return go;
    }

    // Tweens wait for the scripts to play them.
    static void Tween<T>(GameObject go, float duration, Action<T> set) where T : UITweener
    {
        // The object must already carry T. The setter fills from and to, and any value it leaves
        // keeps the tween's default.
        T tween = go.GetComponent<T>();
        tween.duration = duration;
        tween.enabled = false;
        set(tween);
    }

    static GameObject Inactive(GameObject go)
    {
        // Returns the same object so that calls can nest. Children added afterwards, like
        // desSprite under desPanel, are inactive along with it.
        go.SetActive(false);
        return go;
    }
}
