/*
 * Registers a Yarn Spinner command named end_dialogue on a DialogueRunner in Start, so dialogue
 * scripts can raise onDialogueEnd and log an optional parameter; the command is unregistered again
 * when this object is destroyed.
 */
using UnityEngine;
using UnityEngine.Events;
using Yarn.Unity;

public class DialogueEventTrigger : MonoBehaviour
{
    [Header("Dialogue Settings")]
    [SerializeField] private DialogueRunner dialogueRunner;
    
    [Header("Unity Events")]
    public UnityEvent onDialogueEnd;
    
    void Start()
    {
        // A runner assigned in the inspector wins; otherwise the first one found in the scene is
        // used.
        if (dialogueRunner == null)
        {
            dialogueRunner = FindObjectOfType<DialogueRunner>();
        }
        
        if (dialogueRunner != null)
        {
            dialogueRunner.AddCommandHandler<string>("end_dialogue", OnDialogueEndCommand);
        }
        else
        {
            Debug.LogError("DialogueRunner not found!", this);
        }
    }

    private void OnDialogueEndCommand(string parameter = "")
    {
        Debug.Log("Диалог завершен через команду! Параметр: " + parameter);
        // onDialogueEnd fires before any parameter handling, whether or not a parameter was given.
        onDialogueEnd?.Invoke();

        if (!string.IsNullOrEmpty(parameter))
        {
            HandleParameter(parameter);
        }
    }
    
    private void HandleParameter(string parameter)
    {
        // ToLower makes matching case-insensitive, so "Success" hits the first case; unknown
        // values fall to the default log.
        switch (parameter.ToLower())
        {
            case "success":
                Debug.Log("Успешное завершение диалога!");
                break;
            case "fail":
                Debug.Log("Провальное завершение диалога!");
                break;
            case "quest":
                Debug.Log("Завершение квестового диалога!");
                break;
            default:
                Debug.Log("Завершение диалога с параметром: " + parameter);
                break;
        }
    }

    private void OnDestroy()
    {
        if (dialogueRunner != null)
        {
            // Removing the handler by name stops the runner from calling into this destroyed
            // component.
            dialogueRunner.RemoveCommandHandler("end_dialogue");
        }
    }
}
