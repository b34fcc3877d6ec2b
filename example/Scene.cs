// The host's part of the start: builds the race scene in code, wired the way the scene would wire
// it, and plays the device's touches into it.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A racer: the root that follows the track, the side object, the horse and the tagged object
/// under it.
/// </summary>
public class Rig
{
    public RoadMoving road;
    public Animator side;
    public Animator horse;
    /// <summary>
    /// The SpeedRacing component on the tagged collider object, not a number.
    /// </summary>
    public SpeedRacing speed;
}

public class Scene
{
    /// <summary>
    /// 24 waypoints on a circle of radius 48, 15 degrees apart. Lane is the sideways offset given
    /// to the second bot.
    /// </summary>
    public const int Points = 24;
    public const float Radius = 48;
    public const float Lane = 4;

    public Rig player;
    public Rig[] bots;
    public HorsCharacter character;
    public Player playerScript;
    public Blinking godMode;
    public FinishGame finish;
    public Text textLap, textScore, textEnd;
    public Slider accelSlider, healthSlider;
    public Animator cameraAnimator;
    public GameObject[] hearts, arrows;
    public GameMenu menu;
    public Tutorial tutorial;
    public GameObject hitDust;

    WayPointsManager wayPoints;
    bool held;
    Touch button = new Touch { fingerId = 0, position = new Vector2(900, 100) };

    /// <summary>
    /// A place on the loop; whole numbers are the waypoints.
    /// </summary>
    public static Vector3 Point(float index)
    {
        // Point(0) = (48, 0, 0), and Point(6) = (0, 0, 48) at 90 degrees. Fractional indices fall
        // on the circle between waypoints, which MakeRig uses to find a heading.
        float angle = index * 2 * MathF.PI / Points;
        return new Vector3(Radius * MathF.Cos(angle), 0, Radius * MathF.Sin(angle));
    }

    public static Scene Build(GameModes.Mode mode)
    {
        // Clears objects, pending calls and the clock from any earlier build. The mode is set
        // before any Host.Step, so it is in place when the first step sends Start.
        Host.Reset();
        GameModes.mode = mode;
        var s = new Scene();

        // Built first because MakeRig copies the wayPoints field into each rig.
        s.wayPoints = Make<WayPointsManager>("waypoints");
        s.wayPoints.points = new Transform[Points];
        for (int i = 0; i < Points; i++)
            s.wayPoints.points[i] = Make<Transform>("point " + i, null, Point(i));

        s.menu = Make<GameMenu>("menu");
        s.menu.endPanel = new GameObject("end panel");
        s.menu.endPanel.SetActive(false);
        // The end text is a child of the end panel, so it is hidden with it.
        s.menu.textEnd = s.textEnd = Make<Text>("end text", s.menu.endPanel.transform);
        s.textLap = Make<Text>("lap");
        s.textScore = Make<Text>("score");

        s.tutorial = Make<Tutorial>("tutorial");
        s.arrows = new GameObject[4];
        for (int i = 0; i < 4; i++)
            s.arrows[i] = new GameObject(new[] { "left", "right", "up", "acceleration button" }[i]);
        s.tutorial.goLeftArrow = s.arrows[0];
        s.tutorial.goRightArrow = s.arrows[1];
        s.tutorial.goUpArrow = s.arrows[2];
        s.tutorial.goBtnArrowAcceleration = s.arrows[3];
        // Blinks for 60 seconds of game time, toggling every 0.2 s. Then Blinking shows its target
        // and turns itself off.
        s.tutorial.blinking = s.tutorial.gameObject.AddComponent<Blinking>();
        s.tutorial.blinking.target = new GameObject("tutorial hint");
        s.tutorial.blinking.time = 60;

        // The finish trigger sits at waypoint 0 with radius 6. The racer colliders have radius 1,
        // so they overlap it when their centres are under 7 apart. The player starts at Point(2),
        // about 24.8 away.
        var line = Make<Collider>("finish line", null, Point(0));
        line.isTrigger = true;
        line.radius = 6;
        // Must exist before the rigs are made, because MakeRig copies finish into each
        // SpeedRacing. tutorial and textScore are likewise read there, so they are built above
        // too.
        s.finish = line.gameObject.AddComponent<FinishGame>();
        s.finish.textLap = s.textLap;
        s.finish.maxLap = 2;
        // Chord between neighbours = 2 × 48 × sin(7.5°) ≈ 12.53, so one lap ≈ 24 × 12.53 ≈ 300.7
        // m.
        s.finish.lapMetters = Points * Vector3.Distance(Point(0), Point(1));

        // The player starts at waypoint 2. Bots start at 1 in lane 0 and at 2 in lane 4. The
        // player rig also fills character, godMode, playerScript and hitDust, which later steps
        // read.
        s.player = s.MakeRig("Player", 2, 0);
        s.bots = new[] { s.MakeRig("Bot", 1, 0), s.MakeRig("Bot", 2, Lane) };

        // Tagged hazards at waypoints 8, 12, 16 and 20. The four score checkpoints are parented
        // under one ScoreTriggers object.
        Trigger("Obstacle", Point(8));
        Trigger("SlowSpeed", Point(12));
        Trigger("InclineLeft", Point(16));
        Trigger("InclineRight", Point(20));
        var scoreTriggers = Make<ScoreTriggers>("score triggers");
        foreach (var point in new[] { 4, 10, 18, 22 })
            Trigger("ScoreCheckPoint", Point(point)).transform.parent = scoreTriggers.transform;

        var accel = Make<SliderAcceleration>("acceleration slider");
        accel.speedRacing = s.player.speed;
        s.accelSlider = accel.GetComponent<Slider>();
        var fov = Make<FOVSpeed>("camera");
        s.cameraAnimator = fov.camAnimator = fov.gameObject.AddComponent<Animator>();
        fov.roadMoving = s.player.road;
        // The same Slider read back from the acceleration slider's object goes both to the screen
        // and to FOVSpeed.
        fov.slider = s.accelSlider;

        var health = Make<SliderHealth>("health slider");
        // playerScript is set only by the "Player" MakeRig call, so this must come after it. The
        // health slider's 3 matches the three hearts.
        health.palyer = s.playerScript;
        s.healthSlider = health.GetComponent<Slider>();
        s.healthSlider.maxValue = 3;
        s.healthSlider.value = 3;
        return s;
    }

