/*
 * Moves this object, used as a camera, to PlaceForCamera over one second while turning it toward
 * LookForCamera. Moving stops any run still in progress before starting a new one, so two runs
 * never fight over the transform, and each run starts from the current pose.
 */
using UnityEngine;
using System.Collections;

public class Move : MonoBehaviour
{
    public Transform PlaceForCamera;
    public Transform LookForCamera;
    
    private Coroutine _cameraMoveCoroutine;
    
    public void Moving()
    {
        if (_cameraMoveCoroutine != null)
            StopCoroutine(_cameraMoveCoroutine);
        _cameraMoveCoroutine = StartCoroutine(CameraChangePositionCoroutine());
    }
    private IEnumerator CameraChangePositionCoroutine()
    {
        Transform cameraTransform = gameObject.transform;
        Vector3 startPosition = gameObject.transform.position;
        Quaternion startRotation = gameObject.transform.rotation;
        Vector3 targetPosition = PlaceForCamera.transform.position;
        Vector3 lookTarget = LookForCamera.transform.position;
        float duration = 1f;
        
        float elapsedTime = 0f;
        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
                
            float t = elapsedTime / duration;
            // SmoothStep eases in and out: t = 0.25 gives about 0.156, t = 0.5 gives 0.5.
            float smoothT = Mathf.SmoothStep(0f, 1f, t);
                
            cameraTransform.position = Vector3.Lerp(
                startPosition, 
                targetPosition, 
                smoothT
            );
                
            // The look rotation is recomputed from the current interpolated position, so the turn
            // tracks the moving camera.
            Quaternion targetRotation = Quaternion.LookRotation(lookTarget - cameraTransform.position);
            cameraTransform.rotation = Quaternion.Slerp(
                startRotation, 
                targetRotation, 
                smoothT
            );

            yield return null;
        }
        
        // Sets the exact final position and facing after the loop.
        cameraTransform.position = targetPosition;
        cameraTransform.LookAt(lookTarget);
        
        _cameraMoveCoroutine = null;
    }
}
