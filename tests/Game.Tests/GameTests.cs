using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void SteeringFollowsTheTouchAndIgnoresThePauseCorner()
    {
        World.Load("Game");
        World.Frames(2);
        RoleFunction player = World.Player;
        Engine.Touch(300, 110);
        World.Frames(60);
        Assert.True(player.transform.up.x > 0.95f);
        Engine.Untouch();
        World.Frames(20);
        Assert.True(player.transform.up.x > 0.95f);
        Vector3 up = player.transform.up;
        Engine.Touch(40, 700);
        World.Frames(20);
        Engine.Untouch();
        Assert.Equal(up, player.transform.up);
        Assert.True(Vector3.Distance(World.At(World.Find("Camera").transform), World.At(player)) < 60);
        Assert.NotEqual(0, World.Find("obstacleManager/obstacle").transform.localEulerAngles.z);
        Assert.False(player.isDeath);
        World.NoExceptions();
    }

    [Fact]
    public void EatingSpeedsUpScoresAndResortsTheLeaderboard()
    {
        World.Load("Game");
        World.Frames(2);
        RoleFunction player = World.Player;
        Billboard billboard = World.Get<Billboard>("Camera/Billboard");
        player.score = billboard.personalInfo[0].Score - 50;
        Transform food = World.Find("foodManager").transform.GetChild(0);
        World.Place(food, World.At(World.Head(player)));
        World.Frames(1);
        Assert.True(Vector3.Distance(World.At(food), World.At(World.Head(player))) > 100);
        Assert.Equal(0.61f, player.curSpeed, 4);
        Assert.Equal("6.10m/s", World.Text("Camera/curSpeedLabel"));
        Assert.Equal(billboard.personalInfo[1].Score - 50 + 110, player.score);
        Assert.Equal(1, player.ranking);
        Assert.Same(player.transform, billboard.personalInfo[0].Tsf);

        RoleFunction rival = World.Npc(0);
        float speed = rival.curSpeed;
        World.Place(food, World.At(World.Head(rival)));
        World.Frames(1);
        Assert.True(rival.curSpeed > speed);
        Vector3 beside = World.At(rival) + rival.transform.rotation * new Vector3(100, 0, 0);
        World.Place(food, beside);
        World.Frames(1);
        Assert.Equal(beside, World.At(food));
        World.NoExceptions();
    }

    [Fact]
    public void PropsAreCappedDroppedAndFreezeTheHeadThatHitsThem()
    {
        World.Load("Game");
        World.Frames(2);
        RoleFunction player = World.Player;
        PropManager manager = World.Get<PropManager>("propManager");
        Prop prop = World.Children<Prop>("propManager").First();
        World.Place(prop, World.At(World.Head(player)));
        World.Frames(1);
        Assert.Equal("2", World.Text("Camera/propBtn/propLabel"));
        Assert.Contains((Vector2)prop.transform.localPosition, manager.resultPos);
        World.Place(prop, World.At(World.Head(player)));
        World.Frames(1);
        Assert.Equal(2, player.propCount);

        World.Press("Camera/propBtn", true);
        Assert.Equal("1", World.Text("Camera/propBtn/propLabel"));
        GameObject dropped = World.Find("propObstacle(Clone)");
        Assert.Equal(World.At(player.trail), World.At(dropped.transform));
        World.Press("Camera/propBtn", true);
        World.Press("Camera/propBtn", true);
        Assert.Equal("0", World.Text("Camera/propBtn/propLabel"));
        Assert.Equal(2, World.Find("").transform.Cast<Transform>().Count(t => t.name == "propObstacle(Clone)"));

        RoleFunction rival = World.Npc(1);
        float speed = rival.curSpeed;
        World.Place(dropped.transform, World.At(World.Head(rival)));
        World.Frames(2);
        Assert.True(dropped == null);
        Assert.True(rival.isStasis);
        Assert.Equal(0, rival.curSpeed);
        World.Frames(120);
        Assert.False(rival.isStasis);
        Assert.Equal(speed, rival.curSpeed);

        World.Load("Game", "propGain");
        World.Frames(2);
        prop = World.Children<Prop>("propManager").First();
        for (int i = 0; i < 3; i++)
        {
            World.Place(prop, World.At(World.Head(World.Player)));
            World.Frames(1);
        }
        Assert.Equal("3", World.Text("Camera/propBtn/propLabel"));
        World.NoExceptions();
    }

    [Fact]
    public void ShieldIsCappedSpentAndKillsTheRivalThatTouchesIt()
    {
        World.Load("Game", seed: 2);
        World.Frames(70);
        RoleFunction player = World.Player;
        InvincibleProp pickUp = World.Children<InvincibleProp>("propManager").First();
        for (int i = 0; i < 2; i++)
        {
            World.Place(pickUp, World.At(World.Head(player)));
            World.Frames(1);
        }
        Assert.Equal("2", World.Text("Camera/invincibleBtn/invincibleLabel"));

        World.Press("Camera/invincibleBtn", true);
        Assert.True(player.isInvincible);
        Assert.Equal("1", World.Text("Camera/invincibleBtn/invincibleLabel"));
        RoleFunction rival = World.Npc(0);
        rival.useSkill = "";
        World.PlaceHead(rival, World.At(player) + player.transform.rotation * new Vector3(60, 0, 0));
        World.Frames(1);
        Assert.True(rival.isDeath);
        Assert.Equal(1, player.killCount);
        Assert.True(player.curSpeed > 0.5f);
        Assert.Equal("1", World.Text("Camera/killCountLabel"));
        Assert.True(World.Get<UILabel>("Camera/killCountLabel").enabled);
        World.Frames(60);
        Assert.False(player.isInvincible);

        World.Press("Camera/invincibleBtn", true);
        World.Frames(61);
        World.Press("Camera/invincibleBtn", true);
        Assert.False(player.isInvincible);
        Assert.Equal("0", World.Text("Camera/invincibleBtn/invincibleLabel"));
        World.NoExceptions();
    }

    [Fact]
    public void ShieldPickUpKeepsTheCapOfThreeToThePropGainRole()
    {
        World.Load("Game", seed: 2);
        World.Frames(2);
        InvincibleProp pickUp = World.Children<InvincibleProp>("propManager").First();
        RoleFunction gainer = World.Npc(0);
        gainer.useSkill = "propGain";
        World.Place(pickUp, World.At(World.Head(gainer)));
        World.Frames(1);
        for (int i = 0; i < 3; i++)
        {
            World.Place(pickUp, World.At(World.Head(World.Player)));
            World.Frames(1);
        }
        Assert.True(gainer.invincibleCount > 1);
        Assert.Equal(2, World.Player.invincibleCount);
    }

    [Fact]
    public void TrailKillRebirthAndHeadOnBackOff()
    {
        World.Load("Game");
        World.Frames(70);
        RoleFunction player = World.Player;
        RoleFunction rival = World.Npc(0);
        rival.useSkill = "";
        World.PlaceHead(player, World.At(rival.trail));
        World.Frames(1);
        Assert.True(rival.isDeath);
        Assert.False(rival.gameObject.activeSelf);
        Assert.Equal(1, player.killCount);
        Assert.Equal("1", World.Text("Camera/killCountLabel"));
        World.Frames(60);
        Assert.True(rival.gameObject.activeSelf);
        Assert.True(rival.isImmune);
        Assert.True(Vector2.Distance(rival.transform.localPosition, rival.originalPos) < 300);
        Assert.Contains(rival.nameLabel.text, System.IO.File.ReadAllLines(System.AppContext.BaseDirectory + "Resources/ChineseName.txt"));
        World.Frames(61);
        Assert.False(rival.isImmune);

        RoleFunction other = World.Npc(4);
        other.useSkill = "";
        float playerSpeed = player.curSpeed, otherSpeed = other.curSpeed;
        World.PlaceHead(other, World.At(World.Head(player)));
        World.Frames(1);
        Assert.True(player.isReverseMove && other.isReverseMove && player.isStasis && !player.headCol.enabled);
        Vector3 start = World.At(player), up = player.transform.up;
        Engine.Touch(40, 110);
        World.Frames(60);
        Engine.Untouch();
        Assert.Equal(up, player.transform.up);
        for (int i = 0; i < 300 && player.isReverseMove; i++) World.Frames(1);
        Assert.InRange(Vector3.Distance(start, World.At(player)), 495, 510);
        Assert.Equal(System.Math.Max(0.5f, playerSpeed - 0.05f), player.curSpeed, 4);
        for (int i = 0; i < 300 && other.isReverseMove; i++) World.Frames(1);
        Assert.Equal(System.Math.Max(0.5f, otherSpeed - 0.05f), other.curSpeed, 4);

        RoleFunction crasher = World.Npc(2);
        crasher.useSkill = "";
        World.PlaceHead(crasher, World.At(World.Find("obstacleManager/obstacle").transform));
        World.PlaceHead(player, new Vector3(1400, 0, 0));
        World.Frames(1);
        Assert.True(crasher.isDeath && player.isDeath);
        World.NoExceptions();
    }
}
