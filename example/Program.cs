/*
 * Runs a text-driven session. It resets the host, builds a hall with a door, a painting and a
 * stranger around the player's rig, and wires their events to console output, dialogue and the end
 * fading. Each input line then sets the held keys, the mouse movement and a frame count. Those
 * frames run at 1/60 s each, and changes to the aim, the dialogue line and the scene name are
 * printed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using VELVELIA.AppleTrain;
using Yarn.Unity;

namespace Example
{
    /// <summary>
    /// The start: does the host's part on the engine stand-in. It builds a small scene of the game's own classes,
    /// then reads lines of input, each naming the keys held (and mouse=dx,dy for the mouse's movement each frame)
    /// and a number of frames, runs those frames and prints what the player sees.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // NewScene clears objects, coroutines, input and time, so it must come before anything
            // is built.
            Host.NewScene("Hall");
            Build.Block("Ground", new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40));
            // door.yarn is read from the program's own folder. If the file is absent, ReadAllText
            // throws before any frame runs.
            var project = new YarnProject(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "door.yarn")));
            var rig = new Rig(new Vector3(0, 1, 0), project);
            Build.Add<DialogueEventTrigger>(new GameObject("Dialogue events"), "dialogueRunner", rig.Runner)
                .onDialogueEnd.AddListener(() => rig.Player.StartEndFading("The end"));

            var doorObject = Build.Block("Door", new Vector3(0, 1, 5), new Vector3(1.2f, 2, 0.2f));
            var door = Build.Add<Door>(doorObject, "_animator", doorObject.AddComponent<Animator>(),
                "_audioSource", doorObject.AddComponent<AudioSource>(),
                "_descriptionIfOpened", "Close the door", "_descriptionIfClosed", "Open the door");
            Host.Get<UnityEvent>(door, "_onOpening").AddListener(() => Console.WriteLine("[door] opened"));
            Host.Get<UnityEvent>(door, "_onClosing").AddListener(() => Console.WriteLine("[door] closed"));

            Build.Add<OnlyDescription>(Build.Block("Painting", new Vector3(2.5f, 1.5f, 4.5f), new Vector3(1.5f, 1.5f, 1.5f)),
                "_description", "A painting of an apple train");
            var stranger = Build.Add<InteractableTrigger>(Build.Block("Stranger", new Vector3(-2.5f, 1, 4.5f), new Vector3(1.5f, 2, 1.5f)),
                "_description", "Talk to the stranger");
            Host.Get<UnityEvent>(stranger, "_onInteract").AddListener(() => rig.Player.StartDialogue("Stranger"));

            // aim starts as null, so the first frame always prints it. line starts empty, so
            // nothing prints until text appears. scene starts as the current name, so only a
            // change prints.
            string aim = null, line = "", scene = SceneManager.GetActiveScene().name;
            for (string input; (input = Console.ReadLine()) != null;)
            {
                int frames = 1;
                Vector2 mouse = Vector2.zero;
                var keys = new List<KeyCode>();
                // For "w mouse=5,0 30", W is held and the mouse moves by (5, 0) in each of 30
                // frames. The last number given wins, and "-" stands for no key. Any other word
                // must be a KeyCode name in any case, or Enum.Parse throws.
                foreach (var word in input.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                {
                    if (int.TryParse(word, out var count)) frames = count;
                    else if (word.StartsWith("mouse="))
                    {
                        var xy = word[6..].Split(',');
                        mouse = new Vector2(float.Parse(xy[0]), float.Parse(xy[1]));
                    }
                    else if (word != "-") keys.Add(Enum.Parse<KeyCode>(word, true));
                }
                // Keys go down before the first frame and up after the last, so a key-down action
                // fires only in the first of the frames.
                keys.ForEach(Device.Press);
                for (int i = 0; i < frames; i++)
                {
                    // mouseDelta is set every frame because the end of each frame clears it.
                    Device.mouseDelta = mouse;
                    Host.Frame(1 / 60f);
                    Show("aim", ref aim, rig.Description.text == "" ? "nothing" : rig.Description.text);
                    Show("line", ref line, rig.Line.text);
                    Show("scene", ref scene, SceneManager.GetActiveScene().name);
                }
                keys.ForEach(Device.Release);
            }
        }

        static void Show(string what, ref string shown, string now)
        {
            if (now != shown) Console.WriteLine($"[{what}] {now}");
            shown = now;
        }
    }
}
