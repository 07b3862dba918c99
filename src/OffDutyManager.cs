/*
 * Tracks off-duty time and controls a DrivingTimer: entering off duty pauses the timer, returning
 * within 600 seconds resumes it, and staying 600 seconds or more refills it to eight hours.
 */
using UnityEngine;

public class OffDutyManager : MonoBehaviour
{
    public DrivingTimer drivingTimer;
    private float offDutyTime = 0f;
    private bool isOffDuty = false;

    void Update()
    {
        if (isOffDuty)
        {
            offDutyTime += Time.deltaTime;

            if (offDutyTime >= 600f) // 10 minutes
            {
                // ResetToEightHours also restarts the timer, and clearing isOffDuty stops the
                // count, so a later SetOnDuty does not resume it again.
                drivingTimer.ResetToEightHours();
                isOffDuty = false;
                Debug.Log("Off duty exceeded 10 minutes. Drive time reset.");
            }
        }
    }

    public void SetOffDuty()
    {
        if (!isOffDuty)
        {
            isOffDuty = true;
            offDutyTime = 0f;
            drivingTimer.PauseTimer();
            Debug.Log("Entered Off Duty. Timer paused.");
        }
    }

    public void SetOnDuty()
    {
        if (isOffDuty && offDutyTime < 600f)
        {
            drivingTimer.ResumeTimer();
            Debug.Log("Returned from Off Duty before 10 minutes. Timer resumed.");
        }

        isOffDuty = false;
        offDutyTime = 0f;
    }
}
