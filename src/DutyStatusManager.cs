using UnityEngine;
using TMPro;

public class DutyStatusManager : MonoBehaviour
{
    public TextMeshProUGUI alertText;        // Alert or status text display
    public AudioClip statusChangeClip;       // Sound when duty status changes
    private AudioSource audioSource;

    private string currentStatus = "";

    void Start()
    {
        if (alertText != null)
            alertText.text = ""; // clear initial text

        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
        {
            // An AudioSource is added if missing, so PlayOneShot below always has a source.
            audioSource = gameObject.AddComponent<AudioSource>();
        }
    }

    // Call this from your main script when status changes
    public void SetDutyStatus(string status)
    {
        currentStatus = status;

        if (alertText != null)
        {
            alertText.text = "Status: " + status;
            // The pending clear is cancelled so a quick second change gets its full 5 seconds
            // instead of being wiped by the earlier timer.
            CancelInvoke(nameof(ClearStatusText));
            Invoke(nameof(ClearStatusText), 5f); // clears text after 5 seconds
        }

        if (statusChangeClip != null)
        {
            audioSource.PlayOneShot(statusChangeClip);
        }

        Debug.Log("Duty status changed to: " + status);
    }

    void ClearStatusText()
    {
        if (alertText != null)
            alertText.text = "";
    }
}
