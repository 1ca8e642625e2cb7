/*
 * Each frame after other updates, points the object's forward axis against the camera's view
 * direction, or turns it only about the world vertical.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    public Camera m_Camera;
    public bool m_RotateAroundVertical = false;

    void Awake()
    {
        // With no camera assigned, Camera.main is used.
        if(!m_Camera)
            m_Camera = Camera.main;
    }

    void LateUpdate()
    {
        if(m_RotateAroundVertical)
        {
            // Projecting onto the horizontal plane drops camera tilt, so only yaw changes.
            Vector3 toCamDir = Vector3.ProjectOnPlane(m_Camera.transform.forward, Vector3.up).normalized;
            transform.LookAt(transform.position - toCamDir);
        }
        else
        {
            transform.LookAt(transform.position - m_Camera.transform.forward, m_Camera.transform.rotation * Vector3.up);
        }   
    }
}
