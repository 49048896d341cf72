// The player's side of the example: each command line is a tap, a key, some waiting, a hit or a look at
// the loaded scenes.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    /// <summary>
    /// NAME [ARG] taps the button that calls NAME(ARG); "key Escape" presses Escape for one frame;
    /// "wait SECONDS" runs frames for that long; "hit TAG" makes the player's car collide with the
    /// object of that tag; "show" prints the loaded scenes.
    /// </summary>
    public static void Run(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        string argument = words.Length > 1 ? words[1] : null;
        if (words[0] == "key" && Enum.TryParse(argument, out KeyCode key))
        {
            Engine.PressKey(key);
            Engine.Frame(Scenes.Step);
        }
        else if (words[0] == "wait" && float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            for (int i = 0; i < Math.Round(seconds / Scenes.Step); i++)
            {
                Engine.Frame(Scenes.Step);
            }
        }
        else if (words[0] == "hit" && argument != null)
        {
            Hit(argument);
        }
        else if (words[0] == "show")
        {
            Show();
        }
        else if (!Tap(words[0], argument))
        {
            Console.WriteLine("Unknown command: " + line);
        }
    }

    /// <summary>
    /// Calls the public method of that name on the first active script that has it, with the argument
    /// as an int where the method takes one, then runs a frame.
    /// </summary>
    static bool Tap(string name, string argument)
    {
        var tap = Engine.Objects.Where(o => o.activeSelf).SelectMany(o => o.GetComponents<MonoBehaviour>())
            .Select(script => (script, method: script.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)))
            .FirstOrDefault(t => t.method != null && t.method.GetParameters().Length == (argument == null ? 0 : 1));
        if (tap.method == null)
        {
            return false;
        }
        Engine.Call(() => tap.method.Invoke(tap.script, argument == null ? null : new[] { Convert.ChangeType(argument, tap.method.GetParameters()[0].ParameterType) }));
        Engine.Frame(Scenes.Step);
        return true;
    }

    static void Hit(string tag)
    {
        PlayModee play = Engine.Objects.Select(o => o.GetComponent<PlayModee>()).FirstOrDefault(p => p != null);
        GameObject car = play?.PoliceCars.FirstOrDefault(c => c.activeSelf);
        GameObject other = GameObject.FindGameObjectWithTag(tag);
        if (car == null || other == null)
        {
            Console.WriteLine("Nothing to hit: " + tag);
            return;
        }
        Engine.Collide(car, other);
        Engine.Frame(Scenes.Step);
    }

    static void Show()
    {
        foreach (GameObject o in Engine.Objects)
        {
            Console.WriteLine(o.name + (o.activeSelf ? " on" : " off") + string.Concat(o.GetComponents<Component>().Select(Describe)));
        }
        Console.WriteLine("timeScale " + Time.timeScale + ", AudioListener.pause " + AudioListener.pause + ", LevelNo " + MainMenuee.LevelNo
            + ", EasyMode " + MainMenuee.EasyMode + ", MediumMode " + MainMenuee.MediumMode + ", HardMode " + MainMenuee.HardMode);
        foreach (var pref in PlayerPrefs.All)
        {
            Console.WriteLine("PlayerPrefs " + pref.Key + " = " + pref.Value);
        }
    }

    static string Describe(Component component)
    {
        switch (component)
        {
            case Text text: return ", text \"" + text.text + "\"";
            case Slider slider: return ", value " + slider.value;
            case Light light: return ", light " + (light.enabled ? "on" : "off");
            case MeshRenderer renderer: return ", emission " + renderer.material.GetColor("_EmissionColor");
            case AudioSource source: return ", volume " + source.volume;
            case Rigidbody body: return ", mass " + body.mass;
            case RCC_CarControllerV3 car: return ", maxspeed " + car.maxspeed + ", engineTorque " + car.engineTorque;
            case RCC_AICarController opponent: return ", maximumSpeed " + opponent.maximumSpeed;
            case RCC_MobileButtons buttons: return ", controller " + buttons.controller;
            default: return "";
        }
    }
}
