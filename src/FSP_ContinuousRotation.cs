/*
 * Spins the object each frame by X, Y and Z degrees per second, around world axes unless local is
 * set, in which case around its own axes.
 */
using UnityEngine;

public class FSP_ContinuousRotation : MonoBehaviour 
{
    public float X, Y, Z;
    public bool local;

    // Update is called once per frame
    void Update() 
    {
        if (!local)
            transform.Rotate(X * Time.deltaTime, Y * Time.deltaTime, Z * Time.deltaTime, Space.World);
        else
            transform.Rotate(X * Time.deltaTime, Y * Time.deltaTime, Z * Time.deltaTime);
    }
}
