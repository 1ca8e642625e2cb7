/*
 * Runs single components on the frame loop, each on its own objects, and checks what they change:
 * transforms, cursor state, scenes, particles, drawn textures, line points, animator parameters,
 * audio plays and UnityEvents. Serialized fields are filled by name through Build.Add and events
 * are watched with Counter. Frames of a set length are run, so time-based results can be checked
 * against exact numbers.
 */
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using VELVELIA.AppleTrain;
using Xunit;

/// <summary>Jobs 1 to 15: the scripts that stand on their own, on the engine's frame loop.</summary>
public class ScriptTests : SceneTest
{
    [Fact]
    public void BillboardFacesTheMainCameraFullyOrAboutUpOnly()
    {
        var camera = new GameObject("Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        // Pitching the camera 30° separates the two modes: the full billboard points opposite the
        // camera's forward, tilt included, while the upright one keeps a level forward of -z.
        camera.transform.rotation = Quaternion.Euler(30, 0, 0);
        var full = new GameObject("Full").AddComponent<Billboard>();
        var upright = Build.Add<Billboard>(new GameObject("Upright"), "m_RotateAroundVertical", true);
        Host.Frame(Frame);
        Near(-camera.transform.forward, full.transform.forward);
        Near(new Vector3(0, 0, -1), upright.transform.forward);
    }

    [Fact]
    public void RotateTurnsBySpeedEachFixedStepAboutTheChosenAxes()
    {
        var rotate = Build.Add<Rotate>(new GameObject("Rotor"), "Speed", 2f, "Forward", false, "Up", true);
        Run(0.1f, 0.02f);
        // Run(0.1f, 0.02f) steps five times, and the expected 10° heading is Speed 2 added on each
        // step.
        Assert.Equal(10, Yaw(rotate.transform.forward), 2);
    }

    [Fact]
    public void MoveCarriesTheObjectToThePlaceOverOneSecondEasedAndLooksAtTheTarget()
    {
        var place = new GameObject("Place").transform;
        place.position = new Vector3(0, 0, 10);
        var look = new GameObject("Look").transform;
        look.position = new Vector3(5, 0, 10);
        var move = Build.Add<Move>(new GameObject("Camera"), "PlaceForCamera", place, "LookForCamera", look);
        move.Moving();
        // Five 0.05 s frames make 0.25 s of the move. The expected z of 1.5625 over the 10 m trip
        // is the eased fraction 3t²−2t³ at t = 0.25, that is 0.1875−0.03125 = 0.15625.
        Run(0.25f, 0.05f);
        Near(new Vector3(0, 0, 1.5625f), move.transform.position);
        Run(1, 0.05f);
        Near(place.position, move.transform.position);
        // Seen from the place at (0, 0, 10), the look target at (5, 0, 10) lies along +x.
        Near(Vector3.right, move.transform.forward);
    }

    [Fact]
    public void CollectiblesFireOnceTheCountEqualsTheNeeded()
    {
        var collectibles = Build.Add<Collectibles>(new GameObject("Items"), "_numberOfNeededCollectibles", 2);
        var allFound = Counter(collectibles, "_onAllFound");
        collectibles.Collect();
        // One collect of the two needed must not fire; the second must fire exactly once over the
        // frames that follow.
        Host.Frame(Frame);
        Assert.Equal(0, allFound());
        collectibles.Collect();
        Host.Frame(Frame);
        Host.Frame(Frame);
        Assert.Equal(1, allFound());
    }

    [Fact]
    public void EndFiresOnceAllThreeKeysAreCalledInAnyOrder()
    {
        var end = new GameObject("End").AddComponent<END>();
        var ending = Counter(end, "_onEND");
        end.K3();
        end.K1();
        Host.Frame(Frame);
        Assert.Equal(0, ending());
        end.K2();
        Host.Frame(Frame);
        Host.Frame(Frame);
        Assert.Equal(1, ending());
    }

    [Fact]
    public void MenuFreesAndShowsTheCursor()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        // Adding the component alone is enough for the cursor to be freed and shown.
        new GameObject("Menu").AddComponent<Menu>();
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
    }

