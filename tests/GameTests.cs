/*
 * Plays the game end to end through Level.Run, with the commands a user types, and checks the
 * status lines and the statics of Agent, Darkness and Application. Every test starts from the menu
 * and first runs "start". Step waits as a "wait" command, so "0.02" is one frame. Put moves a cell
 * onto a named object to force a contact in the next physics step.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The game keeps its state in statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Played through the example's menu and level with the commands a user types.
public class GameTests
{
    /// <summary>
    /// The statics outlive a test, so each is put back before Level.Open clears the scene and
    /// rebuilds the menu.
    /// </summary>
    public GameTests()
    {
        Agent.organism = null;
        Agent.direction = Vector3.up;
        Darkness.gameOver = Application.quit = false;
        Level.Open();
    }

    static Agent Lead => Agent.organism[0];
    static GameObject Find(string name) => GameObject.Find(name);
    static void Step(string wait = "0.02") => Level.Run("wait " + wait);
    static void Put(Agent cell, string at) => cell.transform.position = Find(at).transform.position;

    [Fact]
    public void StartLoadsTheLevelThatPlays()
    {
        Assert.StartsWith("cells 1 | lead (0.00, 0.00, 0.00)", Level.Run("start"));
        Assert.Null(Find("Menu"));
        Step("1");
        Assert.True(Lead.transform.position.y > 0.1f);
    }

    [Fact]
    public void LeadGrowsMovesByAverageSizeTurnsAndDiesOfAge()
    {
        Level.Run("start");
        Agent lead = Lead;
        float y = lead.transform.position.y;
        Step();
        // With direction up, one 0.02 s frame must raise the lead by size × 0.01, checked to five
        // places.
        Assert.Equal(lead.size * 0.01f, lead.transform.position.y - y, 5);
        Agent.direction = new Vector3(1, 0);
        Step("2");
        Assert.True(lead.size > 0.3f && Camera.main.transform.position.x > 0);
        // In the stub's LookRotation, upwards (1, 0) gives atan2(−1, 0)·180/π = −90. The range
        // also admits a turn not yet finished.
        Assert.InRange(lead.transform.eulerAngles.z, -90, -45);
        lead.lifetime = 0.1f;
        Step("1");
        Assert.Empty(Agent.organism);
        Assert.Equal(0, lead.colour.r);
        Assert.NotNull(Find("soul(Clone)"));
        Step("10");
        Assert.Null(Find("Agent"));
    }

    [Fact]
    public void ClickAwayFromCellsSteersBudsAndMarks()
    {
        Level.Run("start");
        Agent lead = Lead;
        // Screen centre maps to the camera's own x and y, since (400 − 400) / 60 = 0, where the
        // lead starts. This click must neither bud nor leave a marker.
        Level.Run("click 400 300");
        Step();
        Assert.Single(Agent.organism);
        Assert.Null(Find("ClickMarkerCanvas(Clone)"));
        // The click lies at (700 − 400) / 60 = 5 and (200 − 300) / 60 ≈ −1.67 from the camera, so
        // direction points right and down.
        Level.Run("click 700 200");
        Assert.True(Agent.direction.x > 0 && Agent.direction.y < 0);
        Assert.Equal(0.2f, lead.size, 2);
        Assert.NotNull(Find("ClickMarkerCanvas(Clone)"));
        Step("5");
        Assert.Equal(2, Agent.organism.Count);
        Assert.Null(Find("ClickMarkerCanvas(Clone)"));
        Assert.True(Vector3.Distance(lead.transform.position, Agent.organism[1].transform.position) < 0.5f);
        Put(lead, "Obstacle 0");
        Level.Run("click 100 300");
        Step("0.1");
        Assert.Equal(2, Agent.organism.Count);
    }

    [Fact]
    public void ObstaclesSlowRecolourOrKillByTheirColour()
    {
        Level.Run("start");
        Agent lead = Lead;
        Rigidbody2D body = lead.GetComponent<Rigidbody2D>();
        foreach (Obstacle obstacle in new[] { 0, 5 }.Select(i => Find("Obstacle " + i).GetComponent<Obstacle>()))
        {
            Assert.Equal((Color)Obstacle.obstaclesColors[obstacle.ObstacleColor], obstacle.GetComponent<Renderer>().material.color);
            // Obstacle 5 never kills and Obstacle 0 always does, so the outcomes below do not rest
            // on Random.
            obstacle.DeathProbability = obstacle.ObstacleColor == 5 ? 0 : 1;
        }
        Put(lead, "Obstacle 5");
        Step();
        // A drag of 1 is Obstacle 5's friction from Level.Build.
        Assert.Equal(1, body.drag);
        Find("Obstacle 5").GetComponent<Obstacle>().DeathProbability = 1;
        lead.transform.position = new Vector3(20, 0);
        Step("0.1");
        Assert.Equal(0, body.drag);
        Assert.True(lead.colour.r > 0.7f);
        Put(lead, "Obstacle 5");
        Step();
        Assert.Single(Agent.organism);
        Put(lead, "Obstacle 0");
        Step();
        Assert.Empty(Agent.organism);
        Assert.NotNull(Find("soulBreak(Clone)"));
    }

    [Fact]
    public void DarknessRisesKillsAndEndsTheGame()
    {
        Level.Run("start");
        Darkness darkness = Find("Darkness").GetComponent<Darkness>();
        float y = darkness.transform.position.y;
        Step("1");
        // Fifty frames raise the darkness by 0.175, which is 0.0035 a frame, within 0.001.
        Assert.Equal(y + 0.175f, darkness.transform.position.y, 0.001f);
        Find("Obstacle 0").transform.position = darkness.transform.position;
        Step("1.9");
        Assert.NotNull(Find("Obstacle 0"));
        // So the obstacle goes between 1.9 and 2.1 seconds after it was put in the darkness.
        Step("0.2");
        Assert.Null(Find("Obstacle 0"));
        Lead.transform.position = new Vector3(0, 100);
        Step();
        Assert.True(darkness.speed > 0.007f);
        Put(Lead, "Darkness");
        Step();
        Assert.Empty(Agent.organism);
        Assert.DoesNotContain("GameOver", Level.Run("wait 34"));
        // GameOver comes between 34 and 36 seconds after the lead dies, with the ending fully
        // opaque. Run stops playing at the quit.
        Assert.EndsWith("Ending: The End (1.00) | log: GameOver | quit", Level.Run("wait 2"));
    }

    [Fact]
    public void ReachingTheEndQuotesNewtonAndEndsTheGame()
    {
        Level.Run("start");
        Put(Lead, "TheEnd");
        Assert.Contains("Quote: \"If I have seen farther", Level.Run("wait 1"));
        Assert.NotEmpty(Agent.organism);
        Assert.True(Darkness.gameOver);
        Assert.EndsWith("log: GameOver | quit", Level.Run("wait 35"));
    }

    [Fact]
    public void TutorialCellAgesOnlyAfterItsOffspringAreGone()
    {
        Level.Run("start");
        Agent lead = Lead;
        Step("5");
        Level.Run("click 100 300");
        Step("1");
        Agent.organism[1].Die();
        Step("0.1");
        Assert.Equal(float.MaxValue, lead.lifetime);
        Level.Run("key");
        Step("1");
        Agent.organism[1].Die();
        Step("0.1");
        // By now the lifetime is about 40 seconds, run down by up to the 0.1 s waited.
        Assert.InRange(lead.lifetime, 39.8f, 40);
    }
}
