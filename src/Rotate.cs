/*
 * Each physics step, turns the object by Speed degrees about every enabled local axis, applying
 * up, then forward, then right.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    public float Speed = 0.025f;
    public bool Forward = true;
    public bool Up;
    public bool Right;

    void FixedUpdate()
    {
        if (Up == true)
        {
            this.transform.Rotate(Vector3.up, Speed);
        }

        if (Forward == true)
        {
            this.transform.Rotate(Vector3.forward, Speed);
        }

        if (Right == true)
        {
            this.transform.Rotate(Vector3.right, Speed);
        }
    }
}
