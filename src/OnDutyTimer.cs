/*
 * A single on-duty countdown from 28800 seconds, shown as hh:mm:ss; StartOnDutyTimer runs it and
 * ResetTimer refills and stops it.
 */
using UnityEngine;
using TMPro;

public class OnDutyTimer : MonoBehaviour
{
    public TextMeshProUGUI countdownText;
    private float remainingTime = 28800f; // 8 hours
    private bool timerRunning = false;

    void Start()
    {
        if (countdownText == null)
        {
            Debug.LogError("CountdownText is not assigned! Drag a TextMeshProUGUI object into the script field.");
            // Disabling the component stops Update, so the countdown never writes to a missing
            // text field.
            enabled = false;
            return;
        }

        UpdateCountdownDisplay();
    }

    void Update()
    {
        if (timerRunning && remainingTime > 0)
        {
            remainingTime -= Time.deltaTime;
            UpdateCountdownDisplay();
        }
        else if (timerRunning && remainingTime <= 0)
        {
            // This branch runs on the frame after the time reaches zero, because the first branch
            // only subtracts; it then replaces the display with a fixed zero.
            timerRunning = false;
            countdownText.text = "00:00:00";
            Debug.Log("Timer Finished!");
        }
    }

    public void StartOnDutyTimer()
    {
        // Starting never refills the time: after the countdown ends, Update stops a new start
        // again on the next frame until ResetTimer is called.
        if (!timerRunning)
        {
            timerRunning = true;
        }
    }

    public void ResetTimer()
    {
        remainingTime = 28800f;
        UpdateCountdownDisplay();
        timerRunning = false;
    }

    private void UpdateCountdownDisplay()
    {
        int hours = Mathf.FloorToInt(remainingTime / 3600);
        int minutes = Mathf.FloorToInt((remainingTime % 3600) / 60);
        int seconds = Mathf.FloorToInt(remainingTime % 60);
        countdownText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);
    }
}
