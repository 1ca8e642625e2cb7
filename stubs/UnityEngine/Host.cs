// Stand-in for the Unity engine's player loop: what the host (a scene load, the Inspector, the frame loop) does.
// Not part of Unity's API; a program that builds a scene calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        const BindingFlags Members = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        const float FixedStep = 0.02f;

        static readonly Dictionary<(Type, string), MethodInfo> messages = new();
        static readonly List<Coroutine> coroutines = new();
        internal static readonly List<(MonoBehaviour target, string method, float at)> invokes = new();
        static float fixedTime;

        /// <summary>Starts an empty scene of that name: no objects, time at zero, no keys held.</summary>
        public static void NewScene(string name)
        {
            SceneManager.LoadScene(name);
            GameObject.all.Clear();
            coroutines.Clear();
            invokes.Clear();
            InputAction.enabledActions.Clear();
            Physics.touching.Clear();
            Physics.hovered = null;
            Device.held.Clear();
            Device.previous.Clear();
            Time.time = Time.deltaTime = fixedTime = 0;
        }

        /// <summary>Runs one frame of the given length, in Unity's order.</summary>
        public static void Frame(float seconds)
        {
            Time.frameCount++;
            Time.time += seconds;
            InputAction.Update();
            foreach (var b in Behaviours(started: false))
            {
                b.started = true;
                Send(b, "Start");
            }
            for (Time.deltaTime = FixedStep; fixedTime + FixedStep <= Time.time; fixedTime += FixedStep)
            {
                SendAll("FixedUpdate");
                Physics.Step();
            }
            Time.deltaTime = seconds;
            Physics.MouseEvents();
            SendAll("Update");
            foreach (var call in invokes.Where(i => Time.time >= i.at).ToArray())
            {
                invokes.Remove(call);
                if (call.target) Send(call.target, call.method);
            }
            foreach (var c in coroutines.ToArray())
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) c.stopped = true;
                if (!c.stopped && c.frame < Time.frameCount && Time.time >= c.resumeAt) Step(c);
            }
            coroutines.RemoveAll(c => c.stopped);
            foreach (var animator in Live<Animator>()) animator.Animate(seconds);
            SendAll("LateUpdate");
            Graphics.draws.Clear();
            SendAll("OnGUI");
            Device.EndFrame();
        }

        /// <summary>Sets a serialized field by name, as the Inspector does.</summary>
        public static void Set(object target, string field, object value) => Field(target, field).SetValue(target, value);

        /// <summary>Reads a serialized field by name, such as a UnityEvent to add a listener to.</summary>
        public static T Get<T>(object target, string field) => (T)Field(target, field).GetValue(target);

        static FieldInfo Field(object target, string name)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
                if (type.GetField(name, Members) is { } field) return field;
            throw new MissingFieldException(target.GetType().Name, name);
        }

        /// <summary>Fills serialized strings, events and lists that are unset, as Unity's serializer does.</summary>
        internal static void Deserialize(Component component)
        {
            for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (var f in type.GetFields(Members))
                {
                    var t = f.FieldType;
                    if (f.GetValue(component) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    if (t == typeof(string)) f.SetValue(component, "");
                    else if (t == typeof(UnityEvent) || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                        f.SetValue(component, Activator.CreateInstance(t));
                }
        }

        internal static IEnumerable<T> Live<T>() =>
            GameObject.all.ToArray().SelectMany(go => go.components.OfType<T>().ToArray())
                .Where(c => c is Component { gameObject.activeInHierarchy: true, destroyed: false } and not Behaviour { enabled: false });

        static IEnumerable<Behaviour> Behaviours(bool started) => Live<Behaviour>().Where(b => b.started == started);

        static void SendAll(string message)
        {
            foreach (var b in Behaviours(started: true))
                if (b.enabled && b.gameObject.activeInHierarchy) Send(b, message);
        }

        /// <summary>Sends a message to each behaviour of the object, enabled or not, as Unity sends physics and mouse messages.</summary>
        internal static void SendTo(GameObject go, string message, params object[] args)
        {
            foreach (var b in go.components.OfType<Behaviour>().ToArray()) Send(b, message, args);
        }

        /// <summary>Calls the method of that name on the component, private ones too, if it has one.</summary>
        internal static void Send(Component target, string message, params object[] args)
        {
            var key = (target.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var type = target.GetType(); type != null && method == null; type = type.BaseType)
                    method = type.GetMethod(message, Members);
                messages[key] = method;
            }
            method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                c.stopped = true;
                return;
            }
            c.frame = Time.frameCount;
            c.resumeAt = c.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }
    }
}
