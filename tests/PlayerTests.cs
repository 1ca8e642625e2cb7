/*
 * Drives full player rigs on a ground block through keyboard and mouse, and checks aim feedback,
 * looking, walking, interacting and the end fade. Levels builds a chain of rigs, each with a
 * screen whose interaction asks one RecursionController to fly the camera into the next level. The
 * recursion and code pad tests run on that chain, and the QTE test runs on a bare controller.
 * Frames are run between inputs, so each expectation also fixes timing.
 */
using System.Collections.Generic;
using Example;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using VELVELIA.AppleTrain;
using Xunit;

/// <summary>Jobs 16 to 19, 21 and 24 to 26: the player's rig, the recursion levels, the code pad and the QTE.</summary>
public class PlayerTests : SceneTest
{
    static Rig PlayerOnGround()
    {
        Build.Block("Ground", new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100));
        return new Rig(new Vector3(0, 1, 0));
    }

    static (bool cross, bool dot, string text) Crosshair(Rig rig) =>
        (rig.CrossInteraction.activeSelf, rig.CrossDot.activeSelf, rig.Description.text);

    [Fact]
    public void AimShowsTheCrossForAnInteractableTheDotForADescriptionAndNothingWhileLocked()
    {
        var rig = PlayerOnGround();
        var target = Build.Block("Button", new Vector3(0, 1.6f, 2), Vector3.one);
        Build.Add<InteractableTrigger>(target, "_description", "Press");
        Host.Frame(Frame);
        Assert.Equal((true, false, "Press"), Crosshair(rig));
        // Moved to 10 m, the button is out of reach, so only the dot shows and the text empties.
        target.transform.position = new Vector3(0, 1.6f, 10);
        Host.Frame(Frame);
        Assert.Equal((false, true, ""), Crosshair(rig));
        Build.Add<OnlyDescription>(Build.Block("Note", new Vector3(0, 1.6f, 2), Vector3.one), "_description", "A note");
        Host.Frame(Frame);
        Assert.Equal((false, true, "A note"), Crosshair(rig));
        // Starting the end fade locks the player: both marks hide while the last description text
        // is left as it was.
        rig.Player.StartEndFading("");
        Host.Frame(Frame);
        Assert.Equal((false, false, "A note"), Crosshair(rig));
    }

    [Fact]
    public void MouseTurnsTheBodyAndTiltsTheHeadWithinTheLimitSmoothedWithSway()
    {
        var rig = PlayerOnGround();
        Device.mouseDelta = new Vector2(6, 0);
        Host.Frame(Frame);
        // One frame of a 6-unit sideways delta barely moves the heading, while four seconds reach
        // 25–35°, so turning is smoothed.
        Assert.InRange(Yaw(rig.Body.transform.forward), -6f, 10f);
        Run(4);
        Assert.InRange(Yaw(rig.Body.transform.forward), 25f, 35f);
        Device.mouseDelta = new Vector2(0, 100);
        Run(6);
        // A forward y of 0.93 to 0.99 is a pitch of about 68° to 82°, so the upward tilt stops
        // short of straight up.
        Assert.InRange(rig.Camera.transform.forward.y, 0.93f, 0.99f);
        var looking = rig.Camera.transform.forward;
        Run(1);
        Assert.NotEqual(looking, rig.Camera.transform.forward);
    }

    [Fact]
    public void WasdWalksAlongTheFacingAndSlowsToAStopWhenLetGo()
    {
        var rig = PlayerOnGround();
        var body = rig.Body.transform;
        Device.Press(KeyCode.W);
        Run(1);
        Device.Release(KeyCode.W);
        var walked = body.position;
        Assert.True(walked.z > 2 && walked.x < 1 && walked.x > -1, $"walked to {walked}");
        Run(0.2f);
        Assert.True(body.position.z > walked.z + 0.1f);
        Run(3);
        var stopped = body.position;
        Run(1);
        Near(stopped, body.position, 0.01f);
        Device.Press(KeyCode.D);
        Run(1);
        Assert.True(body.position.x > stopped.x + 2);
    }

    [Fact]
    public void InteractKeyInteractsWithTheAimedObjectWhileAllowed()
    {
        PlayerOnGround();
        var trigger = Build.Add<InteractableTrigger>(Build.Block("Button", new Vector3(0, 1.6f, 2), Vector3.one));
        var pressed = Counter(trigger, "_onInteract");
        Host.Frame(Frame);
        Tap(KeyCode.E);
        Assert.Equal(1, pressed());
        // End fading disables interaction, so a second E on the same aimed button must not raise
        // the event.
        Object.FindObjectOfType<PlayerController>().StartEndFading("");
        Tap(KeyCode.E);
        Assert.Equal(1, pressed());
    }

    [Fact]
    public void SceneUnfadesAtStartAndTheEndFadesInTheTextLockedUntilReturnToMenu()
    {
        var rig = PlayerOnGround();
        Run(0.1f);
        Assert.InRange(rig.FadeImage.color.a, 0.9f, 0.99f);
        Run(4);
        Assert.True(rig.FadeImage.color.a <= 0);
        // Before the end, Return does nothing: the active scene keeps the test-class name that
        // SceneTest gave it.
        Tap(KeyCode.Return);
        Assert.Equal(nameof(PlayerTests), SceneManager.GetActiveScene().name);
        var standing = rig.Body.transform.position;
        rig.Player.StartEndFading("The end");
        Assert.Equal("The end", rig.FadeText.text);
        Device.Press(KeyCode.W);
        Run(1.1f);
        Assert.True(rig.FadeImage.color.a >= 1);
        Near(standing, rig.Body.transform.position, 0.01f);
        Tap(KeyCode.Return);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    /// <summary>Levels a hundred metres apart, each with its own rig and a screen in front that enters the next.</summary>
    static (RecursionController controller, List<RecursionLevel> levels, Rig[] rigs, Animator animator) Levels(int count)
    {
        Build.Block("Ground", new Vector3(0, -0.5f, 0), new Vector3(1000, 1, 20));
        var animator = new GameObject("Animator").AddComponent<Animator>();
        var holder = new GameObject("Recursion");
        // The holder stays inactive until the controller's fields are set and its level list is
        // filled, so its Awake and OnEnable see a complete setup.
        holder.SetActive(false);
        var controller = Build.Add<RecursionController>(holder, "_animator", animator, "_param", "inside");
        var levels = Host.Get<List<RecursionLevel>>(controller, "_allLvls");
        var rigs = new Rig[count];
        for (int i = 0; i < count; i++)
        {
            var rig = rigs[i] = new Rig(new Vector3(100 * i, 1, 0));
            if (i > 0)
            {
                // Only the first rig starts in control; the others keep their player, camera
                // controller and GUI off until entered.
                rig.Player.enabled = rig.CameraController.enabled = false;
                rig.Gui.gameObject.SetActive(false);
            }
            var screen = Build.Block("Screen", new Vector3(100 * i, 1.6f, 2), Vector3.one);
            // PlaceForCamera, offset -0.5 along z from the screen, is where the entering camera is
            // expected to stop, looking at the screen.
            var level = Build.Add<RecursionLevel>(screen, "Player", rig.Player, "GUI", rig.Gui.gameObject, "CameraController",
                rig.CameraController, "PlaceForCamera", Build.Child(screen, "Place", new Vector3(0, 0, -0.5f)).transform, "Camera", rig.Camera);
            Host.Get<UnityEvent>(level, "_onEnter").AddListener(controller.EnterNewLevel);
            levels.Add(level);
        }
        holder.SetActive(true);
        Host.Frame(Frame);
        return (controller, levels, rigs, animator);
    }

    [Fact]
    public void RecursionFliesTheCameraIntoTheNextLevelAndEscapeFliesBack()
    {
        var (controller, levels, rigs, animator) = Levels(3);
        animator.SetBool("inside", true);
        var camera = rigs[0].Camera.transform;
        Tap(KeyCode.E);
        Assert.False(rigs[0].Player.enabled || rigs[0].CameraController.enabled || rigs[0].Gui.gameObject.activeSelf);
        Run(0.5f);
        Assert.InRange(camera.position.z, 0.2f, 1.3f);
        Run(0.6f);
        Near(levels[0].PlaceForCamera.position, camera.position);
        Near((levels[0].transform.position - camera.position).normalized, camera.forward);
        Assert.Equal(1, controller.CurrentLvl);
        Assert.True(rigs[1].Player.enabled && rigs[1].CameraController.enabled && rigs[1].Gui.gameObject.activeSelf);

        // Escape disables level 1 at once, and after another 1.1 s the camera is back at its
        // original position with level 0 in control.
        Tap(KeyCode.Escape);
        Assert.False(rigs[1].Player.enabled || rigs[1].Gui.gameObject.activeSelf || animator.GetBool("inside"));
        Run(1.1f);
        Assert.Equal(0, controller.CurrentLvl);
        Near(levels[0].OriginalCameraPosition, camera.position);
        Assert.True(rigs[0].Player.enabled && rigs[0].CameraController.enabled);

        Tap(KeyCode.E);
        Run(0.3f);
        // Stopping the flight 0.3 s in must freeze the camera where it is and leave the level at
        // 0.
        controller.StopCameraMovement();
        var halted = camera.position;
        Run(1.5f);
        Near(halted, camera.position);
        Assert.Equal(0, controller.CurrentLvl);
    }

    [Fact]
    public void CodePadAtLevelFourTakesThreeDigitsShakesOffAWrongCodeAndAcceptsTheRightOne()
    {
        var (controller, _, _, _) = Levels(5);
        var pad = new GameObject("Pad");
        pad.SetActive(false);
        var input = Build.Add<SimpleCodeInput>(pad, "_recursionController", controller, "correctCode", "427");
        for (int i = 0; i < 3; i++) input.slots[i] = Build.Child(pad, "Slot").AddComponent<TextMeshProUGUI>();
        var correct = Counter(input, "_onCorrectEnter");
        pad.SetActive(true);
        string Slots() => string.Concat(System.Array.ConvertAll(input.slots, s => s.text));

        // At level 0 a digit is ignored; the four E taps below climb to level 4, where the pad
        // takes input.
        Tap(KeyCode.Alpha4);
        Assert.Equal("", Slots());
        for (int level = 1; level <= 4; level++)
        {
            Tap(KeyCode.E);
            Run(1.1f);
        }
        Assert.Equal(4, controller.CurrentLvl);

        Tap(KeyCode.Alpha4);
        Tap(KeyCode.Keypad9);
        Tap(KeyCode.Backspace);
        Assert.Equal("4??", Slots());
        Tap(KeyCode.Alpha1);
        Tap(KeyCode.Alpha2);
        Tap(KeyCode.Backspace);
        // The third digit completes "412", which is checked at once, so the Backspace right after
        // it no longer erases anything.
        Assert.Equal("412", Slots());
        // A wrong code moves the first slot off zero; 1.1 s later the slots are cleared to "???",
        // white and back at zero.
        Assert.NotEqual(Vector3.zero, input.slots[0].transform.position);
        Run(1.1f);
        Assert.Equal(("???", Color.white, Vector3.zero), (Slots(), input.slots[0].color, input.slots[0].transform.position));

        Tap(KeyCode.Alpha4);
        Tap(KeyCode.Alpha2);
        Tap(KeyCode.Alpha7);
        Tap(KeyCode.Backspace);
        Tap(KeyCode.Alpha7);
        // "427" is accepted on its third digit; the Backspace and extra 7 afterwards leave the
        // success count at 1 and the last slot green.
        Assert.Equal((1, Color.green), (correct(), input.slots[2].color));
    }

    [Fact]
    public void QtePromptsAfterTheWaitSucceedsOnCAtLevelZeroElseFailsUntilEnded()
    {
        var recursion = new GameObject("Recursion").AddComponent<RecursionController>();
        // Equal minimum and maximum waits make the prompt appear about 1 s after starting, and it
        // stays open for 0.5 s.
        var qte = Build.Add<QTE>(new GameObject("QTE"), "_minTimeBetweenEvents", 1f, "_maxTimeBetweenEvents", 1f,
            "_eventDuration", 0.5f, "_recursionController", recursion);
        var success = Counter(qte, "_qteSuccess");
        var fail = Counter(qte, "_qteFail");
        qte.StartQTEs();
        Run(0.9f);
        Assert.False(qte.IsQteActive());
        Run(0.2f);
        Assert.True(qte.IsQteActive());
        Tap(KeyCode.C);
        Assert.Equal((1, 0, false), (success(), fail(), qte.IsQteActive()));

        // At level 1 the C key is ignored, so the next prompt stays open until its 0.5 s run out
        // and counts as a fail.
        recursion.CurrentLvl = 1;
        Run(1.05f);
        Tap(KeyCode.C);
        Assert.True(qte.IsQteActive());
        Run(0.5f);
        Assert.Equal((1, 1), (success(), fail()));
        qte.EndQTEs();
        Run(5);
        Assert.Equal((1, 2, false), (success(), fail(), qte.IsQteActive()));

        // Restarting 0.7 s in must begin a fresh wait; 1.6 s after the restart leaves room for the
        // 1 s wait and the 0.5 s window, and fails are expected to reach 3.
        qte.StartQTEs();
        Run(0.7f);
        qte.EndQTEs();
        qte.StartQTEs();
        Run(1.6f);
        Assert.Equal(3, fail());
    }
}
