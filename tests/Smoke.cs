using UnityEngine;
using Xunit;

public class Smoke
{
    [Fact]
    public void RoundPlays()
    {
        Play.Start(2);
        Assert.Equal(2, Play.Scene);
        Play.Pull(new Vector2(0.4f, -1f));
        Play.BallInTarget();
        Play.Run(0.2f);
        System.Console.WriteLine(string.Join("\n", EngineHost.Errors) + " finished=" + TargetScript.isGameFinished + " scene=" + Play.Scene + " ball=" + Play.Ball.GetComponent<Rigidbody2D>().velocity);
        Assert.True(Play.Find("Canvas/End").activeSelf);
        Assert.Empty(EngineHost.Errors);
    }
}
