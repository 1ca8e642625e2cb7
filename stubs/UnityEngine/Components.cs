// Stand-in for Unity's built-in components (UnityEngine): audio, light, rendering, particles, camera and animator.
// Plain stand-ins whose effect can be read back; written from Unity's documented behaviour.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        /// <summary>How many times Play was called.</summary>
        public int playCount { get; private set; }

        public void Play()
        {
            // Nothing in this stub sets isPlaying back to false. In Unity it turns false when the
            // clip ends or Stop is called.
            isPlaying = true;
            playCount++;
        }
    }

    public class Light : Behaviour { }

    public class Texture : Object { }

    public class RenderTexture : Texture { }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material() { }
        public Material(Material source) => color = source.color;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial = new();
        bool ownMaterial;

        /// <summary>The first access gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial) sharedMaterial = new Material(sharedMaterial);
                ownMaterial = true;
                return sharedMaterial;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = Array.Empty<Vector3>();
        public float widthMultiplier = 1;
        public bool useWorldSpace = true;

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }

        public void SetPositions(Vector3[] points) => Array.Copy(points, positions, Math.Min(points.Length, positions.Length));
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class ParticleSystem : Component
    {
        Burst[] bursts = Array.Empty<Burst>();

        /// <summary>
        /// In this stub, Play adds every burst's count at once, whatever its time, and the count
        /// never falls. In Unity, a burst emits at its time and particles die when their lifetime
        /// ends.
        /// </summary>
        public int particleCount { get; private set; }
        public EmissionModule emission => new(this);

        /// <summary>Emits the bursts' particles.</summary>
        public void Play() => particleCount += bursts.Sum(b => b.count);

        public readonly struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) => this.system = system;

            public void SetBurst(int index, Burst burst)
            {
                if (index >= system.bursts.Length) Array.Resize(ref system.bursts, index + 1);
                system.bursts[index] = burst;
            }
        }

        public struct Burst
        {
            public float time;
            public int count;

            public Burst(float time, int count) { this.time = time; this.count = count; }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed at 1920 by 1080 here unless set. In Unity they report the current screen
        /// or window size.
        /// </summary>
        public static int width = 1920, height = 1080;
    }

    public static class Graphics
    {
        /// <summary>The textures drawn in this frame's GUI pass.</summary>
        public static readonly List<(Rect rect, Texture texture, Material material)> draws = new();

        public static void DrawTexture(Rect screenRect, Texture texture, Material mat) => draws.Add((screenRect, texture, mat));
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => Host.Live<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");

        /// <summary>(0.5, 0.5) goes straight ahead; other points spread by the field of view and the screen's aspect.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            float tan = MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            Vector3 local = new((position.x * 2 - 1) * tan * Screen.width / Screen.height, (position.y * 2 - 1) * tan, 1);
            return new Ray(transform.position, transform.rotation * local);
        }

        public Ray ScreenPointToRay(Vector3 position) =>
            ViewportPointToRay(new Vector3(position.x / Screen.width, position.y / Screen.height, 0));
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new();
        readonly List<(string name, float length, string parameter, bool value)> states = new();
        int current = -1;
        float stateTime;

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.GetValueOrDefault(name);

        /// <summary>For the host: a state of that length, entered while the bool parameter has that value.</summary>
        public void AddState(string name, float length, string parameter, bool value) => states.Add((name, length, parameter, value));

        /// <summary>
        /// layerIndex is ignored in this stub, whereas Unity reads the state of that layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            current < 0 ? default : new AnimatorStateInfo(states[current].name, stateTime / states[current].length);

        internal void Animate(float deltaTime)
        {
            int next = states.FindIndex(s => GetBool(s.parameter) == s.value);
            stateTime = next == current ? stateTime + deltaTime : 0;
            current = next;
        }
    }

    public readonly struct AnimatorStateInfo
    {
        readonly string name;
        public readonly float normalizedTime;

        internal AnimatorStateInfo(string name, float normalizedTime) { this.name = name; this.normalizedTime = normalizedTime; }

        public bool IsName(string name) => this.name == name;
    }
}
