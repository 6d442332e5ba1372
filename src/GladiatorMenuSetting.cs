/*
 * Binds the settings screen's camera sliders and sound toggles to PlayerPrefs and applies changes
 * at once. Any slider change saves both values, pushes the sensitivity to a CameraTurner and
 * repositions a CameraAutoOffseter if either is in the scene. The toggles mute music or effects
 * through the same mixer parameters and save keys that AudioSetterOnStart reads.
 */
using TPC_Controller;
using UnityEngine;
using UnityEngine.UI;

public class GladiatorMenuSetting : UnityEngine.MonoBehaviour
{
    public UnityEngine.Audio.AudioMixerGroup MusicMixer;
    public UnityEngine.Audio.AudioMixerGroup EffectMixer;

    public Slider SensitivitySlider;
    public Slider CameraAngleSlider;

    public Toggle MusicToggle;
    public Toggle EffectsToggle;

    const string _sensitivitySaveString = "_sensitivity";
    const string _cameraAngleSaveString = "_cameraAngle";
    const string _musicSaveString = "_musicSaveString";
    const string _effectSaveString = "_effectSaveString";

    void Start()
    {
        SensitivitySlider.value = PlayerPrefs.GetFloat(_sensitivitySaveString, 1);
        CameraAngleSlider.value = PlayerPrefs.GetFloat(_cameraAngleSaveString, 1);
        // A toggle that is on means muted: a stored level below 0.1 switches it on, and the
        // toggle's image is hidden while muted.
        MusicToggle.isOn = PlayerPrefs.GetFloat(_musicSaveString, 1) < 0.1f;
        EffectsToggle.isOn = PlayerPrefs.GetFloat(_effectSaveString, 1) < 0.1f;

        MusicToggle.GetComponent<Image>().enabled = !MusicToggle.isOn;
        EffectsToggle.GetComponent<Image>().enabled = !EffectsToggle.isOn;

        SensitivitySlider.onValueChanged.AddListener(OnValueChange);
        CameraAngleSlider.onValueChanged.AddListener(OnValueChange);

        MusicToggle.onValueChanged.AddListener(OnToggled);
        EffectsToggle.onValueChanged.AddListener(OnToggled);
    }

    void OnDestroy()
    {
        SensitivitySlider.onValueChanged.RemoveListener(OnValueChange);
        CameraAngleSlider.onValueChanged.RemoveListener(OnValueChange);
    }

    private void OnValueChange(float vol)
    {
        // Both sliders are saved whichever one moved, since they share this handler.
        PlayerPrefs.SetFloat(_sensitivitySaveString, SensitivitySlider.value);
        PlayerPrefs.SetFloat(_cameraAngleSaveString, CameraAngleSlider.value);

        // The camera objects are looked up on every change, and a missing one is simply skipped.
        var offseter = FindObjectOfType<CameraAutoOffseter>();
        if (offseter != null)
        {
            offseter.RepositionOffsets();
        }

        var cam = FindObjectOfType<CameraTurner>();
        if (cam != null)
        {
            cam.Sensitivity = SensitivitySlider.value;
        }
   }

    private void OnToggled(bool tog)
    {
        // Stores 1 for audible and 0 for muted. AudioSetterOnStart turns these into 0 dB and -80
        // dB, the same levels set here.
        PlayerPrefs.SetFloat(_musicSaveString, MusicToggle.isOn ? 0 : 1);
        PlayerPrefs.SetFloat(_effectSaveString, EffectsToggle.isOn ? 0 : 1);

        MusicMixer.audioMixer.SetFloat("musicVolume", MusicToggle.isOn ? -80: 0 );
        EffectMixer.audioMixer.SetFloat("effectVolume", EffectsToggle.isOn ? -80 : 0);

        MusicToggle.GetComponent<Image>().enabled = !MusicToggle.isOn;
        EffectsToggle.GetComponent<Image>().enabled = !EffectsToggle.isOn;
    }
}
