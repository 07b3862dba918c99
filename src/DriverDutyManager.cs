/*
 * Simulates an electronic driver log with four clocks: driving, on-duty and 70-hour countdowns,
 * plus an off-duty timer that counts up. Public status methods, meant for UI buttons, set the
 * active flags and the status text; Update then advances the flagged clocks and applies the
 * off-duty resets at 600 and 3600 seconds. The save and load methods share the same remaining-time
 * fields and store them in PlayerPrefs. Start must succeed first, because the display methods
 * write to the text fields it checks.
 */
using UnityEngine;
using TMPro;

public class DriverDutyManager : MonoBehaviour
{
    [Header("Driving Timer")]
    public TextMeshProUGUI drivingText;
    /// <summary>
    /// In seconds: 11 × 3600 = 39600. Start copies it into drivingTimeLeft, and so does
    /// ResetDrivingTimer.
    /// </summary>
    public float drivingLimit = 39600f; // 11 hours
    private float drivingTimeLeft;
    private bool drivingActive;

    [Header("On Duty Timer")]
    public TextMeshProUGUI onDutyText;
    public float onDutyLimit = 28800f; // 8 hours
    private float onDutyTimeLeft;
    private bool onDutyActive;

    [Header("70-Hour Clock")]
    public TextMeshProUGUI seventyHourText;
    /// <summary>
    /// 70 × 3600 = 252000 seconds. It has no Inspector field, so besides the countdown only the
    /// one-hour off-duty reset and LoadELogData change it.
    /// </summary>
    private float seventyHourTimeLeft = 252000f; // 70 hours
    private bool seventyHourActive;

    [Header("Off Duty Tracker")]
    private float offDutyTimer;
    private bool isOffDuty;

    [Header("Off Duty Display")]
    public TextMeshProUGUI offDutyForOnDutyTimer;

    [Header("Duty Status Display")]
    public TextMeshProUGUI dutyStatusText;

    void Start()
    {
        if (drivingText == null || onDutyText == null || seventyHourText == null || offDutyForOnDutyTimer == null || dutyStatusText == null)
        {
            Debug.LogError("One or more required text fields are not assigned!");
            // Disabling the component stops Update, so the countdowns never write to a missing
            // text field.
            enabled = false;
            return;
        }

        drivingTimeLeft = drivingLimit;
        onDutyTimeLeft = onDutyLimit;

        UpdateDrivingDisplay();
        UpdateOnDutyDisplay();
        Update70HourDisplay();
        // The text starts as Off Duty, but isOffDuty stays false, so the off-duty timer does not
        // count until SetOffDuty is called.
        UpdateDutyStatusDisplay("Off Duty");

        offDutyForOnDutyTimer.text = "00:00:00"; // Initialize off duty timer display
        seventyHourActive = false; // 70-hour clock off initially
    }

    void Update()
    {
        // Update timers only if active and > 0
        if (drivingActive && drivingTimeLeft > 0f)
        {
            // On the last frame Time.deltaTime can take the value below zero; the branch below
            // then writes a fixed zero instead of formatting the negative remainder.
            drivingTimeLeft -= Time.deltaTime;
            UpdateDrivingDisplay();

            if (drivingTimeLeft <= 0f)
            {
                drivingActive = false;
                drivingText.text = "00:00:00";
                Debug.Log("Driving time ended!");
            }
        }

        if (onDutyActive && onDutyTimeLeft > 0f)
        {
            onDutyTimeLeft -= Time.deltaTime;
            UpdateOnDutyDisplay();

            if (onDutyTimeLeft <= 0f)
            {
                onDutyActive = false;
                onDutyText.text = "00:00:00";
                Debug.Log("On-duty time ended!");
            }
        }

        // SetOffDuty does not clear seventyHourActive, so this clock keeps running while off duty
        // until the one-hour reset.
        if (seventyHourActive && seventyHourTimeLeft > 0f)
        {
            seventyHourTimeLeft -= Time.deltaTime;
            Update70HourDisplay();

            if (seventyHourTimeLeft <= 0f)
            {
                seventyHourActive = false;
                seventyHourText.text = "00:00:00";
                Debug.Log("70-hour time ended!");
            }
        }

        // Off duty timer updates while isOffDuty is true
        if (isOffDuty)
        {
            offDutyTimer += Time.deltaTime;
            offDutyForOnDutyTimer.text = FormatTime(offDutyTimer);

            // Once 600 seconds have passed, this runs every frame, holding the driving time at
            // 28800 and repeating the log line for as long as off duty lasts.
            if (offDutyTimer >= 600f) // 10 minutes reset driving timer
            {
                ResetDrivingToEightHours();
                Debug.Log("Off Duty ≥ 10 min: Driving reset to 8 hours.");
            }

            // Clearing seventyHourActive stops this reset from repeating on later frames unless
            // another method sets the clock active again.
            if (offDutyTimer >= 3600f) // 1 hour: reset 70-hour clock & pause it
            {
                if (seventyHourActive)
                {
                    seventyHourTimeLeft = 252000f;
                    seventyHourActive = false;
                    Debug.Log("Off Duty ≥ 1 hour: 70-hour clock reset and paused.");
                    Update70HourDisplay();
                }
            }
        }
    }

