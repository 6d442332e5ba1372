/*
 * Turns the object 30 degrees about the negative Z axis every 0.1 seconds while enabled, about 300
 * degrees a second in visible steps; disabling it stops the coroutine.
 */
using System.Collections;
using UnityEngine;

public class Rotate : MonoBehaviour
{
    private Coroutine spinRoutine;

    void OnEnable()
    {
        spinRoutine = StartCoroutine(Spin());
    }

    public void OnDisable()
    {
        if (spinRoutine != null)
        {
            StopCoroutine(spinRoutine);
            spinRoutine = null;
        }
    }

    IEnumerator Spin()
    {
        while (true)
        {
            transform.Rotate(Vector3.back, 30f);
            yield return new WaitForSeconds(.1f);
        }
    }
}