    /// <summary>
    /// start is a waypoint index (a fraction works), and lane is the sideways offset.
    /// </summary>
    Rig MakeRig(string tag, float start, float lane)
    {
        var rig = new Rig();
        rig.road = Make<RoadMoving>(tag + " rig");
        // The same offset goes to side, horse and collider while the root is still at the origin.
        // The root is moved to its start point only at the end.
        rig.side = Make<Animator>("side", rig.road.transform, new Vector3(lane, 0, 0));
        rig.horse = Make<Animator>("horse", rig.side.transform, new Vector3(lane, 0, 0));
        // Host.Tell walks up from a collider to the nearest object with a Rigidbody and sends
        // trigger messages there as well. That makes the horse's scripts (AIHorse, HorsCharacter,
        // Player's siblings) hear the collider below them.
        rig.horse.gameObject.AddComponent<Rigidbody>();
        var racer = Make<Collider>(tag, rig.horse.transform, new Vector3(lane, 0, 0));
        racer.gameObject.tag = tag;
        racer.radius = 1;
        rig.speed = racer.gameObject.AddComponent<SpeedRacing>();

        rig.road.wayPointsManager = wayPoints;
        rig.road.movingType = RoadMoving.MovingType.FromPerson;
        rig.road.speedRacing = rig.speed;
        rig.road.horceAnimator = rig.horse;
        rig.road.speed = 5;
        rig.road.speedLookAt = 360;
        rig.road.sclaleAnimationSpeed = 0.1f;
        rig.speed.sideAnimator = rig.side;
        rig.speed.roadMoving = rig.road;
        rig.speed.finishGame = finish;
        rig.speed.minSpeed = 5;
        // Bots top out at 14, one below the player's 15.
        rig.speed.maxSpeed = tag == "Bot" ? 14 : 15;
        rig.speed.speedIncPerSecond = 4;
        rig.speed.speedDecPerSecond = 2;
        rig.speed.slowSpeed = 2;
        rig.speed.slowSpeedOnTrigger = 4;
        rig.speed.accelerationSlow = 2;
        rig.speed.forwardRayDistance = 3;
        rig.speed.deltaPositionRay = Vector3.zero;
        rig.speed.showDebugRay = false;

        if (tag == "Bot")
        {
            var ai = rig.horse.gameObject.AddComponent<AIHorse>();
            ai.sideAnimator = rig.side;
            rig.road.AIHorse = ai;
        }
        else
        {
            // Writes Scene fields, so a second "Player" rig would overwrite character, godMode,
            // playerScript, hitDust and hearts.
            character = rig.horse.gameObject.AddComponent<HorsCharacter>();
            character.tutorial = tutorial;
            character.animatorSide = rig.side;
            var controller = rig.horse.gameObject.AddComponent<HorsController>();
            controller.speedRacing = rig.speed;
            // Chained assignment gives sw8 and sh8 both 20.
            controller.sw8 = controller.sh8 = 20;
            rig.road.horsController = controller;

            godMode = rig.horse.gameObject.AddComponent<Blinking>();
            godMode.target = Make<Transform>("horse body", rig.horse.transform).gameObject;
            // Starts off, so the horse body stays shown until something enables it.
            godMode.enabled = false;

            playerScript = racer.gameObject.AddComponent<Player>();
            playerScript.textScore = textScore;
            playerScript.hitSound = new GameObject("hit sound").AddComponent<AudioSource>();
            playerScript.horceAnimator = rig.horse;
            playerScript.godModeblinking = godMode;
            playerScript.dust = hitDust = new GameObject("hit dust");
            hitDust.SetActive(false);
            playerScript.heart = Make<Heart>("hearts");
            // One array shared by Heart and Scene. Heart.SetHealth(2) hides heart 2 only, and
            // Program counts the ones still active.
            hearts = playerScript.heart.hearts = new GameObject[3];
            for (int i = 0; i < 3; i++)
                hearts[i] = new GameObject("heart " + i);

            var puff = new GameObject("dust puff");
            // A template kept inactive, carrying a 3-second TimerDisabler.
            puff.AddComponent<TimerDisabler>().timeDisable = 3;
            puff.SetActive(false);
            // Placed 2 units back on z while the root is still at the origin.
            var dust = Make<Dust>("dust", rig.road.transform, new Vector3(0, 0, -2));
            dust.goDust = puff;
            dust.timeInstantiate = 1;
        }

        rig.road.transform.position = Point(start);
        // Faces the next point along the loop. Going from Point(2) toward Point(3) gives the
        // direction of increasing index.
        rig.road.transform.rotation = Quaternion.LookRotation(Point(start + 1) - Point(start));
        return rig;
    }

