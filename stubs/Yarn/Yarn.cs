// Stand-in for Yarn Spinner (Yarn.Unity, Yarn.Markup): a small working replacement of the parts the scripts call.
// Nodes of plain lines, commands and <<set $name to true|false>>; lines are typed by presenters and advanced by a
// line advancer. Written from its callers in src/; it is not Yarn Spinner's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Yarn.Markup;

namespace Yarn.Markup
{
    public class MarkupParseResult
    {
        public readonly string Text;

        internal MarkupParseResult(string text) => Text = text;
    }
}

namespace Yarn.Unity
{
    public readonly struct YarnTask
    {
        readonly Task task;

        YarnTask(Task task) => this.task = task;

        public static YarnTask CompletedTask => new(Task.CompletedTask);
        internal bool IsCompleted => task?.IsCompleted ?? true;
    }

    /// <summary>The nodes of a Yarn script: "title: Name", "---", body lines, "===".</summary>
    public class YarnProject
    {
        internal readonly Dictionary<string, List<string>> nodes = new();

        public YarnProject(string source)
        {
            string title = null;
            List<string> body = null;
            foreach (var line in source.Split('\n').Select(l => l.Trim()))
            {
                if (body == null && line.StartsWith("title:")) title = line[6..].Trim();
                else if (body == null && line == "---") nodes[title] = body = new();
                else if (line == "===") body = null;
                else if (body != null && line.Length > 0) body.Add(line);
            }
        }
    }

    public class InMemoryVariableStorage : MonoBehaviour
    {
        readonly Dictionary<string, object> values = new();
        readonly List<(string name, Delegate listener)> listeners = new();

        public void SetValue(string variableName, bool boolValue)
        {
            values[variableName] = boolValue;
            foreach (var (name, listener) in listeners.ToArray())
                if (name == variableName && listener is Action<bool> onChange) onChange(boolValue);
        }

        public bool TryGetValue<T>(string variableName, out T result)
        {
            bool found = values.TryGetValue(variableName, out var value) && value is T;
            result = found ? (T)value : default;
            return found;
        }

        public void AddChangeListener<T>(string variableName, Action<T> onChange) => listeners.Add((variableName, onChange));
    }

    public class DialogueRunner : MonoBehaviour
    {
        public YarnProject yarnProject;
        public InMemoryVariableStorage VariableStorage;
        public List<LinePresenter> dialoguePresenters = new();
        public UnityEvent onDialogueComplete = new();

        readonly Dictionary<string, Delegate> commands = new();
        internal bool hurryUp, nextLine;

        public bool IsDialogueRunning { get; private set; }

        /// <summary>One handler a name; the text after the name is its argument.</summary>
        public void AddCommandHandler<T>(string commandName, Action<T> handler) => commands.Add(commandName, handler);

        public void RemoveCommandHandler(string commandName) => commands.Remove(commandName);

        public void StartDialogue(string startNode)
        {
            if (!yarnProject.nodes.TryGetValue(startNode, out var lines))
            {
                Debug.LogError($"No node named {startNode}", this);
                return;
            }
            IsDialogueRunning = true;
            StartCoroutine(Run(lines));
        }

        IEnumerator Run(List<string> lines)
        {
            foreach (var line in lines)
            {
                if (line.StartsWith("<<") && line.EndsWith(">>"))
                {
                    RunCommand(line[2..^2].Trim());
                    continue;
                }
                hurryUp = nextLine = false;
                foreach (var presenter in dialoguePresenters) presenter.StartCoroutine(presenter.RunLine(line, this));
                while (!nextLine) yield return null;
                foreach (var presenter in dialoguePresenters) presenter.DismissLine();
            }
            IsDialogueRunning = false;
            onDialogueComplete.Invoke();
        }

        void RunCommand(string command)
        {
            var words = command.Split(' ', 2);
            string argument = words.Length > 1 ? words[1].Trim() : null;
            if (words[0] == "set")
            {
                var parts = argument.Split(' ');
                // Only a literal true or false is read here, with the variable name first and the
                // value third; Yarn Spinner evaluates any expression.
                VariableStorage.SetValue(parts[0], bool.Parse(parts[2]));
            }
            else if (commands.TryGetValue(words[0], out var handler))
            {
                // The whole text after the name is converted to the handler's first parameter,
                // where Yarn Spinner splits it on spaces into one argument for each parameter.
                var parameter = handler.Method.GetParameters()[0];
                handler.DynamicInvoke(argument == null
                    ? parameter.HasDefaultValue ? parameter.DefaultValue : null
                    : Convert.ChangeType(argument, parameter.ParameterType));
            }
            else
                Debug.LogError($"No command handler for {words[0]}", this);
        }
    }

    /// <summary>Types each line onto its text at lettersPerSecond, calling its markup handlers.</summary>
    public class LinePresenter : MonoBehaviour
    {
        public TMP_Text lineText;
        public float lettersPerSecond = 30;
        public List<ActionMarkupHandler> eventHandlers = new();

        internal bool typing;

        internal IEnumerator RunLine(string text, DialogueRunner runner)
        {
            typing = true;
            // Markup is not parsed in this stub: the result keeps the raw line, where Yarn Spinner
            // strips markup tags and records their attributes.
            var line = new MarkupParseResult(text);
            lineText.text = text;
            lineText.maxVisibleCharacters = 0;
            foreach (var handler in eventHandlers) handler.OnPrepareForLine(line, lineText);
            foreach (var handler in eventHandlers) handler.OnLineDisplayBegin(line, lineText);
            float elapsed = 0;
            for (int i = 0; i < text.Length && !runner.hurryUp; i++)
            {
                while (elapsed * lettersPerSecond < i + 1 && !runner.hurryUp)
                {
                    yield return null;
                    elapsed += Time.deltaTime;
                }
                foreach (var handler in eventHandlers)
                {
                    var task = handler.OnCharacterWillAppear(i, line, CancellationToken.None);
                    while (!task.IsCompleted) yield return null;
                }
                lineText.maxVisibleCharacters = i + 1;
            }
            lineText.maxVisibleCharacters = text.Length;
            typing = false;
            foreach (var handler in eventHandlers) handler.OnLineDisplayComplete();
        }

        internal void DismissLine()
        {
            foreach (var handler in eventHandlers) handler.OnLineWillDismiss();
        }
    }

    /// <summary>Hurries the current line; once it shows whole, moves on to the next.</summary>
    public class LineAdvancer : MonoBehaviour
    {
        public DialogueRunner runner;

        public void RequestLineHurryUp()
        {
            // When no presenter is typing, this call moves on to the next line in this stub; in
            // Yarn Spinner a hurry-up never advances, and moving on needs RequestNextLine.
            if (runner.dialoguePresenters.Any(p => p.typing)) runner.hurryUp = true;
            else runner.nextLine = true;
        }
    }

    public abstract class ActionMarkupHandler : MonoBehaviour
    {
        public abstract void OnPrepareForLine(MarkupParseResult line, TMP_Text text);
        public abstract void OnLineDisplayBegin(MarkupParseResult line, TMP_Text text);
        public abstract YarnTask OnCharacterWillAppear(int currentCharacterIndex, MarkupParseResult line, CancellationToken cancellationToken);
        public abstract void OnLineDisplayComplete();
        public abstract void OnLineWillDismiss();
    }
}