    // Driving Timer Controls
    public void StartDriving()
    {
        drivingActive = true;
        isOffDuty = false;
        // Driving ends off duty directly, without CheckCancelOffDuty, so the driving time keeps
        // its current value; onDutyActive is also left as it was.
        offDutyTimer = 0f;

        seventyHourActive = true; // Start 70-hour clock when driving starts
        UpdateDutyStatusDisplay("On Duty - Driving");
    }

    /// <summary>
    /// StopDriving and PauseDriving have the same effect: neither changes drivingTimeLeft, so
    /// ResumeDriving continues from the same point.
    /// </summary>
    public void StopDriving()
    {
        drivingActive = false;
    }

    public void PauseDriving()
    {
        drivingActive = false;
    }

    public void ResumeDriving()
    {
        drivingActive = true;
    }

    void ResetDrivingTimer()
    {
        drivingTimeLeft = drivingLimit;
        UpdateDrivingDisplay();
    }

    /// <summary>
    /// Uses a fixed 28800 seconds (8 × 3600), not drivingLimit, so changing drivingLimit in the
    /// Inspector does not affect it.
    /// </summary>
    void ResetDrivingToEightHours()
    {
        drivingTimeLeft = 28800f; // 8 hours in seconds
        UpdateDrivingDisplay();
    }

    void UpdateDrivingDisplay()
    {
        drivingText.text = FormatTime(drivingTimeLeft);
    }

    // On Duty Timer Controls
    public void StartOnDuty()
    {
        // Unlike the Set status methods, this leaves isOffDuty and the status text alone, so an
        // off-duty timer already counting keeps counting.
        onDutyActive = true;
        seventyHourActive = true;
    }

    public void ResetOnDuty()
    {
        onDutyTimeLeft = onDutyLimit;
        onDutyActive = false;
        UpdateOnDutyDisplay();
    }

    void UpdateOnDutyDisplay()
    {
        onDutyText.text = FormatTime(onDutyTimeLeft);
    }

    // Off Duty: restarts the off duty timer and pauses driving and on duty
    public void SetOffDuty()
    {
        // Because offDutyTimer is zeroed here, calling SetOffDuty again while already off duty
        // starts the 600- and 3600-second thresholds over.
        isOffDuty = true;
        offDutyTimer = 0f;
        offDutyForOnDutyTimer.text = "00:00:00";

        PauseDriving();
        onDutyActive = false;

        UpdateDutyStatusDisplay("Off Duty");
    }

    // On Duty but Not Driving
    public void SetOnDutyNotDriving()
    {
        // This runs first so the reset is judged on the elapsed off-duty time before that time is
        // cleared.
        CheckCancelOffDuty("On Duty - Not Driving");

        PauseDriving();

        onDutyActive = true;
        seventyHourActive = true;
    }

