/*
 * MonoBehaviour whose Start and Update are empty, holding no state.
 */
using UnityEngine;

public class BoosterInapBtn : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {

    }
}
