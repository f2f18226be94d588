/*
 * Drives the Game scene frame by frame through the World and Engine helpers and checks steering,
 * eating and the leaderboard, props and shields, trail kills, rebirth and head-on turn-backs, the
 * rivals' own play, pausing and the end-of-round account. Each test loads the scene, runs at least
 * two frames before touching objects, moves heads, food or obstacles where it needs them, advances
 * frames and asserts on components and label text. Every test but the shield cap test ends with
 * World.NoExceptions. A head placed at x ±1400 is on the wall, and rivals are expected to stay
 * inside that square.
 */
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
        // Both steering touches use the height of 110, so their offset from the joystick's centre
        // is purely sideways: this one lies to its right, so the heading turns toward +x.
        Engine.Touch(300, 110);
        World.Frames(60);
        Assert.True(player.transform.up.x > 0.95f);
        Engine.Untouch();
        // With no touch the heading is expected to hold where the last touch left it.
        World.Frames(20);
        Assert.True(player.transform.up.x > 0.95f);
        Vector3 up = player.transform.up;
        // A touch in the screen corner that holds the pause button must not steer, so the heading
        // is compared for exact equality.
        Engine.Touch(40, 700);
        World.Frames(20);
        Engine.Untouch();
        Assert.Equal(up, player.transform.up);
        // A touch just left of the joystick's centre steers straight left.
        Engine.Touch(137, 110);
        World.Frames(60);
        Engine.Untouch();
        Assert.True(player.transform.up.x < -0.99f);
        // The camera is expected to have followed the player to within 60 units.
        Assert.True(Vector3.Distance(World.At(World.Find("Camera").transform), World.At(player)) < 60);
        // A non-zero z angle shows the obstacle rotates on its own.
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
        // Fifty points below the leader, so one food item puts the player on top. Traced with a
        // leader at L: the score becomes L - 50 + 110 = L + 60, the old leader drops to index 1,
        // and the assert on 345 reads L back from there.
        player.score = billboard.personalInfo[0].Score - 50;
        Transform food = World.Find("foodManager").transform.GetChild(0);
        World.Place(food, World.At(World.Head(player)));
        World.Frames(1);
        // The eaten food is expected to reappear more than 100 units away from the head.
        Assert.True(Vector3.Distance(World.At(food), World.At(World.Head(player))) > 100);
        Assert.Equal(0.61f, player.curSpeed, 4);
        // The speed label shows curSpeed times ten with two decimals, so 0.61 reads 6.10m/s.
        Assert.Equal("6.10m/s", World.Text("Camera/curSpeedLabel"));
        Assert.Equal(billboard.personalInfo[1].Score - 50 + 110, player.score);
        Assert.Equal(1, player.ranking);
        Assert.Same(player.transform, billboard.personalInfo[0].Tsf);

        RoleFunction rival = World.Npc(0);
        float speed = rival.curSpeed;
        World.Place(food, World.At(World.Head(rival)));
        World.Frames(1);
        Assert.True(rival.curSpeed > speed);
        // One hundred units along the rival's own x axis, beside its path rather than on its head,
        // so the food is expected to stay exactly where it was put.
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
        World.PickUp(prop, player);
        // One pickup already shows 2, and the second leaves propCount at 2, which is the cap for a
        // role without propGain.
        Assert.Equal("2", World.Text("Camera/propBtn/propLabel"));
        // A picked-up prop moves to one of the spots listed in the manager's resultPos.
        Assert.Contains((Vector2)prop.transform.localPosition, manager.resultPos);
        World.PickUp(prop, player);
        Assert.Equal(2, player.propCount);

        World.Press("Camera/propBtn", true);
        Assert.Equal("1", World.Text("Camera/propBtn/propLabel"));
        // Each press drops a propObstacle at the player's trail position.
        GameObject dropped = World.Find("propObstacle(Clone)");
        Assert.Equal(World.At(player.trail), World.At(dropped.transform));
        World.Press("Camera/propBtn", true);
        World.Press("Camera/propBtn", true);
        // Three presses with two props: the third finds none, so only two obstacles are in the
        // scene.
        Assert.Equal("0", World.Text("Camera/propBtn/propLabel"));
        Transform[] obstacles = World.Find("").transform.Cast<Transform>().Where(t => t.name == "propObstacle(Clone)").ToArray();
        Assert.Equal(2, obstacles.Length);

        RoleFunction rival = World.Npc(1);
        float speed = rival.curSpeed;
        foreach (Transform obstacle in obstacles)
            World.Place(obstacle, World.At(World.Head(rival)));
        World.Frames(2);
        // Both obstacles placed on the rival's head are used up within two frames.
        Assert.True(obstacles.All(obstacle => obstacle == null));
        Assert.True(rival.isStasis);
        Assert.Equal(0, rival.curSpeed);
        // After 120 frames the freeze has ended and the rival is back at the speed it had before.
        World.Frames(120);
        Assert.False(rival.isStasis);
        Assert.Equal(speed, rival.curSpeed);

        // With the propGain skill the same pickup can raise the count to 3.
        World.Load("Game", "propGain");
        World.Frames(2);
        prop = World.Children<Prop>("propManager").First();
        World.PickUp(prop, World.Player, 3);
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
        // Two pickups show 2 on the label, the cap for a role without propGain.
        World.PickUp(pickUp, player, 2);
        Assert.Equal("2", World.Text("Camera/invincibleBtn/invincibleLabel"));

        World.Press("Camera/invincibleBtn", true);
        Assert.True(player.isInvincible);
        Assert.Equal("1", World.Text("Camera/invincibleBtn/invincibleLabel"));
        RoleFunction rival = World.Npc(0);
        rival.useSkill = "";
        // Sixty units along the player's own x axis, inside the shield, so the rival dies and the
        // player gets the kill and keeps its speed.
        World.PlaceHead(rival, World.At(player) + player.transform.rotation * new Vector3(60, 0, 0));
        World.Frames(1);
        Assert.True(rival.isDeath);
        Assert.Equal(1, player.killCount);
        Assert.True(player.curSpeed > 0.5f);
        Assert.Equal("1", World.Text("Camera/killCountLabel"));
        Assert.True(World.Get<UILabel>("Camera/killCountLabel").enabled);
        World.Frames(60);
        // One frame plus 60 more and the shield has run out.
        Assert.False(player.isInvincible);

        // The shield ends during a turn-back from the wall, and the trail stays off while frozen.
        World.Press("Camera/invincibleBtn", true);
        World.PlaceHead(player, new Vector3(1400, 0, 0));
        World.Frames(61);
        // Sixty-one frames after the press the shield has ended mid turn-back, and the trail
        // collider stays off while the player is frozen.
        Assert.True(player.isStasis && !player.trailCol.enabled);
        // A press with no shields left must not raise one, and the label stays at 0.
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
        // One pickup already gives a propGain role more than one shield, while three pickups leave
        // a plain role at 2.
        World.PickUp(pickUp, gainer);
        World.PickUp(pickUp, World.Player, 3);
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
        // The player's head on the rival's trail kills the rival and hides its object.
        World.PlaceHead(player, World.At(rival.trail));
        World.Frames(1);
        Assert.True(rival.isDeath);
        Assert.False(rival.gameObject.activeSelf);
        Assert.Equal(1, player.killCount);
        Assert.Equal("1", World.Text("Camera/killCountLabel"));
        // Sixty frames later the rival is reborn within 300 units of its first place, immune, and
        // named with a line from Resources/ChineseName.txt.
        World.Frames(60);
        Assert.True(rival.gameObject.activeSelf);
        Assert.True(rival.isImmune);
        Assert.True(Vector2.Distance(rival.transform.localPosition, rival.originalPos) < 300);
        Assert.Contains(rival.nameLabel.text, System.IO.File.ReadAllLines(System.AppContext.BaseDirectory + "Resources/ChineseName.txt"));
        // Another 61 frames and the immunity has ended.
        World.Frames(61);
        Assert.False(rival.isImmune);

        // A rival that is not already turning back from a head-on of its own.
        RoleFunction other = Enumerable.Range(1, 8).Select(World.Npc).First(n => !n.isReverseMove);
        other.useSkill = "";
        float playerSpeed = player.curSpeed, otherSpeed = other.curSpeed;
        World.PlaceHead(other, World.At(World.Head(player)));
        World.Frames(1);
        // A head-on turns both roles back; the player is frozen with its head collider off.
        Assert.True(player.isReverseMove && other.isReverseMove && player.isStasis && !player.headCol.enabled);
        Vector3 start = World.At(player), up = player.transform.up;
        // Steering is ignored during the turn-back, so the heading must stay exactly the same.
        Engine.Touch(40, 110);
        World.Frames(60);
        Engine.Untouch();
        Assert.Equal(up, player.transform.up);
        for (int i = 0; i < 300 && player.isReverseMove; i++) World.Frames(1);
        // The turn-back carries the player about 500 units, checked as 495 to 510.
        Assert.InRange(Vector3.Distance(start, World.At(player)), 495, 510);
        // A head-on costs 0.05 of speed with a floor of 0.5: 0.61 drops to 0.56, while 0.52 stops
        // at 0.5.
        Assert.Equal(System.Math.Max(0.5f, playerSpeed - 0.05f), player.curSpeed, 4);
        for (int i = 0; i < 300 && other.isReverseMove; i++) World.Frames(1);
        Assert.Equal(System.Math.Max(0.5f, otherSpeed - 0.05f), other.curSpeed, 4);

        RoleFunction crasher = World.Npc(2);
        crasher.useSkill = "";
        // Hitting the obstacle kills the crasher, and the wall kills the unshielded player in the
        // same frame.
        World.PlaceHead(crasher, World.At(World.Find("obstacleManager/obstacle").transform));
        World.PlaceHead(player, new Vector3(1400, 0, 0));
        World.Frames(1);
        Assert.True(crasher.isDeath && player.isDeath);
        World.NoExceptions();
    }

    [Fact]
    public void RivalsPlayAMinuteOnTheirOwn()
    {
        World.Load("Game");
        World.Frames(2);
        RoleFunction[] rivals = Enumerable.Range(0, 9).Select(World.Npc).ToArray();
        Vector3[] start = rivals.Select(r => World.At(r)).ToArray();
        var states = new System.Collections.Generic.HashSet<NpcAI.NpcState>();
        var leaders = new System.Collections.Generic.HashSet<string>();
        bool died = false, shielded = false, dropped = false, skilled = false, ate = false;
        // 3600 frames are one minute at the stub's delta time of 1/60 second.
        for (int frame = 0; frame < 3600; frame++)
        {
            // Counts, speeds and kills are saved before each frame so changes within that frame
            // can be seen.
            int[] props = rivals.Select(r => r.propCount).ToArray();
            float[] speeds = rivals.Select(r => r.curSpeed).ToArray();
            int[] kills = rivals.Select(r => r.killCount).ToArray();
            World.Frames(1);
            foreach (RoleFunction r in rivals)
            {
                states.Add(r.GetComponent<NpcAI>().npcState);
                Skill skill = r.GetComponent<Skill>();
                died |= r.isDeath;
                shielded |= r.isInvincible;
                skilled |= skill.airTimer + skill.iceTimer + skill.missleTimer + skill.swordTimer > 0;
            }
            for (int i = 0; i < 9; i++)
            {
                // A prop count that falls while the rival is alive means it dropped a prop rather
                // than lost it by dying.
                dropped |= rivals[i].propCount < props[i] && !rivals[i].isDeath;
                // A speed rise without a new kill means eating, since a kill also raises speed;
                // speeds[i] > 0 leaves out a frozen role getting its speed back.
                ate |= rivals[i].curSpeed > speeds[i] && rivals[i].killCount == kills[i] && speeds[i] > 0;
            }
            leaders.Add(World.Text("Camera/Billboard/rank0/nameLabel"));
        }
        Assert.All(Enumerable.Range(0, 9), i => Assert.True(Vector3.Distance(start[i], World.At(rivals[i])) > 100));
        Assert.Superset(new System.Collections.Generic.HashSet<NpcAI.NpcState> { NpcAI.NpcState.Pursuit, NpcAI.NpcState.Avoid, NpcAI.NpcState.Eat }, states);
        Assert.True(died && shielded && dropped && skilled && ate);
        Assert.True(leaders.Count > 1);
        // At least seven of the nine rivals are expected to be alive at the end.
        Assert.True(rivals.Count(r => r.gameObject.activeSelf) >= 7);
        Assert.All(rivals, r => Assert.InRange(System.Math.Max(System.Math.Abs(World.At(r).x), System.Math.Abs(World.At(r).y)), 0, 1400));
        World.NoExceptions();
    }

    [Fact]
    public void PauseHidesThePlayerAndContinueBringsItBack()
    {
        World.Load("Game");
        World.Frames(2);
        RoleFunction player = World.Player;
        World.Click("Camera/pauseBtn");
        // The position is taken after the pause, so the 30 frames must not move the hidden player.
        Vector3 at = World.At(player);
        World.Frames(30);
        Assert.True(World.Find("Camera/mark").activeSelf && World.Find("Camera/pauseFace").activeSelf);
        Assert.False(player.gameObject.activeSelf || player.trail.gameObject.activeSelf);
        World.Click("Camera/pauseFace/continueBtn");
        Assert.False(World.Find("Camera/mark").activeSelf || World.Find("Camera/pauseFace").activeSelf);
        Assert.True(player.gameObject.activeSelf && player.trail.gameObject.activeSelf);
        Assert.Equal(at, World.At(player));
        World.Click("Camera/pauseBtn");
        World.Click("Camera/pauseFace/backBtn");
        // The scene change is asserted one frame after the click.
        World.Frames(1);
        Assert.Equal("Menu", Engine.sceneName);
        World.NoExceptions();
    }

    [Fact]
    public void RoundEndShowsTheAccountAndPaysTheServer()
    {
        World.Load("Menu");
        World.Frames(1);
        // Sound effects are switched on so that the share click below is counted.
        PlayerPrefs.SetInt("musicEffect", 1);
        Engine.LoadScene("Game");
        World.Frames(2);
        RoleFunction player = World.Player;
        player.killCount = 2;
        player.score = 1234;
        player.playerMaxSpeed = 0.8f;
        // The player's head is put on the left wall to end the round with the values set above.
        World.PlaceHead(player, new Vector3(-1400, 0, 0));
        World.Frames(2);
        Assert.True(World.Find("Camera/accountFace").activeSelf);
        Assert.Equal("2", World.Text("Camera/accountFace/killCountLabel"));
        // The account shows playerMaxSpeed times ten, so 0.8 reads 8.00m/s.
        Assert.Equal("8.00m/s", World.Text("Camera/accountFace/speedLabel"));
        Assert.Equal("1234", World.Text("Camera/accountFace/scoreLabel"));
        // The reward is paid to the server's gold, and the kill count is stored on the user's
        // server record.
        Assert.Equal("12", World.Text("Camera/accountFace/rewardLabel"));
        Assert.Equal(12, MenuFace.GetServerGold());
        WWWResult user = LitJson.JsonMapper.ToObject<WWWResult>(new WWW("http://game-server.example/users/" + PlayerPrefs.GetString("id")).text);
        Assert.Equal(2, user.kill);

        World.Click("Camera/accountFace/shareBtn");
        Assert.Equal(1, World.Get<AudioSource>("Camera/accountFace/shareBtn").playCount);
        World.Click("Camera/accountFace/restartBtn");
        World.Frames(1);
        Assert.Equal("Game", Engine.sceneName);
        // A restart reloads Game with the account face hidden, and a second death there still
        // offers the way back to Menu.
        Assert.False(World.Find("Camera/accountFace").activeSelf);
        World.Frames(2);
        World.PlaceHead(World.Player, new Vector3(-1400, 0, 0));
        World.Frames(2);
        World.Click("Camera/accountFace/backBtn");
        World.Frames(1);
        Assert.Equal("Menu", Engine.sceneName);
        World.NoExceptions();
    }
}
