/*
 * Applies the saved music and effect volumes to their audio mixers when the scene starts, mapping
 * each stored 0–1 level onto decibels.
 */
using UnityEngine;

public class AudioSetterOnStart : UnityEngine.MonoBehaviour
{

    [SerializeField]
    UnityEngine.Audio.AudioMixerGroup _musicMixer;

    [SerializeField]
    UnityEngine.Audio.AudioMixerGroup _effectMixer;

    public const string _musicSaveString = "_musicSaveString";
    public const string _effectSaveString = "_effectSaveString";

    private void Start()
    {
        // The level maps to -(level-1)^4*80 dB: the default 1 gives 0 dB, 0.5 gives -5 dB and 0
        // gives -80 dB.
        _musicMixer.audioMixer.SetFloat("musicVolume", -Mathf.Pow((PlayerPrefs.GetFloat(_musicSaveString, 1) - 1), 4) * 80  );
        _effectMixer.audioMixer.SetFloat("effectVolume", -Mathf.Pow((PlayerPrefs.GetFloat(_effectSaveString, 1) - 1), 4) * 80 );
    }

    private void Update()
    {
    }
}