    public static Collider Trigger(string tag, Vector3 position)
    {
        // Radius 5 plus a racer's 1: Host.Triggers fires when centres are strictly under 6 apart.
        // Only one side needs isTrigger.
        var trigger = Make<Collider>(tag, null, position);
        trigger.gameObject.tag = tag;
        trigger.isTrigger = true;
        trigger.radius = 5;
        return trigger;
    }

    static T Make<T>(string name, Transform parent = null, Vector3 position = default) where T : Component
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = position;
        // If the new object already has a T, that one is returned instead of a second being added.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>
    /// A one-finger swipe over three frames; while the button is held it is a second finger.
    /// </summary>
    public void Swipe(float dx, float dy)
    {
        // The held button uses finger 0, so a swipe during a hold takes id 1. It starts at (500,
        // 400), away from the button at (900, 100).
        var touch = new Touch { fingerId = held ? 1 : 0, position = new Vector2(500, 400) };
        // Each phase gets its own frame. Touch is a struct changed in place, so Ended keeps the
        // moved position: a right swipe ends at (700, 400). With the frame after the loop, one
        // swipe runs four steps, or 0.08 s.
        foreach (var phase in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended })
        {
            touch.phase = phase;
            if (phase == TouchPhase.Moved)
                touch.position += new Vector2(dx, dy);
            Frame(touch);
        }
        Frame();
    }

    /// <summary>
    /// A finger put on the acceleration button (pressed) or lifted off it; it is on the UI.
    /// </summary>
    public void Button(bool press)
    {
        // held is set before the frame, so a press is in the touch list with phase Began. A
        // release leaves the button out, so that frame has no touches.
        held = press;
        button.phase = TouchPhase.Began;
        if (press)
        {
            // Finger 0 is marked as over the UI before its first frame, so scripts checking the
            // input module can tell it from a swipe.
            EventSystem().pointersOnUI.Add(button.fingerId);
            // Calls the handlers a UI button press would: SpeedRacing's, then the tutorial's.
            player.speed.OnBtnDownAcceleration();
            tutorial.OnClickBtnAcceleration();
        }
        else
        {
            EventSystem().pointersOnUI.Remove(button.fingerId);
            player.speed.OnBtnUpAcceleration();
        }
        Frame();
    }

    static UnityEngine.EventSystems.BaseInputModule EventSystem() =>
        UnityEngine.EventSystems.EventSystem.current.currentInputModule;

    /// <summary>
    /// Runs one frame with these touches beside the held button, then leaves only the button.
    /// </summary>
    void Frame(params Touch[] touches)
    {
        // The held button comes first, then the swipe's touches.
        Input.touches = held ? new[] { button }.Concat(touches).ToArray() : touches;
        Host.Step();
        // After its first frame the button reads Stationary, so later frames, including those of
        // "wait", see it held without a new Began.
        button.phase = TouchPhase.Stationary;
        Input.touches = held ? new[] { button } : new Touch[0];
    }
}
