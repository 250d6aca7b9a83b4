using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the host's part that Unity would: builds the scenes and runs their frames from typed lines.
/// A line names the keys held for one frame and may end with a number of frames to repeat it; an
/// empty line is one idle frame; "click NAME [ARG]" calls a script's public method as a button
/// would; "show" prints what the screen would show.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        Console.SetOut(new CollapsingWriter(Console.Out));
        Scenes.Register();
        Host.Load("Menu");
        string line;
        while (!Host.quit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 0 && words[0] == "show")
                Show();
            else if (words.Length > 1 && words[0] == "click")
                Click(words[1], words.Length > 2 ? words[2] : null);
            else
                Press(words);
        }
        Console.Out.Flush();
    }

    static void Press(string[] words)
    {
        int frames = 1;
        var keys = new List<KeyCode>();
        foreach (string word in words)
        {
            if (int.TryParse(word, out int count)) frames = count;
            else if (Enum.TryParse(word, true, out KeyCode key)) keys.Add(key);
            else Console.WriteLine("Unknown key: " + word);
        }
        Host.Hold(keys.ToArray());
        Host.Step(frames);
    }

    // Calls NAME on the first script of an active object that has it, then runs the frame it falls in.
    static void Click(string name, string arg)
    {
        var target = Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>())
            .Select(script => (script, method: script.GetType().GetMethods().FirstOrDefault(m => m.Name == name && m.DeclaringType == script.GetType())))
            .FirstOrDefault(t => t.method != null);
        if (target.method == null)
        {
            Console.WriteLine("No script here has " + name);
            return;
        }
        try
        {
            target.method.Invoke(target.script, target.method.GetParameters().Select(p => Parse(p.ParameterType, arg)).ToArray());
        }
        catch (Exception e)
        {
            Console.WriteLine("click " + name + " failed: " + (e.InnerException ?? e).Message);
        }
        Host.Hold();
        Host.Step();
    }

    static object Parse(Type type, string arg)
    {
        if (type == typeof(Vector3))
        {
            float[] xyz = arg.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(xyz[0], xyz[1], xyz[2]);
        }
        return type.IsEnum ? Enum.Parse(type, arg, true) : Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }

    static void Show()
    {
        Console.WriteLine($"--- scene {Host.loadedScene}, time {Time.time:F2} s, time scale {Time.timeScale}, cursor {(Cursor.visible ? "shown" : "hidden")} {Cursor.lockState}");
        foreach (var go in Host.objects.Where(g => g.activeInHierarchy))
        {
            var parts = new List<string> { go.name + " " + go.transform.position };
            var text = go.GetComponent<TMP_Text>();
            if (text != null) parts.Add("\"" + text.text + "\"");
            var image = go.GetComponent<Image>();
            if (image != null) parts.Add($"alpha {image.color.a:F2}");
            var light = go.GetComponent<Light>();
            if (light != null) parts.Add(light.enabled ? $"light {light.intensity:F2}" : "light off");
            foreach (var audio in go.GetComponents<AudioSource>().Where(a => a.isPlaying))
                parts.Add($"playing {audio.clip?.name ?? "sound"} (pitch {audio.pitch:F2}, volume {audio.volume:F2})");
            Console.WriteLine("  " + string.Join("  ", parts));
        }
    }

    /// <summary>
    /// Prints a line said again and again once, with a count, as the editor's console collapses
    /// them.
    /// </summary>
    class CollapsingWriter : TextWriter
    {
        readonly TextWriter output;
        string last;
        int repeats;

        public CollapsingWriter(TextWriter output) => this.output = output;
        public override Encoding Encoding => output.Encoding;

        public override void WriteLine(string value)
        {
            if (value == last)
            {
                repeats++;
                return;
            }
            Flush();
            output.WriteLine(last = value);
        }

        public override void Flush()
        {
            if (repeats > 0) output.WriteLine($"  (and {repeats} more times)");
            repeats = 0;
            output.Flush();
        }
    }
}