    [Fact]
    public void SceneChabgeLoadsTheNamedScene()
    {
        Build.Add<SceneChabge>(new GameObject("Change"), "_name", "Forest").ChangeScene();
        Assert.Equal("Forest", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PlayerFogSphereSpawnsOneSphereKeptOnThePlayerAndResizesAndTintsIt()
    {
        var prefab = new GameObject("Fog");
        var prefabRenderer = prefab.AddComponent<MeshRenderer>();
        var player = new GameObject("Player");
        // fogRadius 2 gives a scale of 4 on each axis, the sphere's diameter, and radius 5 later
        // gives 10.
        var fog = Build.Add<PlayerFogSphere>(player, "fogSpherePrefab", prefab, "fogRadius", 2f, "fogDensity", 0.5f);
        Host.Frame(Frame);
        var sphere = Host.Get<GameObject>(fog, "fogSphere");
        Near(new Vector3(4, 4, 4), sphere.transform.localScale);
        Assert.Equal(0.5f, sphere.GetComponent<Renderer>().material.color.a);
        // The prefab's shared material stays opaque, so the sphere's alpha change lands on its own
        // material rather than on the prefab's.
        Assert.Equal(1f, prefabRenderer.sharedMaterial.color.a);

        player.transform.position = new Vector3(3, 0, 0);
        Host.Frame(Frame);
        Near(player.transform.position, sphere.transform.position);
        fog.SetFogRadius(5);
        // Density 0.5 gives alpha 0.5, while density 2 gives alpha 1, not 2.
        fog.SetFogDensity(2);
        Near(new Vector3(10, 10, 10), sphere.transform.localScale);
        Assert.Equal(1f, sphere.GetComponent<Renderer>().material.color.a);
    }

    [Fact]
    public void SilentHillFogBurstsEveryInterval()
    {
        var particles = new GameObject("Particles").AddComponent<ParticleSystem>();
        Build.Add<SilentHillFog>(particles.gameObject, "fogParticles", particles, "burstInterval", 0.25f);
        Run(0.7f, 0.1f);
        Assert.Equal(150, particles.particleCount);
    }

    [Fact]
    public void SimpleTextureDrawingDrawsBothTexturesAtTheRightEdge()
    {
        RenderTexture top = new(), bottom = new();
        Build.Add<SimpleTextureDrawing>(new GameObject("Views"), "aTextures", new[] { top, bottom });
        Host.Frame(Frame);
        Assert.Equal(new[] { top, bottom }, Graphics.draws.ConvertAll(d => (RenderTexture)d.texture));
        // The second square, at x 1620 and 300 wide, ends at x 1920, the right edge the test name
        // refers to.
        Assert.Equal(new Rect(1620, 302, 300, 300), Graphics.draws[1].rect);
    }

    static SineWaveGenerator Wave(string name, float amplitude)
    {
        var wave = new GameObject(name);
        wave.AddComponent<LineRenderer>();
        return Build.Add<SineWaveGenerator>(wave, "Amplitude", amplitude, "Segments", 5);
    }

    [Fact]
    public void SineWaveDrawsItsSegmentsAndRedrawsWithTheSweptPhase()
    {
        var wave = Wave("Wave", 2);
        Host.Frame(0.25f);
        Assert.Equal(5, wave.LineRenderer.positionCount);
        // After 0.25 s the fourth of five points sits at the full amplitude of 2; UpdateWave(1, 1)
        // then redraws at once, without a frame.
        Near(new Vector3(0.5f, 2, 0), wave.LineRenderer.GetPosition(3));
        wave.UpdateWave(1, 1);
        Near(new Vector3(0, -1, 0), wave.LineRenderer.GetPosition(2));
    }

    [Fact]
    public void WaveControllerTunesWithinLimitsWhileAllowedAndFiresTheMatchOnce()
    {
        var player = Wave("Player", 1);
        var controller = Build.Add<WaveController>(new GameObject("Controller"), "PlayerWave", player, "ReferenceWave", Wave("Reference", 1));
        var matched = Counter(controller, "_onMatch");
        Device.Press(KeyCode.Q);
        Run(1, 0.1f);
        Device.Release(KeyCode.Q);
        // Holding Q for ten 0.1 s frames lowers the amplitude from 1 to its floor of 0.1, and the
        // line's green follows it.
        Assert.Equal(0.1f, player.Amplitude, 4);
        Assert.Equal(0.1f, player.LineRenderer.material.color.g, 3);

        controller.DissAllowInput();
        // While input is disallowed E changes nothing; E stays held, so once input is allowed it
        // raises the amplitude back to match the reference.
        Device.Press(KeyCode.E);
        Run(1, 0.1f);
        Assert.Equal(0.1f, player.Amplitude, 4);
        controller.AllowInput();
        Run(1.5f, 0.1f);
        // The match event fires once, even though E is still held afterwards.
        Assert.Equal(1, matched());
        Assert.True(player.LineRenderer.material.color.g >= controller.MatchThreshold);
    }

    [Fact]
    public void TriggerObjectAnimationSetsTheBoolAndRaisesTheEventOnceTheStateHasPlayedThrough()
    {
        var go = new GameObject("Lever");
        var animator = go.AddComponent<Animator>();
        animator.AddState("On", 0.5f, "switch", true);
        animator.AddState("Off", 0.5f, "switch", false);
        var audio = go.AddComponent<AudioSource>();
        var lever = Build.Add<TriggerObjectAnimation>(go, "_animator", animator, "_audioSource", audio);
        var completed = Counter(lever, "onAnimationComplete");

        lever.ActionTrueWithEvent("On");
        Assert.True(animator.GetBool("switch"));
        // Each state lasts 0.5 s, so the completion event is still pending at 0.4 s and has been
        // raised by 0.7 s.
        Run(0.4f);
        Assert.Equal(0, completed());
        Run(0.3f);
        Assert.Equal(1, completed());
        Assert.False(lever.IsWaitingForAnimation());

        lever.ActionFalseWithEvent("Off");
        // Cancelling the wait means the Off state's completion is never raised, even a full second
        // later.
        lever.CancelAnimationWait();
        Run(1);
        Assert.Equal(1, completed());
        lever.InvokeAnimationEventImmediately();
        Assert.Equal(2, completed());
        lever.ActionTrue();
        Assert.True(animator.GetBool("switch"));
        // Three audio plays are expected across the calls above.
        Assert.Equal(3, audio.playCount);
    }

    static (Door door, Animator animator, AudioSource audio) MakeDoor(bool opened)
    {
        var go = new GameObject("Door");
        var animator = go.AddComponent<Animator>();
        var audio = go.AddComponent<AudioSource>();
        // The helper sets both descriptions and the starting state, so each test only picks opened
        // or closed.
        var door = Build.Add<Door>(go, "_animator", animator, "_audioSource", audio, "_isOpened", opened,
            "_descriptionIfOpened", "Close", "_descriptionIfClosed", "Open");
        return (door, animator, audio);
    }

    [Fact]
    public void DoorTogglesOnEachInteraction()
    {
        var (door, animator, audio) = MakeDoor(false);
        var opening = Counter(door, "_onOpening");
        var closing = Counter(door, "_onClosing");
        // A first frame lets the door apply its starting state before its description is read.
        Host.Frame(Frame);
        Assert.Equal("Open", door.GetDescription());
        door.Interact();
        // Each Interact flips the state, raises the matching event, sets the "opened" bool and
        // swaps the description.
        Assert.Equal((1, 0, true, "Close"), (opening(), closing(), animator.GetBool("opened"), door.GetDescription()));
        door.Interact();
        Assert.Equal((1, 1, false, "Open"), (opening(), closing(), animator.GetBool("opened"), door.GetDescription()));
        Assert.Equal(2, audio.playCount);
    }

    [Fact]
    public void DoorSetOpenStartsOpen()
    {
        var (door, animator, _) = MakeDoor(true);
        Host.Frame(Frame);
        Assert.True(animator.GetBool("opened"));
        Assert.Equal("Close", door.GetDescription());
    }

    [Fact]
    public void InteractablesGiveTheirDescriptionsAndRaiseTheirEvents()
    {
        var trigger = Build.Add<InteractableTrigger>(new GameObject("Trigger"), "_description", "Press");
        var pressed = Counter(trigger, "_onInteract");
        trigger.Interact();
        Assert.Equal(("Press", 1), (trigger.GetDescription(), pressed()));

        var only = Build.Add<OnlyDescription>(new GameObject("Note"), "_description", "A note");
        only.Interact();
        Assert.Equal("A note", only.GetDescription());

        var level = Build.Add<RecursionLevel>(new GameObject("Level"), "_description", "Look closer");
        var entered = Counter(level, "_onEnter");
        Assert.Equal("Look closer", level.GetDescription());
        // SetDescription replaces the text that GetDescription returns, and Interact on a level
        // raises _onEnter.
        level.SetDescription("Again");
        level.Interact();
        Assert.Equal(("Again", 1), (level.GetDescription(), entered()));
    }
}
