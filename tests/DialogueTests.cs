using System;
using System.IO;
using Example;
using UnityEngine;
using VELVELIA.AppleTrain;
using Xunit;
using Yarn.Unity;

/// <summary>Jobs 20 and 27 to 30: dialogues on the Yarn Spinner replacement, and the start.</summary>
public class DialogueTests : SceneTest
{
    [Fact]
    public void DialogueLocksTheControlsSkipHurriesThenAdvancesAndTheEndUnlocks()
    {
        Build.Block("Ground", new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100));
        var rig = new Rig(new Vector3(0, 1, 0), new YarnProject("title: Talk\n---\nA: Hello there.\nB: Bye.\n===\n"));
        var pressed = Counter(Build.Add<InteractableTrigger>(Build.Block("Button", new Vector3(0, 1.6f, 2), Vector3.one)), "_onInteract");
        Host.Frame(Frame);
        rig.Player.StartDialogue("Talk");
        // W and a mouse move are held during the dialogue; the position and yaw checks below show
        // that neither moved nor turned the body.
        Device.Press(KeyCode.W);
        Device.mouseDelta = new Vector2(20, 0);
        Run(0.2f);
        Tap(KeyCode.E);
        Assert.Equal(0, pressed());
        Assert.InRange(rig.Body.transform.position.z, -0.01f, 0.01f);
        Assert.InRange(Yaw(rig.Body.transform.forward), -6f, 6f);
        Assert.Equal("A: Hello there.", rig.Line.text);
        // The line has 15 characters, so any count from 1 to 14 means typing has begun but not
        // finished after 0.2 seconds.
        Assert.InRange(rig.Line.maxVisibleCharacters, 1, 14);

        // While the line is still typing, the first Space only hurries it, so all 15 characters
        // show and the line stays.
        Tap(KeyCode.Space);
        Assert.Equal(15, rig.Line.maxVisibleCharacters);
        // The line is now whole, so this Space moves on to the next line.
        Tap(KeyCode.Space);
        Assert.Equal("B: Bye.", rig.Line.text);
        // The first Space hurries "B: Bye."; the second passes the last line and ends the
        // dialogue.
        Tap(KeyCode.Space);
        Tap(KeyCode.Space);
        Assert.False(rig.Runner.IsDialogueRunning);
        Run(0.5f);
        Assert.True(rig.Body.transform.position.z > 0.5f);
        Tap(KeyCode.E);
        Assert.Equal(1, pressed());

        // In this mode walking still works, but E still reaches no button, so the count stays at
        // 1.
        rig.Player.StartDialogueButCanMove("Talk");
        var walking = rig.Body.transform.position;
        Run(0.5f);
        Tap(KeyCode.E);
        Assert.Equal(1, pressed());
        Assert.True(rig.Body.transform.position.z > walking.z + 1);
    }

    [Fact]
    public void EndDialogueRaisesTheEventLogsByParameterAndGoesWithTheTrigger()
    {
        var lonely = new GameObject("Trigger").AddComponent<DialogueEventTrigger>();
        // With no DialogueRunner in the scene, the trigger logs an error on its first frame.
        Assert.Contains("DialogueRunner not found!", Logged(() => Host.Frame(Frame)));
        UnityEngine.Object.Destroy(lonely.gameObject);

        var runner = Build.Add<DialogueRunner>(new GameObject("Runner"), "yarnProject",
            new YarnProject("title: End\n---\n<<end_dialogue Success>>\n<<end_dialogue>>\n<<end_dialogue later>>\n===\n"));
        var trigger = new GameObject("Trigger").AddComponent<DialogueEventTrigger>();
        int ended = 0;
        trigger.onDialogueEnd.AddListener(() => ended++);
        Host.Frame(Frame);
        // The node has only commands, and StartCoroutine runs to its first yield at once, so all
        // three end_dialogue calls finish before StartDialogue returns: one with Success, one with
        // no argument (the parameter's default) and one with "later".
        var log = Logged(() => runner.StartDialogue("End"));
        Assert.Equal(3, ended);
        Assert.Contains("Успешное завершение диалога!", log);
        Assert.Contains("Завершение диалога с параметром: later", log);

        UnityEngine.Object.Destroy(trigger.gameObject);
        // Destroying the trigger removes its handler, so the command goes unhandled and is logged
        // by name, and the count stays at 3.
        Assert.Contains("end_dialogue", Logged(() => runner.StartDialogue("End")));
        Assert.Equal(3, ended);
    }

    [Fact]
    public void SettingAYarnBoolByDialogueOrSetterRaisesTheWatchersEvent()
    {
        var go = new GameObject("Dialogue");
        // The object stays inactive while its components are added, so none wakes until
        // SetActive(true), after every field is given.
        go.SetActive(false);
        var storage = go.AddComponent<InMemoryVariableStorage>();
        var runner = Build.Add<DialogueRunner>(go, "yarnProject", new YarnProject("title: Open\n---\n<<set $door to true>>\n===\n"),
            "VariableStorage", storage);
        var watcher = Build.Add<DialogueTrigger>(go, "_storage", storage, "_variableName", "$door");
        var setter = Build.Add<VariableStorageSetter>(go, "_storage", storage);
        go.SetActive(true);
        var (setTrue, setFalse) = (Counter(watcher, "_onVariableSetTrue"), Counter(watcher, "_onVariableSetFalse"));
        Host.Frame(Frame);
        setter.SetBoolFalse("$door");
        runner.StartDialogue("Open");
        // The setter gives the false event and the dialogue's set command the true one.
        Assert.Equal((1, 1), (setTrue(), setFalse()));
        setter.SetBoolTrue("$door");
        // $window is not the watched name, so only the $door call counts.
        setter.SetBoolTrue("$window");
        Assert.Equal((2, 1), (setTrue(), setFalse()));
    }

    [Fact]
    public void TypewriterPlaysItsSoundForEachAppearingCharacter()
    {
        var rig = new Rig(Vector3.zero, new YarnProject("title: Hi\n---\nHello\n===\n"));
        rig.Player.StartDialogue("Hi");
        Run(0.1f);
        Assert.InRange(rig.TypingSound.playCount, 1, 4);
        Assert.Equal(rig.Line.maxVisibleCharacters, rig.TypingSound.playCount);
        Run(0.2f);
        // "Hello" has 5 characters, one sound each once the line is whole.
        Assert.Equal(5, rig.TypingSound.playCount);
    }

    [Fact]
    public void TheStartWalksToTheDoorOpensItAndTalksThroughTheDialogue()
    {
        // Program.Main reads this script from the console; the test checks only the lines it
        // prints.
        Console.SetIn(new StringReader("- 30\nW 25\n- 90\nE\n- 10\nmouse=-1,0 9\n- 200\nE\n- 30\nSpace\n- 5\nSpace\n- 60\nSpace\n- 5\nSpace\n- 30\nReturn\n"));
        var shown = Logged(Program.Main);
        foreach (var expected in new[] { "[aim] Open the door", "[door] opened", "[aim] Close the door", "[aim] Talk to the stranger",
            "[line] Stranger: You found the door.", "[line] Stranger: Press E on it to open it.", "Успешное завершение диалога!", "[scene] Menu" })
            Assert.Contains(expected, shown);
    }
}
