// The start: does the host's part for the scripts in src/. It builds the race scene for the mode
// given (SinglePlayer or Score), then reads one device command a line and prints what the screen
// shows after it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

var mode = GameModes.Mode.SinglePlayer;
if (args.Length > 0 && !(Enum.TryParse(args[0], true, out mode) && Enum.IsDefined(mode)))
{
    Console.Error.WriteLine("The mode is SinglePlayer or Score.");
    return 1;
}
var scene = Scene.Build(mode);
Console.WriteLine($"{mode}: commands are left, right, up, accel, release, replay and wait SECONDS");

string line;
while ((line = Console.ReadLine()) != null)
{
    // Lower-cased and split on spaces with empty entries dropped, so "  WAIT  2 " becomes ["wait",
    // "2"].
    var words = line.Trim().ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;
    switch (words[0])
    {
        // Each direction is a 200-pixel move that Scene.Swipe plays as a one-finger touch over
        // several frames: negative x for left, positive x for right, positive y for up.
        case "left": scene.Swipe(-200, 0); break;
        case "right": scene.Swipe(200, 0); break;
        case "up": scene.Swipe(0, 200); break;
        case "accel": scene.Button(true); break;
        case "release": scene.Button(false); break;
        case "replay": scene.menu.OnBtnReplay(); break;
        // "wait" needs exactly one number, read with the invariant culture so "0.5" parses in any
        // locale. A bad number falls to the default case. With fixedDeltaTime 0.02, "wait 1" runs
        // 50 frames.
        case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds):
            Host.Run(seconds);
            break;
        default:
            Console.WriteLine($"unknown command: {line.Trim()}");
            // continue skips the screen line, so an unknown command changes nothing and prints
            // only the message.
            continue;
    }
    Console.WriteLine(Screen(scene));
}
return 0;

static string Screen(Scene s)
{
    var shown = new List<string> { $"t={Time.time:0.00}s" };
    // Empty lap or score texts are left out of the line.
    shown.AddRange(new[] { s.textLap.text, s.textScore.text }.Where(text => text != ""));
    var racers = new[] { ("you", s.player) }.Concat(s.bots.Select((bot, i) => ($"bot{i + 1}", bot)));
    // A racer whose root object is no longer in Host.Objects is left out.
    foreach (var (name, rig) in racers.Where(r => Host.Objects.Contains(r.Item2.road.gameObject)))
    {
        // Lists only the side animator's flags that are true. GetBool gives false for a name never
        // set.
        var flags = new[] { "Left", "Right", "Jump", "InclineLeft", "InclineRight" }.Where(rig.side.GetBool);
        shown.Add($"{name} {rig.road.speed:0.0} m/s {rig.road.countMetres:0} m anim {rig.horse.speed:0.00} [{string.Join(" ", flags)}]");
    }
    shown.Add($"health {s.healthSlider.value:0} hearts {s.hearts.Count(h => h.activeSelf)}{(s.player.horse.GetBool("Fail") ? " Fail" : "")}");
    shown.Add($"accel slider {s.accelSlider.value:0.0} camera Speed {s.cameraAnimator.GetFloat("Speed"):0.00}");
    // Gives the first active arrow in left, right, up, button order, or "none".
    var arrow = s.arrows.FirstOrDefault(a => a.activeSelf);
    shown.Add($"arrow {arrow?.name ?? "none"}, tutorial blinking {(s.tutorial.blinking.enabled ? "on" : "off")}, god mode {(s.godMode.enabled ? "on" : "off")}");
    if (s.menu.endPanel.activeSelf)
        shown.Add("end: " + s.textEnd.text);
    // Counts active objects carrying a TimerDisabler. The dust puff built in Scene starts
    // inactive, so it counts only once something activates it.
    shown.Add($"dust {Host.Objects.Count(o => o.activeSelf && o.GetComponent<TimerDisabler>() != null)}");
    return string.Join(" | ", shown);
}
