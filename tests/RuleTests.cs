/*
 * Checks the limits behind the job tests, such as swipe and touch handling, the gap between
 * counted hits and the bounds on a bot's speed. Every scene is built with the JobTests helpers and
 * driven through the host.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static JobTests;

/// <summary>
/// The rules that the jobs rest on.
/// </summary>
public class RuleTests
{
    [Fact]
    public void SwipeRules()
    {
        var s = Race();
        var side = s.player.side;
        for (int i = 0; i < 3; i++)
        {
            // Three swipes toward -x leave the lane at Right, so there is no lane beyond it; one
            // swipe back returns to the middle.
            s.Swipe(-200, 0);
            Assert.True(side.GetBool("Right"));
        }
        s.Swipe(200, 0);
        Assert.False(side.GetBool("Left") || side.GetBool("Right"));

        var module = EventSystem.current.currentInputModule;
        // A pointer that the input module reports as over the UI does not steer.
        module.pointersOnUI.Add(0);
        s.Swipe(200, 0);
        Assert.False(side.GetBool("Left"));
        module.pointersOnUI.Remove(0);

        // One change per touch: swinging back in the same touch does nothing.
        foreach (var (phase, dx) in new[] { (TouchPhase.Began, 0), (TouchPhase.Moved, 200), (TouchPhase.Moved, -200), (TouchPhase.Ended, -200) })
        {
            Input.touches = new[] { new Touch { phase = phase, position = new Vector2(500 + dx, 400) } };
            Host.Step();
        }
        Assert.True(side.GetBool("Left"));

        // A downward swipe and a short one of (30, -40) neither jump nor change the lane.
        s.Swipe(0, -200);
        s.Swipe(30, -40);
        Assert.False(side.GetBool("Jump"));
        Assert.True(side.GetBool("Left"));

        // With the button held on the UI, a second finger steers.
        s.Button(true);
        s.Swipe(-200, 0);
        // The second finger's swipe toward -x brings the lane from Left back to the middle.
        Assert.False(side.GetBool("Left"));

        // With more fingers off the UI, the first one steers.
        s.Button(false);
        foreach (var (phase, dx) in new[] { (TouchPhase.Began, 0), (TouchPhase.Moved, -200) })
        {
            Input.touches = new[] { new Touch { phase = phase, position = new Vector2(500 + dx, 400) }, new Touch { fingerId = 1 }, new Touch { fingerId = 2 } };
            Host.Step();
        }
        Assert.True(side.GetBool("Right"));
    }

    [Fact]
    public void HitsCountHalfASecondApartAndNotInGodMode()
    {
        var s = Standing(out Vector3 at);
        var obstacle = Scene.Trigger("Obstacle", at);
        Host.Step();
        // A hit 0.2 s after the first does not count. The next, 0.4 s later, does, since about 0.6
        // s have passed since the last counted hit.
        Hit(obstacle, at, 0.2f);
        Assert.Equal(2, s.playerScript.health);
        Hit(obstacle, at, 0.4f);
        Assert.Equal(1, s.playerScript.health);
        s.godMode.enabled = true;
        Hit(obstacle, at);
        Assert.Equal(1, s.playerScript.health);
    }

    [Fact]
    public void ABotAtMaxLapFirstLosesTheRace()
    {
        var s = Race();
        s.finish.maxLap = 1;
        s.player.road.enabled = false;
        s.bots[0].road.enabled = false;
        var bot = s.bots[1].road.transform;
        // Halfway between point 23 and point 0, facing point 0, the bot finishes its only lap
        // within 2 s, and the race ends as the player's loss.
        bot.position = Scene.Point(23.5f);
        bot.rotation = Quaternion.LookRotation(Scene.Point(0) - bot.position);
        Host.Run(2);
        Assert.Equal("1/1", s.textLap.text);
        Assert.Equal("You lose", s.textEnd.text);
    }

    [Fact]
    public void TutorialKeepsItsOrderAndTimesOut()
    {
        var s = Race();
        // A swipe toward +x is not the first arrow's step, so that arrow stays; after 10 s in all,
        // the tutorial moves on anyway.
        s.Swipe(200, 0);
        Host.Run(0.5f);
        Assert.Same(s.arrows[0], Arrow(s));
        Host.Run(9.5f);
        Assert.Same(s.arrows[1], Arrow(s));
    }

    [Fact]
    public void DisabledTutorialShowsNoArrow()
    {
        var s = Race();
        s.tutorial.disableTutorial = true;
        for (int i = 0; i < 1500; i++)
        {
            Host.Step();
            Assert.Null(Arrow(s));
        }
        Assert.False(s.tutorial.blinking.enabled);
    }

    [Fact]
    public void EachModeRemovesWhatItDoesNotUse()
    {
        var s = Race(GameModes.Mode.Score);
        Host.Step();
        // Score mode removes the bots and the finish within one frame; the single-player race
        // removes the checkpoints and keeps 2 bots.
        Assert.DoesNotContain(Host.Objects, o => o.CompareTag("Bot") || o == s.finish.gameObject);
        Assert.NotNull(GameObject.FindGameObjectWithTag("ScoreCheckPoint"));

        s = Race();
        Host.Step();
        Assert.Null(GameObject.FindGameObjectWithTag("ScoreCheckPoint"));
        Assert.Equal(2, Host.Objects.Count(o => o.CompareTag("Bot")));
    }

    [Fact]
    public void BotSpeedStaysWithinItsBounds()
    {
        var s = Still();
        var bot = s.bots[1];
        // Even from -50, 4 s of decisions bring the speed inside 5 to 14.
        bot.road.speed = -50;
        bot.road.countMetres = 1000;
        Host.Run(4);
        Assert.InRange(bot.road.speed, 5, 14);
    }
}
