/*
 * Each test builds a race with Scene.Build, drives the static engine host through whole seconds
 * with Host.Run or single frames with Host.Step, and then checks the game's scripts only through
 * what they change: animator flags, speeds, UI text, sliders and which objects are active. The
 * helpers shape the starting scene. Race resets the tutorial flag, Standing and Still switch off
 * the road components that move racers, and Hit makes a trigger be entered afresh. RuleTests
 * reuses these helpers through a static import.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test for each job of shared/JOBS.md, on the scene as the start builds it.
/// </summary>
public class JobTests
{
    internal static Scene Race(GameModes.Mode mode = GameModes.Mode.SinglePlayer)
    {
        // The flag is static and the tutorial test leaves it true once the tutorial ends, so it is
        // cleared before every race so that each scene starts with the tutorial again.
        Tutorial.isDisableTutoial = false;
        return Scene.Build(mode);
    }

    /// <summary>
    /// A race whose player stays where it started, after its first second.
    /// </summary>
    internal static Scene Standing(out Vector3 at, GameModes.Mode mode = GameModes.Mode.SinglePlayer)
    {
        var s = Race(mode);
        // With its road component off the player is not moved, so the position read after one
        // second is where a trigger must go to touch it.
        s.player.road.enabled = false;
        Host.Run(1);
        at = s.player.speed.transform.position;
        return s;
    }

    /// <summary>
    /// A race in which no racer moves, so only the bots' speed decisions change their speed.
    /// </summary>
    internal static Scene Still()
    {
        var s = Race();
        foreach (var rig in s.bots.Append(s.player))
            rig.road.enabled = false;
        return s;
    }

    /// <summary>
    /// Moves the trigger off the racer for a while, then back onto it for one frame.
    /// </summary>
    internal static void Hit(Collider trigger, Vector3 at, float away = 0.6f)
    {
        // Moving the trigger 100 units along x takes it off the racer, so putting it back is a
        // fresh entry; the default 0.6 s away is longer than the half second within which a second
        // hit does not count.
        trigger.transform.position = at + new Vector3(100, 0, 0);
        Host.Run(away);
        trigger.transform.position = at;
        Host.Step();
    }

    [Fact]
    public void TrackFollowing()
    {
        var s = Race();
        var road = s.player.road;
        Host.Run(3.1f);
        // At 5 m/s, 3.1 s give 15.5 m, the top of the range checked here.
        Assert.Equal(4, road.indexCurrentPoint);
        Assert.InRange(road.countMetres, 14, 15.5f);
        Assert.Equal(0.5f, s.player.horse.speed, 3);
        Vector3 heading = Scene.Point(4) - road.transform.position;
        heading.Normalize();
        Assert.InRange(Vector3.Dot(road.transform.forward, heading), 0.999f, 1.001f);

        // Placed on point 23 with that index, the player wraps its index back to 0 on the next
        // frame.
        road.transform.position = Scene.Point(23);
        road.indexCurrentPoint = 23;
        Host.Step();
        Assert.Equal(0, road.indexCurrentPoint);
    }

    [Fact]
    public void AccelerationButton()
    {
        var s = Race();
        s.Button(true);
        Host.Run(1);
        float speed = s.player.road.speed;
        Assert.InRange(speed, 8.9f, 9.2f);
        // With a speed of about 9 the slider shows 15 - 9 + 5 = 11, and the camera's Speed is (1 -
        // (11 - 5) / 10) * 0.5 = 0.2.
        Assert.Equal(15 - speed + 5, s.accelSlider.value, 3);
        Assert.Equal((1 - (s.accelSlider.value - 5) / 10) * 0.5f, s.cameraAnimator.GetFloat("Speed"), 3);
        s.Button(false);
        Host.Run(1);
        Assert.InRange(s.player.road.speed, speed - 2.1f, speed - 1.9f);
    }

    [Fact]
    public void SwipeChangesLane()
    {
        var s = Race();
        s.Swipe(-200, 0);
        Assert.True(s.player.side.GetBool("Right"));
        // A swipe toward negative x set Right, so the first swipe back returns to the middle and
        // only the second sets Left.
        s.Swipe(200, 0);
        s.Swipe(200, 0);
        Assert.True(s.player.side.GetBool("Left"));
        Assert.False(s.player.side.GetBool("Right"));
    }

    [Fact]
    public void SwipeUpJumps()
    {
        var s = Race();
        s.Swipe(0, 200);
        Assert.True(s.player.side.GetBool("Jump") && s.player.horse.GetBool("Jump"));
        Assert.Equal(1, s.player.horse.speed);
        Host.Run(0.8f);
        Assert.False(s.player.side.GetBool("Jump") || s.player.horse.GetBool("Jump"));
    }

    [Fact]
    public void MoveTakesLaneAndJump()
    {
        var s = Race();
        Host.Step();
        // The directions are the character's own +x and -x: +x with a jump sets Left and the
        // horse's Jump, and -x without one returns to the middle.
        s.character.Move(s.character.transform.rotation * new Vector3(1, 0, 0), true);
        Assert.True(s.player.side.GetBool("Left") && s.player.horse.GetBool("Jump"));
        s.character.Move(s.character.transform.rotation * new Vector3(-1, 0, 0), false);
        Assert.False(s.player.side.GetBool("Left") || s.player.side.GetBool("Jump"));
    }

    [Fact]
    public void BotsChangeSpeedAndJumpObstacles()
    {
        var s = Still();
        var bot = s.bots[1];
        // Set far above the bot's range, the speed is back at 14 after 4 s of decisions.
        bot.road.speed = 100;
        Host.Run(4);
        Assert.Equal(14, bot.road.speed);

        // In the last 400 m some decisions drop the speed near minSpeed.
        bot.speed.maxSpeed = 200;
        bot.road.speed = 150;
        bot.road.countMetres = s.player.road.countMetres = 10000;
        float lowest = 200;
        for (int i = 0; i < 3000; i++)
        {
            Host.Step();
            lowest = Math.Min(lowest, bot.road.speed);
        }
        Assert.InRange(lowest, 5, 20);

        Scene.Trigger("Obstacle", bot.speed.transform.position);
        Host.Step();
        Assert.True(bot.side.GetBool("Jump"));
        Host.Run(1);
        Assert.False(bot.side.GetBool("Jump"));
    }

    [Fact]
    public void ProbeUndoesTheStepBehindARacer()
    {
        var s = Race();
        var road = s.player.road;
        var bot = s.bots[0].road;
        bot.enabled = false;
        Host.Step();
        // With the first bot frozen 4 units ahead, the player's next step is undone and its speed
        // falls below 5.
        bot.transform.position = road.transform.position + road.transform.forward * 4;
        Vector3 before = road.transform.position;
        Host.Step();
        Assert.Equal(before, road.transform.position);
        Assert.True(road.speed < 5);
        Host.Run(1.5f);
        Assert.InRange(road.speed, 0, 5);

        road.enabled = false;
        // With the bot's speed component off, its decisions cannot change the speed, so the drop
        // from 10 to 9 comes only from the undone step behind the player.
        s.bots[0].speed.enabled = false;
        bot.speed = 10;
        bot.transform.position = road.transform.position - road.transform.forward * 4;
        bot.enabled = true;
        before = bot.transform.position;
        Host.Step();
        Assert.Equal(before, bot.transform.position);
        Assert.Equal(9, bot.speed);
    }

    [Fact]
    public void SlowZonesAndInclines()
    {
        var s = Standing(out Vector3 at);
        // An Obstacle zone under the player brings its speed to about 3 within 2 s, and a
        // SlowSpeed zone to just under 5; leaving either for 2 s gives back 5.
        var zone = Scene.Trigger("Obstacle", at);
        Host.Run(2);
        Assert.InRange(s.player.road.speed, 2.9f, 3.1f);
        Hit(zone, at + new Vector3(100, 0, 0), 2);
        Assert.Equal(5, s.player.road.speed);

        zone.gameObject.tag = "SlowSpeed";
        zone.transform.position = at;
        Host.Run(2);
        Assert.InRange(s.player.road.speed, 4.9f, 4.98f);
        Hit(zone, at + new Vector3(100, 0, 0), 2);
        Assert.Equal(5, s.player.road.speed);

        // While an incline zone touches the racer, the side animator's flag of the same name is
        // set, and it clears once the zone is moved off.
        foreach (var side in new[] { "InclineLeft", "InclineRight" })
        {
            zone.gameObject.tag = side;
            Hit(zone, at);
            Assert.True(s.player.side.GetBool(side));
            Hit(zone, at + new Vector3(100, 0, 0));
            Assert.False(s.player.side.GetBool(side));
        }
    }

    [Fact]
    public void LapsEndTheRace()
    {
        var s = Race();
        foreach (var bot in s.bots)
            UnityEngine.Object.Destroy(bot.road.gameObject);
        Host.Step();
        Assert.Equal("1/2", s.textLap.text);
        s.Button(true);
        Host.Run(25);
        Assert.Equal("2/2", s.textLap.text);
        Assert.False(s.menu.endPanel.activeSelf);
        // At the end of the second lap the text stays at 2/2, and the end panel opens with the
        // win.
        Host.Run(25);
        Assert.Equal("2/2", s.textLap.text);
        Assert.True(s.menu.endPanel.activeSelf);
        Assert.Equal("You win!", s.textEnd.text);
    }

    [Fact]
    public void ObstacleHitsCostHealth()
    {
        var s = Standing(out Vector3 at);
        var obstacle = Scene.Trigger("Obstacle", at);
        Host.Run(0.1f);
        Assert.Equal(2, s.healthSlider.value);
        Assert.Equal(2, s.hearts.Count(h => h.activeSelf));
        Assert.True(s.hitDust.activeSelf && s.player.horse.GetBool("Fail") && s.playerScript.hitSound.isPlaying);
        Host.Run(2);
        Assert.False(s.hitDust.activeSelf || s.player.horse.GetBool("Fail"));

        // Each Hit waits 0.6 s away, so both hits count and all hearts go out, yet the end panel
        // waits for the 0.4 s that follow.
        Hit(obstacle, at);
        Hit(obstacle, at);
        Assert.Equal(0, s.hearts.Count(h => h.activeSelf));
        Assert.False(s.menu.endPanel.activeSelf);
        Host.Run(0.4f);
        Assert.Equal("You lose", s.textEnd.text);
        Assert.True(s.menu.endPanel.activeSelf);
        Assert.False(s.playerScript.hitSound.isPlaying);
    }

    [Fact]
    public void ReplayGivesHealthBackWithGodMode()
    {
        var s = Standing(out Vector3 at);
        s.playerScript.health = 1;
        var obstacle = Scene.Trigger("Obstacle", at);
        Host.Run(0.5f);
        // Replay closes the end panel, gives all 3 hearts back and turns god mode on for less than
        // 3 s, during which a hit costs nothing.
        s.menu.OnBtnReplay();
        Assert.False(s.menu.endPanel.activeSelf);
        Assert.Equal(3, s.hearts.Count(h => h.activeSelf));
        Assert.True(s.godMode.enabled);
        Hit(obstacle, at);
        Assert.Equal(3, s.playerScript.health);
        Host.Run(3);
        Assert.False(s.godMode.enabled);
        Hit(obstacle, at);
        Assert.Equal(2, s.playerScript.health);
    }

    [Fact]
    public void ScoreModeCountsCheckpoints()
    {
        var s = Standing(out Vector3 at, GameModes.Mode.Score);
        Assert.Equal("Score: 0", s.textScore.text);
        Scene.Trigger("ScoreCheckPoint", at);
        Host.Step();
        Assert.Equal("Score: 1", s.textScore.text);
        s.playerScript.health = 1;
        Scene.Trigger("Obstacle", at);
        Host.Run(0.5f);
        // In Score mode, losing the last heart ends the race as a win with the checkpoints
        // counted.
        Assert.Equal("You win! Score: 1", s.textEnd.text);
    }

    internal static GameObject Arrow(Scene s) => s.arrows.FirstOrDefault(a => a.activeSelf);

    [Fact]
    public void TutorialGuidesTheFirstRun()
    {
        var s = Race();
        Host.Step();
        Assert.Same(s.arrows[0], Arrow(s));
        Assert.True(s.tutorial.blinking.enabled);
        // Each step's action hides its arrow at once, and the next arrow appears half a second
        // later: a swipe toward -x, then one toward +x, then one upward, then the button.
        foreach (var (action, next) in new (Action, int)[] { (() => s.Swipe(-200, 0), 1), (() => s.Swipe(200, 0), 2), (() => s.Swipe(0, 200), 3) })
        {
            action();
            Assert.Null(Arrow(s));
            Host.Run(0.5f);
            Assert.Same(s.arrows[next], Arrow(s));
        }
        s.Button(true);
        Host.Run(0.5f);
        Assert.Null(Arrow(s));
        Assert.True(Tutorial.isDisableTutoial);
        Assert.False(s.tutorial.blinking.enabled);
    }

    [Fact]
    public void DustPuffsArePooled()
    {
        var s = Race();
        // The puffs are found by their TimerDisabler; their number stays the same over the second
        // 10 s while 3 are shown, so the puffs are reused rather than made anew.
        Func<GameObject[]> puffs = () => Host.Objects.Where(o => o.GetComponent<TimerDisabler>() != null).ToArray();
        Host.Run(10.01f);
        int count = puffs().Length;
        Assert.Equal(3, puffs().Count(p => p.activeSelf));
        Host.Run(10);
        Assert.Equal(count, puffs().Length);
        Assert.Equal(3, puffs().Count(p => p.activeSelf));
    }
}
