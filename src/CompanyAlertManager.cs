/*
 * Shows a randomly chosen message from a fixed list at random intervals, with an optional beep.
 * The coroutine started in Start loops forever: wait, show a message, beep, hold it for 15
 * seconds, then clear it.
 */
using UnityEngine;
using TMPro;
using System.Collections;

public class CompanyAlertManager : MonoBehaviour
{
    public TextMeshProUGUI alertText;
    public AudioClip beepSound;
    private AudioSource audioSource;

    string[] companyMessages = {
        "Reminder: Keep logs up to date!",
        "Dispatch: Please check in after next delivery.",
        "Alert: Heavy traffic reported near your route.",
        "Safety Tip: Take breaks regularly to avoid fatigue.",
        "Company Update: Fuel surcharge has increased today."
    };

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        StartCoroutine(ShowRandomAlerts());
    }

    IEnumerator ShowRandomAlerts()
    {
        while (true)
        {
            // The float overload returns a value from 180 to 420 seconds, so each alert comes 3 to
            // 7 minutes after the previous one was cleared.
            float waitTime = Random.Range(180f, 420f); // 3-7 minutes
            yield return new WaitForSeconds(waitTime);

            // The int overload excludes the upper bound, so the index runs from 0 to 4.
            string message = companyMessages[Random.Range(0, companyMessages.Length)];
            alertText.text = message;

            if (beepSound != null && audioSource != null)
            {
                audioSource.PlayOneShot(beepSound);
            }

            yield return new WaitForSeconds(15f);
            alertText.text = "";
        }
    }
}
