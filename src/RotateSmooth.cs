/*
 * Spins the object smoothly about the negative Z axis at rotationSpeed degrees per second.
 */
using UnityEngine;

public class RotateSmooth : MonoBehaviour
{
    [SerializeField] private float rotationSpeed;

    private void Update()
    {
        transform.Rotate(Vector3.back, rotationSpeed * Time.deltaTime);
    }
}
