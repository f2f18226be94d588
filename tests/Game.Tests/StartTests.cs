/*
 * Loads the game scene and checks, after three frames, the state a round starts with: names for
 * the nine rivals, the speed label, a five-row leaderboard, 150 food items and 5 power-ups.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void RoundStartPlacesRolesHudLeaderboardFoodAndPowerUps()
    {
        World.Load("Game");
        World.Frames(3);
        string[] names = File.ReadAllLines(Path.Combine(System.AppContext.BaseDirectory, "Resources", "ChineseName.txt"));
        // Every rival's name must come from ChineseName.txt, and the nine names must all differ.
        Assert.All(Enumerable.Range(0, 9), i => Assert.Contains(World.Npc(i).nameLabel.text, names));
        Assert.Equal(9, Enumerable.Range(0, 9).Select(i => World.Npc(i).nameLabel.text).Distinct().Count());
        Assert.Equal("5.00m/s", World.Text("Camera/curSpeedLabel"));
        int[] scores = Enumerable.Range(0, 5).Select(i => int.Parse(World.Text("Camera/Billboard/rank" + i + "/scoreLabel"))).ToArray();
        // The five leaderboard scores must already be in descending order.
        Assert.Equal(scores.OrderByDescending(s => s), scores);
        for (int i = 0; i < 5; i++)
        {
            Assert.Equal((i + 1).ToString(), World.Text("Camera/Billboard/rank" + i + "/rankLabel"));
            Assert.NotEqual("", World.Text("Camera/Billboard/rank" + i + "/nameLabel"));
            Assert.NotEqual("", World.Text("Camera/Billboard/rank" + i + "/speedLabel"));
        }
        // Food and power-ups are counted as children of their managers.
        Assert.Equal(150, World.Find("foodManager").transform.childCount);
        Assert.Equal(5, World.Find("propManager").transform.childCount);
        World.NoExceptions();
    }
}
