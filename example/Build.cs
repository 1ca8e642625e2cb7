/*
 * Builds game objects the way a scene load would: Add puts a component on an object and writes its
 * serialized fields by name through Host.Set, Child places a new object under a parent at a local
 * offset, and Block makes a box collider. Rig uses these helpers to assemble the player. It keeps
 * the body inactive while components are added and cross-wired, then activates it once. Its
 * readonly fields expose the parts a caller reads or drives afterwards.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VELVELIA.AppleTrain;
using Yarn.Unity;
using GUI = VELVELIA.AppleTrain.GUI;

namespace Example
{
    /// <summary>
    /// What a scene load does: objects made, components added, serialized fields wired, then woken.
    /// </summary>
    public static class Build
    {
        /// <summary>Adds a component and sets its serialized fields, given as name, value pairs.</summary>
        public static T Add<T>(GameObject gameObject, params object[] fields) where T : Component, new()
        {
            var component = gameObject.AddComponent<T>();
            // Fields are read in pairs: fields[i] is the name and fields[i + 1] is the value, so
            // Add<Fading>(gui, "_text", t, "_image", img) sets two fields. The list must have an
            // even length. Host.Set throws MissingFieldException for a name that is not found on
            // the component's type or any of its base types.
            for (int i = 0; i < fields.Length; i += 2)
                Host.Set(component, (string)fields[i], fields[i + 1]);
            return component;
        }

        public static GameObject Child(GameObject parent, string name, Vector3 localPosition = default)
        {
            var child = new GameObject(name);
            // SetParent keeps the world position, so the offset is written after parenting. For
            // Head under a body at (0, 1, 0), the offset (0, 0.6, 0) puts the camera at (0, 1.6,
            // 0).
            child.transform.SetParent(parent.transform);
            child.transform.localPosition = localPosition;
            return child;
        }

        /// <summary>A solid box, such as the ground or a door's frame.</summary>
        public static GameObject Block(string name, Vector3 position, Vector3 size)
        {
            var block = new GameObject(name);
            block.transform.position = position;
            // The collider is centred on position with extent size, so a box of height 1 at y -0.5
            // spans y -1 to 0.
            block.AddComponent<BoxCollider>().size = size;
            return block;
        }
    }

    /// <summary>
    /// The player's rig as the game's scenes hold it: the body with its controllers, the head's camera,
    /// the crosshair GUI with its fading, and the dialogue runner with its presenter and advancer.
    /// </summary>
    public sealed class Rig
    {
        public readonly GameObject Body, CrossInteraction, CrossDot;
        public readonly Camera Camera;
        public readonly PlayerController Player;
        public readonly CameraController CameraController;
        public readonly GUI Gui;
        public readonly Image FadeImage;
        public readonly TextMeshProUGUI Description, FadeText, Line;
        public readonly DialogueRunner Runner;
        public readonly AudioSource TypingSound;

        public Rig(Vector3 position, YarnProject project = null)
        {
            Body = new GameObject("Player");
            // The body stays inactive until the constructor's last line, so the components added
            // below are not woken while their fields are still unset.
            Body.SetActive(false);
            Body.transform.position = position;

            var head = Build.Child(Body, "Head", new Vector3(0, 0.6f, 0));
            head.tag = "MainCamera";
            Camera = head.AddComponent<Camera>();

            var gui = Build.Child(Body, "GUI");
            CrossInteraction = Build.Child(gui, "CrossInteraction");
            CrossDot = Build.Child(gui, "CrossDot");
            Description = Build.Child(gui, "Description").AddComponent<TextMeshProUGUI>();
            FadeText = Build.Child(gui, "FadeText").AddComponent<TextMeshProUGUI>();
            FadeImage = gui.AddComponent<Image>();
            // Fading is made before GUI because GUI's _fading field holds it. The image sits on
            // the GUI object itself.
            var fading = Build.Add<Fading>(gui, "_text", FadeText, "_image", FadeImage);
            Gui = Build.Add<GUI>(gui, "_textInteractionDescription", Description, "_crossInteraction", CrossInteraction,
                "_crossDot", CrossDot, "_fading", fading);

            var dialogue = Build.Child(Body, "Dialogue");
            Runner = Build.Add<DialogueRunner>(dialogue, "yarnProject", project, "VariableStorage",
                dialogue.AddComponent<InMemoryVariableStorage>());
            Line = Build.Child(dialogue, "Line").AddComponent<TextMeshProUGUI>();
            TypingSound = dialogue.AddComponent<AudioSource>();
            var presenter = Build.Add<LinePresenter>(dialogue, "lineText", Line);
            presenter.eventHandlers.Add(Build.Add<TypewriterSoundEffect>(dialogue, "_audioSource", TypingSound));
            Runner.dialoguePresenters.Add(presenter);
            var advancer = Build.Add<LineAdvancer>(dialogue, "runner", Runner);

            var movement = Build.Add<MovementController>(Body, "_characterController", Body.AddComponent<CharacterController>());
            CameraController = Build.Add<CameraController>(Body, "_body", Body.transform, "_head", head.transform);
            var detector = Build.Add<InteractorDetector>(Body, "_camera", Camera);
            // PlayerController is made last because it holds every controller, the GUI, the runner
            // and the advancer built above.
            Player = Build.Add<PlayerController>(Body, "_cameraController", CameraController, "_movementController", movement,
                "_interactorDetector", detector, "_gui", Gui, "_dialogueRunner", Runner, "_lineAdvancer", advancer);
            // Activating the body wakes all its components together, with every field already set.
            Body.SetActive(true);
        }
    }
}
