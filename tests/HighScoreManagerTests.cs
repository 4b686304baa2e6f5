using System.Linq;
using UnityEngine;
using Xunit;

public class HighScoreManagerTests : GameTest
{
    [Fact]
    public void TopFivePerWorldIsKeptInPlayerPrefsAndReadBack()
    {
        Game._world = 2;
        var scores = new HighScoreManager();
        scores.LoadScores(2);
        foreach (int d in new[] { 300, 100, 500, 200, 400, 50 }) scores.AddNewScore(d, "p" + d);

        var again = new HighScoreManager();
        again.LoadScores(2);
        Assert.Equal(new[] { 500, 400, 300, 200, 100 }, new[] { 1, 2, 3, 4, 5 }.Select(i => again.GetPlayerInfo(i)._distance));
        Assert.Equal("p500", again.GetPlayerInfo(1)._name);
        Assert.Equal("p500||500", PlayerPrefs.GetString("pd21"));
        again.LoadScores(1);
        Assert.Equal("-", again.GetPlayerInfo(1)._name);
    }
}
