/*
 * Plays a sound and sets an Animator bool to switch an object's animation, optionally firing
 * onAnimationComplete once a named state on layer 0 has finished. Only one wait runs at a time:
 * starting another stops the previous one, and CancelAnimationWait stops it without firing the
 * event. IsWaitingForAnimation reports whether a wait is still pending.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class TriggerObjectAnimation : MonoBehaviour
{
    [SerializeField] private Animator _animator;
    [SerializeField] private AudioSource _audioSource;
    [SerializeField] private string _param = "switch";

    [Header("Animation Events")]
    [SerializeField] private UnityEvent onAnimationComplete;
    
    private Coroutine _waitForAnimationCoroutine;
    private string _currentAnimationName;

    public void ActionTrue()
    {
        _audioSource.Play();
        _animator.SetBool(_param, true);
    }
    
    public void ActionFalse()
    {
        _audioSource.Play();
        _animator.SetBool(_param, false);
    }

    public void ActionTrueWithEvent(string animationName)
    {
        _audioSource.Play();
        _animator.SetBool(_param, true);
        WaitForAnimationAndInvokeEvent(animationName);
    }
    
    public void ActionFalseWithEvent(string animationName)
    {
        _audioSource.Play();
        _animator.SetBool(_param, false);
        WaitForAnimationAndInvokeEvent(animationName);
    }
    
    public void WaitForAnimationAndInvokeEvent(string animationName)
    {
        if (_waitForAnimationCoroutine != null)
        {
            StopCoroutine(_waitForAnimationCoroutine);
        }
        
        _waitForAnimationCoroutine = StartCoroutine(WaitForAnimationCoroutine(animationName));
    }
    
    private IEnumerator WaitForAnimationCoroutine(string animationName)
    {
        _currentAnimationName = animationName;

        // Skips one frame so the Animator can act on the bool just set.
        yield return null;

        // First waits until the named state is entered; if it is never entered, this loop never
        // ends.
        while (!_animator.GetCurrentAnimatorStateInfo(0).IsName(animationName))
        {
            yield return null;
        }
        
        // Then waits for normalizedTime to reach 1, one full pass, or for the Animator to leave
        // the state.
        while (_animator.GetCurrentAnimatorStateInfo(0).IsName(animationName) && 
               _animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
        {
            yield return null;
        }
        
        onAnimationComplete.Invoke();

        // Clearing the handle here lets IsWaitingForAnimation report false once the event has
        // fired.
        _waitForAnimationCoroutine = null;
    }
    
    public bool IsWaitingForAnimation()
    {
        return _waitForAnimationCoroutine != null;
    }

    public void CancelAnimationWait()
    {
        if (_waitForAnimationCoroutine != null)
        {
            StopCoroutine(_waitForAnimationCoroutine);
            _waitForAnimationCoroutine = null;
            Debug.Log("Ожидание анимации отменено");
        }
    }
    
    public void InvokeAnimationEventImmediately()
    {
        // Fires the event without touching a pending wait, which can still fire it again later.
        onAnimationComplete.Invoke();
    }
}
