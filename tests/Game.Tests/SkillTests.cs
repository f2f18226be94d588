/*
 * Tests each active skill (air, ice, missle, sword) and the passives (flash, autoGain, rewardGain)
 * by loading the game scene with one skill chosen and driving it frame by frame. Start clears food
 * and rivals so only the skill changes the player, and Rival brings single rivals back for kill
 * checks. Held keeps the player at the centre while frames pass, so long cooldown waits never
 * reach the walls. Fill reads the skill button's fill, which the asserts show at 0 right after use
 * and 1 when the skill is ready.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SkillTests
{
    // Without food and rivals, so that only the skill changes the player.
    static RoleFunction Start(string skill)
    {
        // Load stores the skill in PlayerPrefs before the scene loads, so the player starts with
        // it.
        World.Load("Game", skill);
        World.Find("foodManager").SetActive(false);
        // One frame runs before the nine rivals are looked up and switched off.
        World.Frames(1);
        for (int i = 0; i < 9; i++)
        {
            // The trail is switched off as well as the role, and Rival later turns both back on.
            World.Npc(i).trail.gameObject.SetActive(false);
            World.Npc(i).gameObject.SetActive(false);
        }
        World.Frames(69);
        return World.Player;
    }

    static RoleFunction Rival(int i)
    {
        RoleFunction rival = World.Npc(i);
        // Clears the rival's skill setting before it is activated.
        rival.useSkill = "";
        rival.gameObject.SetActive(true);
        rival.trail.gameObject.SetActive(true);
        return rival;
    }

    // Runs frames with the player held at the arena's centre.
    static void Held(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            World.Frames(1);
            // Place resets only the role's transform, so the trail is moved to the role's "node"
            // child each frame to stay with it.
            World.Place(World.Player, Vector3.zero);
            World.Player.trail.position = World.Player.transform.Find("node").position;
        }
    }

    static float Fill() { return World.Get<UISprite>("Camera/skillBtn/skillSprite").fillAmount; }

    [Theory]
    [InlineData("air", 6)]
    [InlineData("ice", 10)]
    [InlineData("missle", 8)]
    [InlineData("sword", 8)]
    public void SkillButtonShowsTheIconAndRefillsOverTheCooldown(string skill, int cooldown)
    {
        Start(skill);
        Assert.True(World.Find("Camera/skillBtn").activeSelf);
        Assert.Equal("icon_" + skill, World.Get<UISprite>("Camera/skillBtn/skillSprite").spriteName);
        World.Press("Camera/skillBtn", true);
        // Fill drops to 0 at the moment of use.
        Assert.Equal(0, Fill());
        // Half of the refill time passes, so the whole refill takes cooldown * 60 frames; for
        // "ice" with 10 that is 600 frames.
        Held(cooldown * 30);
        Assert.Equal(0.5f, Fill(), 1);
        // Pressing while the skill refills is ignored: the fill is not reset.
        World.Press("Camera/skillBtn", true);
        Assert.Equal(0.5f, Fill(), 1);
        // The extra 2 frames cover rounding, so the fill is sure to have reached 1.
        Held(cooldown * 30 + 2);
        Assert.Equal(1, Fill());
        World.NoExceptions();
    }

    [Fact]
    public void AirAddsFourUntilFiveHundredUnits()
    {
        RoleFunction player = Start("air");
        Vector3 start = World.At(player);
        World.Press("Camera/skillBtn", true);
        World.Frames(1);
        // Base speed is 0.5, so one frame after the press air has added 4.
        Assert.Equal(4.5f, player.curSpeed, 4);
        // Frames run until the skill reports air ended, capped at 60, so a stuck flag cannot hang
        // the test.
        for (int i = 0; i < 60 && !player.GetComponent<Skill>().isAirEnd; i++) World.Frames(1);
        Assert.Equal(0.5f, player.curSpeed, 4);
        // The straight run covers 500 to 530 units before the speed returns to 0.5.
        Assert.InRange(Vector3.Distance(start, World.At(player)), 500, 530);

        // Steered hard left all the while, the role circles within 500 units until the air time runs out.
        player = Start("air");
        World.Press("Camera/skillBtn", true);
        for (int i = 0; i < 360; i++)
        {
            // On the last of 360 frames the boost is still on, because circling never carries the
            // role 500 units from its start.
            if (i == 359) Assert.Equal(4.5f, player.curSpeed, 4);
            Vector3 heading = player.transform.up;
            // The touch point sits 60 from a fixed spot, at right angles to the current heading,
            // so the role keeps turning the same way.
            Engine.Touch(140 - 60 * heading.y, 110 + 60 * heading.x);
            World.Frames(1);
        }
        Engine.Untouch();
        Assert.Equal(0.5f, player.curSpeed, 4);
    }

    [Fact]
    public void IceStopsTheRoleBehindAWallThatKills()
    {
        RoleFunction player = Start("ice");
        World.Press("Camera/skillBtn", true);
        Vector3 at = World.At(player);
        GameObject ice = World.Find("ice");
        Assert.True(ice.activeSelf);
        RoleFunction rival = Rival(3);
        // Puts the rival's head on the ice wall.
        World.PlaceHead(rival, World.At(ice.transform));
        World.Frames(60);
        Assert.True(rival.isDeath);
        Assert.Equal(1, player.killCount);
        // The player has not moved while the ice is out, and is credited with the kill.
        Assert.Equal(at, World.At(player));
        // After 121 frames in all the ice is gone and the player moves again.
        World.Frames(61);
        Assert.False(ice.activeSelf);
        Assert.True(player.curSpeed > 0.5f);
    }

    [Fact]
    public void MissleFliesAheadWhileTheRoleTurnsBackAndKillsWhatItHits()
    {
        RoleFunction player = Start("missle");
        World.Press("Camera/skillBtn", true);
        // The missle is the one root child whose `parent` field holds the player's transform.
        Missle missle = World.Children<Missle>("").Single(m => m.parent == player.transform);
        Assert.True(missle.gameObject.activeSelf && player.isReverseMove);
        // Pressing turns the role back for 100 units while the missle flies on.
        Assert.Equal(100, player.reverseDis);
        World.Frames(10);
        // After 10 frames the rival's head goes 60 units ahead of the missle, on its path.
        Vector3 ahead = World.At(missle) + missle.transform.up * 60;
        RoleFunction rival = Rival(5);
        World.PlaceHead(rival, ahead);
        World.Frames(3);
        Assert.True(rival.isDeath);
        // The rival dies but its head object stays active, the missle is spent and the player gets
        // the kill.
        Assert.True(World.Head(rival).gameObject.activeSelf);
        Assert.False(missle.gameObject.activeSelf);
        Assert.Equal(1, player.killCount);
        World.Frames(60);
        // 60 frames later the rival is active again, head included.
        Assert.True(rival.gameObject.activeInHierarchy && World.Head(rival).gameObject.activeInHierarchy);

        // A kill after the turn-back is paid at the end of the next one, beside a kill made during it.
        Held(410);
        World.Press("Camera/skillBtn", true);
        World.Frames(40);
        RoleFunction later = Rival(4);
        World.PlaceHead(later, World.At(missle) + missle.transform.up * 60);
        World.Frames(3);
        // A kill made after the turn-back is held in noteSpeed rather than added to curSpeed at
        // once.
        float noted = player.GetComponent<Skill>().noteSpeed;
        Assert.True(later.isDeath && noted > 0);
        // 40 + 3 + 437 = 480 frames, exactly the cooldown, so the next press works.
        Held(437);
        float speed = player.curSpeed;
        World.Press("Camera/skillBtn", true);
        World.Frames(10);
        World.PlaceHead(rival, World.At(missle) + missle.transform.up * 60);
        World.Frames(3);
        Assert.True(rival.isDeath && player.killCount == 3);
        World.Frames(40);
        // After the next turn-back the speed is the speed before it plus the noted amount, though
        // a third kill happened during it.
        Assert.Equal(speed + noted, player.curSpeed, 4);
    }

    [Fact]
    public void MissleSparesItsOwnersTrail()
    {
        RoleFunction player = Start("missle");
        World.Frames(30);
        World.Press("Camera/skillBtn", true);
        Missle missle = World.Children<Missle>("").Single(m => m.parent == player.transform);
        // A reward during the turn-back leaves the role going forward once it ends.
        World.Frames(10);
        player.RewardSpeed(0.05f);
        // 10 + 50 frames after the press the speed is back at 0.5, and the trail collider is on
        // again.
        World.Frames(50);
        Assert.Equal(0.5f, player.curSpeed, 4);
        Assert.True(player.trailCol.enabled);
        // The role is stopped so its trail stays where it is placed, 18 units ahead of the missle.
        player.curSpeed = 0;
        World.Place(player.trail, World.At(missle) + missle.transform.up * 18);
        World.Frames(1);
        // One frame later neither the owner nor the missle has been destroyed by the contact.
        Assert.False(player.isDeath);
        Assert.True(missle.gameObject.activeSelf);
    }

    [Fact]
    public void SwordDashesThreeTimesKillsAndShortensTheCooldown()
    {
        RoleFunction player = Start("sword");
        Vector3 start = World.At(player), up = player.transform.up;
        World.Press("Camera/skillBtn", true);
        World.Frames(40);
        float along = Vector3.Dot(World.At(player) - start, up);
        // Along the heading the role went 150 units plus 3 units per frame over 40 frames: 150 +
        // 120 = 270, checked to whole units.
        Assert.Equal(150 + 40 * 3, along, 0);
        World.Press("Camera/skillBtn", true);
        // The second press is ignored while the fill is still under 0.2.
        Assert.True(Fill() < 0.2f);
        // UseSword is called directly so that the sword is out for the rival to run into.
        player.GetComponent<Skill>().UseSword();
        RoleFunction rival = Rival(6);
        World.PlaceHead(rival, World.At(World.Find("player/sword").transform));
        World.Frames(1);
        Assert.True(rival.isDeath);
        // One sword kill lifts the fill from under 0.2 to over 0.75 and sets swordTimer to 0.
        Assert.True(Fill() > 0.75f);
        Assert.Equal(0, player.GetComponent<Skill>().swordTimer);
    }

    [Fact]
    public void PassivesFlashAutoGainAndRewardGain()
    {
        RoleFunction player = Start("flash");
        Assert.Equal("icon_flash", World.Get<UISprite>("Camera/buffSprite").spriteName);
        Vector3 up = player.transform.up;
        // The head comes at an obstacle and meets it a few units inside the sum of the two radii.
        Transform obstacle = World.Find("obstacleManager/obstacle").transform;
        // reach is the distance at which the obstacle's circle and the head's polygon first touch.
        float reach = obstacle.GetComponent<CircleCollider2D>().radius + World.Head(player).GetComponent<PolygonCollider2D>().radius;
        // The head starts 3 units inside reach, so they meet in the first frame.
        World.PlaceHead(player, World.At(obstacle) - up * (reach - 3));
        Vector3 at = World.At(player);
        World.Frames(1);
        Assert.False(player.isDeath);
        Assert.Equal(0.6f, player.curSpeed, 4);
        // Instead of dying, the role jumps 110 to 115 units ahead, and its speed becomes 0.6.
        Assert.InRange(Vector3.Dot(World.At(player) - at, up), 110, 115);
        World.Frames(2);
        Assert.False(player.isDeath);
        Assert.True(player.GetComponent<Skill>().flashTimer > 0);
        // After 2 more frames the head is past the obstacle's reach and flashTimer is still
        // running.
        Assert.True(Vector3.Dot(World.At(World.Head(player)) - World.At(obstacle), up) > reach);
        World.PlaceHead(player, new Vector3(1400, 0, 0));
        World.Frames(1);
        // A second hit while flashTimer runs kills the role.
        Assert.True(player.isDeath);

        // At the wall the flash jumps the head into it, and the wall meets it again with the flash spent.
        player = Start("flash");
        player.transform.up = new Vector3(1, 0, 0);
        World.PlaceHead(player, new Vector3(1400, 0, 0));
        World.Frames(1);
        Assert.False(player.isDeath);
        BoxCollider2D wall = World.Get<BoxCollider2D>("wallRight");
        // Facing +x at 1400, the flash puts the head between x 1500 and the wall collider's far
        // edge.
        Assert.InRange(World.At(World.Head(player)).x, 1500, World.At(wall).x + wall.size.x / 2);
        World.Frames(2);
        Assert.True(player.isDeath);
        // Two frames later the wall kills the spent role and the result panel (accountFace) is
        // shown.
        Assert.True(World.Find("Camera/accountFace").activeSelf);

        player = Start("autoGain");
        Held(300);
        // Held for 300 frames, autoGain has raised the speed from 0.5 to 0.55.
        Assert.Equal(0.55f, player.curSpeed, 4);

        // Loaded without Start, so food stays on and the first food item can be moved onto the
        // head.
        World.Load("Game", "rewardGain");
        World.Frames(1);
        player = World.Player;
        World.Place(World.Find("foodManager").transform.GetChild(0), World.At(World.Head(player)));
        World.Frames(1);
        Assert.Equal(0.621f, player.curSpeed, 4);
        World.NoExceptions();
    }
}
