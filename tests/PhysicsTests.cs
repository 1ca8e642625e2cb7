/*
 * Checks a trigger volume, a hoverable menu item, a forward ray detector and a character mover
 * against physics queries and the frame loop. Each test places blocks, cameras and components in
 * code and moves transforms or input directly. It then runs frames so the physics step and updates
 * see each change before anything is asserted.
 */
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using VELVELIA.AppleTrain;
using Xunit;

/// <summary>Jobs 22 and 23, and the detection and movement halves of 16 and 18, on the physics stand-in.</summary>
public class PhysicsTests : SceneTest
{
    [Fact]
    public void AreaTriggerFiresEachTimeAColliderEnters()
    {
        // The 2 m cube spans -1 to 1 on each axis, so the unit visitor is outside it at x 5 and
        // inside it at the origin.
        var area = Build.Block("Area", Vector3.zero, new Vector3(2, 2, 2));
        area.GetComponent<BoxCollider>().isTrigger = true;
        var entered = Counter(area.AddComponent<AreaTrigger>(), "_onEnter");
        var visitor = Build.Block("Visitor", new Vector3(5, 0, 0), Vector3.one).transform;
        Run(0.1f);
        visitor.position = Vector3.zero;
        Run(0.1f);
        Assert.Equal(1, entered());
        // Leaving and coming back must count as a second entry rather than be ignored as a repeat.
        visitor.position = new Vector3(5, 0, 0);
        Run(0.1f);
        visitor.position = Vector3.zero;
        Run(0.1f);
        Assert.Equal(2, entered());
    }

    static (GameObject label, Light light, AudioSource enter, AudioSource click) MenuItem(string flag)
    {
        var item = Build.Block("Item", Vector3.zero, Vector3.one);
        var label = new GameObject("Label");
        var light = item.AddComponent<Light>();
        AudioSource enter = item.AddComponent<AudioSource>(), click = item.AddComponent<AudioSource>();
        // Unity runs Awake and OnEnable only when the object becomes active, so deactivating first
        // lets the fields below be assigned before the component starts.
        item.SetActive(false);
        Build.Add<ObjectsInMenu>(item, flag, true, "_audioOnEnter", enter, "_audioOnClick", click, "_text", label, "_light", light);
        item.SetActive(true);
        return (label, light, enter, click);
    }

    [Fact]
    public void MenuObjectsLightUpOnHoverAndLoadForestOnClick()
    {
        var camera = new GameObject("Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>().transform.position = new Vector3(0, 0, -5);
        var (label, light, enter, click) = MenuItem("_start");
        Assert.False(light.enabled || label.activeSelf);

        // With the camera 5 m behind the item, the ray through the screen centre hits it.
        Device.mousePosition = new Vector2(Screen.width / 2, Screen.height / 2);
        Host.Frame(Frame);
        Assert.True(light.enabled && label.activeSelf);
        Assert.Equal(1, enter.playCount);
        Tap(KeyCode.Mouse0);
        Assert.Equal(1, click.playCount);
        Assert.Equal("Forest", SceneManager.GetActiveScene().name);

        Device.mousePosition = Vector2.zero;
        Host.Frame(Frame);
        Assert.False(light.enabled || label.activeSelf);
    }

    [Fact]
    public void InteractorDetectorFindsAnInteractableAheadWithinReachOnly()
    {
        var camera = new GameObject("Camera").AddComponent<Camera>();
        var detector = Build.Add<InteractorDetector>(camera.gameObject, "_camera", camera);
        var target = Build.Block("Target", new Vector3(0, 0, 2), Vector3.one);
        var trigger = target.AddComponent<InteractableTrigger>();
        detector.CastRay();
        Assert.Same(trigger, detector.Detected);
        // At 5 m ahead the target is past reach, and at x 2 it is near but off the ray, so both
        // positions must leave nothing detected.
        target.transform.position = new Vector3(0, 0, 5);
        detector.CastRay();
        Assert.False(detector.IsDetected);
        target.transform.position = new Vector3(2, 0, 2);
        detector.CastRay();
        Assert.False(detector.IsDetected);
    }

    [Fact]
    public void MovementControllerMovesAlongTheFacingSmoothedFallsUntilItLandsAndStopsOnReset()
    {
        Build.Block("Ground", new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100));
        var body = new GameObject("Body");
        body.transform.position = new Vector3(0, 3, 0);
        // A 90° yaw turns the body's forward to +x, so forward input should move it along x while
        // z stays 0.
        body.transform.rotation = Quaternion.Euler(0, 90, 0);
        var character = body.AddComponent<CharacterController>();
        var movement = Build.Add<MovementController>(body, "_characterController", character);
        movement.HandleInput(new Vector2(0, 1));
        Run(0.1f);
        Assert.InRange(body.transform.position.x, 0.01f, 0.5f);
        Assert.InRange(body.transform.position.y, 1.9f, 2.1f);
        Assert.False(character.isGrounded);
        Run(6);
        // Keeping the actual x and demanding y 1 and z 0 checks only that the body landed on the
        // ground top and kept its line.
        Near(new Vector3(body.transform.position.x, 1, 0), body.transform.position);
        movement.ResetMovement();
        Host.Frame(Frame);
        var stopped = body.transform.position;
        Run(0.5f);
        Near(stopped, body.transform.position);
    }
}