    // Sleeper Berth
    public void SetSleeperBerth()
    {
        CheckCancelOffDuty("Sleeper Berth");

        StopDriving();
        onDutyActive = true;
        seventyHourActive = true;
    }

    // Personal Conveyance
    public void SetPersonalConveyance()
    {
        CheckCancelOffDuty("Personal Conveyance");

        PauseDriving();
        onDutyActive = true;
        seventyHourActive = true;
    }

    // Cancels off duty and applies reset timers if off duty >= 10 min
    private void CheckCancelOffDuty(string newStatus)
    {
        // Only a stretch of off duty is judged; from any other status the method just starts the
        // clocks and sets the text. Example: 400 seconds off duty keeps the current driving time,
        // while 700 seconds sets it to 28800.
        if (isOffDuty)
        {
            if (offDutyTimer < 600f) // Less than 10 min
            {
                Debug.Log($"Off Duty < 10 min: Drive time NOT reset on switching to {newStatus}.");
            }
            else
            {
                ResetDrivingToEightHours();
                Debug.Log("Off Duty ≥ 10 min: Driving timer reset.");
            }

            isOffDuty = false;
            offDutyTimer = 0f;
            offDutyForOnDutyTimer.text = "00:00:00";
        }

        onDutyActive = true;
        seventyHourActive = true;

        UpdateDutyStatusDisplay(newStatus);
    }

    // 70-Hour Clock
    void Update70HourDisplay()
    {
        seventyHourText.text = FormatTime(seventyHourTimeLeft);
    }

    void UpdateDutyStatusDisplay(string status)
    {
        if (dutyStatusText != null)
        {
            dutyStatusText.text = "Status: " + status;
        }
    }

    string FormatTime(float time)
    {
        // Example: 3725.6 seconds gives 1 hour, 125.6 / 60 → 2 minutes and 3725.6 % 60 = 5.6 → 5
        // seconds, shown as 01:02:05. Hours are not capped, so 252000 shows as 70:00:00.
        int hours = Mathf.FloorToInt(time / 3600f);
        int minutes = Mathf.FloorToInt((time % 3600f) / 60f);
        int seconds = Mathf.FloorToInt(time % 60f);
        return string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);
    }

    void OnApplicationQuit()
    {
        // Only the remaining times, the off-duty time and the status text are stored; the active
        // flags and isOffDuty are not.
        SaveELogData();
    }

    public void SaveELogData()
    {
        PlayerPrefs.SetString("dutyStatus", dutyStatusText.text);
        PlayerPrefs.SetFloat("drivingTimeLeft", drivingTimeLeft);
        PlayerPrefs.SetFloat("onDutyTimeLeft", onDutyTimeLeft);
        PlayerPrefs.SetFloat("seventyHourTimeLeft", seventyHourTimeLeft);
        PlayerPrefs.SetFloat("offDutyTimer", offDutyTimer);
        PlayerPrefs.Save();
        Debug.Log("E-Log data saved.");
    }

    public void LoadELogData()
    {
        if (PlayerPrefs.HasKey("drivingTimeLeft"))
        {
            // The stored text already contains the Status: prefix, so it is written back directly
            // rather than through UpdateDutyStatusDisplay.
            dutyStatusText.text = PlayerPrefs.GetString("dutyStatus");
            drivingTimeLeft = PlayerPrefs.GetFloat("drivingTimeLeft");
            onDutyTimeLeft = PlayerPrefs.GetFloat("onDutyTimeLeft");
            seventyHourTimeLeft = PlayerPrefs.GetFloat("seventyHourTimeLeft");
            offDutyTimer = PlayerPrefs.GetFloat("offDutyTimer");

            // The active flags are not restored, so the loaded clocks stay paused until a status
            // method is called.
            UpdateDrivingDisplay();
            UpdateOnDutyDisplay();
            Update70HourDisplay();
            offDutyForOnDutyTimer.text = FormatTime(offDutyTimer);

            Debug.Log("E-Log data loaded.");
        }
        else
        {
            Debug.Log("No saved E-Log data found.");
        }
    }
}
