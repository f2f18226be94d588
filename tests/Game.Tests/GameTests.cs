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
}
