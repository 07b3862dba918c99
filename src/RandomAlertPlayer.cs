/*
 * Plays a random audio clip with its matching message at random intervals. Start checks the
 * arrays, makes sure an AudioSource exists and starts one looping coroutine; each alert shows its
 * text, and a second coroutine blanks the text 5 seconds later. ToggleAlerts turns alerts off at
 * the next check or restarts the loop.
 */
using UnityEngine;
using TMPro;
using System.Collections;

public class RandomAlertPlayer : MonoBehaviour
{
    [Header("Alert Settings")]
    public AudioClip[] alertClips;
    public string[] alertMessages;
    public float minDelay = 60f;
    public float maxDelay = 300f;

    [Header("UI")]
    public TextMeshProUGUI alertText;

    private AudioSource audioSource;
    private bool alertActive = true;
    private Coroutine alertRoutine;

    void Start()
    {
        if (alertClips == null || alertClips.Length == 0)
        {
            Debug.LogWarning("No alert clips assigned!");
            return;
        }

        if (alertMessages == null || alertMessages.Length == 0)
        {
            Debug.LogWarning("No alert messages assigned!");
            return;
        }

        // A mismatch only logs a warning; the index is later drawn below the shorter length, so
        // neither array is read past its end.
        if (alertClips.Length != alertMessages.Length)
        {
            Debug.LogWarning("Alert messages and audio clips count do not match!");
        }

        if (alertText != null)
            alertText.text = "";

        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }

        alertRoutine = StartCoroutine(PlayRandomAlerts());
    }

    // Enables or disables alerts externally
    public void ToggleAlerts(bool isEnabled)
    {
        alertActive = isEnabled;
        if (alertActive)
        {
            if (alertRoutine != null)
                StopCoroutine(alertRoutine);
            // Stopping any existing loop first keeps only one loop running and starts the random
            // wait over.
            alertRoutine = StartCoroutine(PlayRandomAlerts());
        }
    }

    IEnumerator PlayRandomAlerts()
    {
        // Turning alerts off ends this loop after its current wait; the check before playing skips
        // the alert that the wait was for.
        while (alertActive)
        {
            // The float overload is used, so with the defaults the delay is from 60 to 300
            // seconds.
            float delay = Random.Range(minDelay, maxDelay);
            yield return new WaitForSeconds(delay);

            int index = Random.Range(0, Mathf.Min(alertClips.Length, alertMessages.Length));

            if (alertActive)
            {
                audioSource.PlayOneShot(alertClips[index]);

                if (alertText != null)
                {
                    alertText.text = alertMessages[index];
                    StartCoroutine(ClearTextAfterDelay(5f));
                }

                Debug.Log("Alert: " + alertMessages[index]);
            }
        }
    }

    IEnumerator ClearTextAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (alertText != null)
            alertText.text = "";
    }
}
