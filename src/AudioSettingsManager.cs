using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Audio;

public class AudioSettingsManager : MonoBehaviour
{
    public AudioMixer audioMixer;        // Link to your Audio Mixer
    public Slider volumeSlider;          // Link to the UI Slider
    public TextMeshProUGUI volumeText;   // Optional: show volume percentage

    void Start()
    {
        if (audioMixer == null || volumeSlider == null)
        {
            Debug.LogError("Missing AudioMixer or Slider reference!");
            return;
        }

        // Initialize slider value based on Mixer setting
        float currentVolume;
        // GetFloat only succeeds when "MasterVolume" is an exposed mixer parameter. Otherwise the
        // slider keeps its Inspector value.
        if (audioMixer.GetFloat("MasterVolume", out currentVolume))
        {
            volumeSlider.value = currentVolume;
        }

        // Hook up the slider to the volume function
        volumeSlider.onValueChanged.AddListener(SetVolume);

        // Set initial volume text
        UpdateVolumeText(volumeSlider.value);
    }

    public void SetVolume(float volume)
    {
        // The slider value goes to the mixer unchanged, in dB. The percentage text assumes a
        // slider range of -80 to 0.
        audioMixer.SetFloat("MasterVolume", volume);
        UpdateVolumeText(volume);
    }

    void UpdateVolumeText(float volume)
    {
        // For example, -20 dB gives (60 / 80) * 100 = 75%, and -80 dB gives 0%.
        if (volumeText != null)
        {
            // Convert dB (-80 to 0) to 0-100%
            int percent = Mathf.RoundToInt((volume + 80f) / 80f * 100f);
            volumeText.text = $"Volume: {percent}%";
        }
    }
}
