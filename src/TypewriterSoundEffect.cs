/*
 * Plays the audio source as each dialogue character is about to appear, returning a completed task
 * so the reveal is not held up; the other line hooks do nothing.
 */
using System.Threading;
using UnityEngine;
using UnityEngine.Serialization;
using Yarn.Markup;
using Yarn.Unity;

public class TypewriterSoundEffect : ActionMarkupHandler
{
    [SerializeField] private AudioSource _audioSource;
    public override YarnTask OnCharacterWillAppear(int currentCharacterIndex, MarkupParseResult line,
        CancellationToken cancellationToken)
    {
        _audioSource.Play();
        return YarnTask.CompletedTask;
    }
    
    public override void OnLineDisplayBegin(MarkupParseResult line, TMPro.TMP_Text text)
    {
    }

    public override void OnLineDisplayComplete()
    {
    }

    public override void OnLineWillDismiss()
    {
    }

    public override void OnPrepareForLine(MarkupParseResult line, TMPro.TMP_Text text)
    {
    }
}
