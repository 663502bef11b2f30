/*
 * Snaps this object's world rotation back to zero each frame whenever any Euler angle is nonzero.
 */
using UnityEngine;

public class RotationResetter : MonoBehaviour
{
    private void Update()
    {
        if (transform.rotation.eulerAngles != Vector3.zero)
            transform.rotation = Quaternion.Euler(Vector3.zero);
    }
}
