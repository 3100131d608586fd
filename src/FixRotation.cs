/*
 * Forces the object's world rotation back to identity on every frame.
 */
using UnityEngine;


public class FixRotation : MonoBehaviour
{

    private Quaternion rotation;

    private void Awake()
    {
        rotation = Quaternion.Euler(0, 0, 0);
    }

    void Update()
    {
        transform.rotation = rotation;
    }
}
