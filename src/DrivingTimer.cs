/*
 * A standalone driving countdown shown as hh:mm:ss. It starts at driveTime and counts only between
 * a StartDrivingTimer or ResumeTimer call and a StopDrivingTimer or PauseTimer call;
 * ResetToEightHours, which OffDutyManager calls, refills it to 28800 seconds and starts it.
 */
using UnityEngine;
using TMPro;

public class DrivingTimer : MonoBehaviour
{
    public TextMeshProUGUI countdownText;
    public float driveTime = 39600f; // 11 hours in seconds

    private float currentTime;
    private bool timerRunning = false;

    void Start()
    {
        if (countdownText == null)
        {
            Debug.LogError("CountdownText is not assigned!");
            // Returning leaves currentTime at zero, so the check in Update never lets the
            // countdown run.
            return;
        }
        ResetTimer();
    }

    void Update()
    {
        if (timerRunning && currentTime > 0f)
        {
            currentTime -= Time.deltaTime;

            // Below 1800 seconds this logs on every frame whose floored seconds are a multiple of
            // 10, for example on each frame between 1790.0 and 1790.99.
            if (currentTime <= 1800f && Mathf.FloorToInt(currentTime) % 10 == 0)
            {
                Debug.Log("Driving time low! Take a break soon.");
            }

            UpdateCountdownDisplay();

            if (currentTime <= 0f)
            {
                timerRunning = false;
                countdownText.text = "00:00:00";
                Debug.Log("Driving time ended!");
            }
        }
    }

    public void StartDrivingTimer()
    {
        timerRunning = true;
    }

    public void StopDrivingTimer()
    {
        timerRunning = false;
    }

    void ResetTimer()
    {
        currentTime = driveTime;
        UpdateCountdownDisplay();
    }

    void UpdateCountdownDisplay()
    {
        int hours = Mathf.FloorToInt(currentTime / 3600f);
        int minutes = Mathf.FloorToInt((currentTime % 3600f) / 60f);
        int seconds = Mathf.FloorToInt(currentTime % 60f);
        countdownText.text = string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
    }

    public void PauseTimer()
    {
        timerRunning = false;
    }

    public void ResumeTimer()
    {
        timerRunning = true;
    }

    public void ResetToEightHours()
    {
        currentTime = 28800f; // 8 hours in seconds
        UpdateCountdownDisplay();
        timerRunning = true;
    }
}
