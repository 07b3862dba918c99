using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// One class, so that the tests run one at a time over the stand-in's shared state
public class ELogTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this writer holds only the current test's
    /// lines.
    /// </summary>
    readonly StringWriter output = new StringWriter(); // Debug and speaker lines

    public ELogTests()
    {
        // This redirects the whole process's console, so Debug and AudioSource lines written
        // during the test land in output.
        Console.SetOut(output);
        // Assigning by key replaces the entries, so registering again before every test is
        // harmless.
        Scenes.Register(); // the example's scenes
    }

    /// <summary>
    /// If no object has that name, this throws a NullReferenceException and the test fails.
    /// </summary>
    static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
    static string Text(string name) => Find<TextMeshProUGUI>(name).text;

    static DriverDutyManager LoadELog()
    {
        SceneManager.LoadScene("ELogScene");
        return Find<DriverDutyManager>("ELog");
    }

    // Lets time pass a second at a time, up to the limit, until the text shows something
    static void WaitForText(string name, int limit)
    {
        // Each step is 32 frames, and the loop stops at the first second in which the text is not
        // empty. If the limit runs out first, the assertion below fails.
        for (int second = 0; second < limit && Text(name) == ""; second++)
            Engine.RunFor(1f);
        Assert.NotEqual("", Text(name));
    }

    [Fact]
    public void LoginNeedsBothFieldsThenLoadsTheELog()
    {
        SceneManager.LoadScene("LoginScene");
        Find<TMP_InputField>("Username").text = "driver1";
        Find<LoginManager>("Login").OnLoginButtonPressed();
        // With only the username filled in, pressing login stays in the login scene and shows the
        // error.
        Assert.Equal("Please enter both username and password.", Text("ErrorText"));

        Find<TMP_InputField>("Password").text = "secret";
        Find<LoginManager>("Login").OnLoginButtonPressed();
        // The second press loaded ELogScene, which cleared the login objects. DrivingText was set
        // by the new scene's Start calls.
        Assert.Null(GameObject.Find("Login"));
        Assert.Equal("11:00:00", Text("DrivingText"));
    }

    [Fact]
    public void DrivingCountsDownTheDrivingAndSeventyHourClocks()
    {
        DriverDutyManager eLog = LoadELog();
        Assert.Equal(new[] { "11:00:00", "08:00:00", "70:00:00", "Status: Off Duty" },
            new[] { Text("DrivingText"), Text("OnDutyText"), Text("SeventyHourText"), Text("DutyStatusText") });

        eLog.StartDriving();
        // 3600 s is 115200 frames of 1/32 s, which adds up exactly in floats. One hour of driving
        // takes 11:00:00 to 10:00:00 and 70:00:00 to 69:00:00.
        Engine.RunFor(3600f);
        Assert.Equal("10:00:00", Text("DrivingText"));
        Assert.Equal("69:00:00", Text("SeventyHourText"));
        Assert.Equal("Status: On Duty - Driving", Text("DutyStatusText"));
    }

    [Fact]
    public void OffDutyResetsDrivingAfterTenMinutesAndTheSeventyHourClockAfterAnHour()
    {
        DriverDutyManager eLog = LoadELog();
        eLog.StartDriving();
        Engine.RunFor(3600f);
        eLog.SetOffDuty();
        Engine.RunFor(600f);
        Assert.Equal("08:00:00", Text("DrivingText"));
        Assert.Equal("00:10:00", Text("OffDutyText"));
        // The seventy-hour clock went on dropping through the ten minutes off duty: 69:00:00 minus
        // 10 minutes gives 68:50:00.
        Assert.Equal("68:50:00", Text("SeventyHourText"));

        // 600 s plus 3000 s makes a full hour off duty, after which the clock is back to 70:00:00.
        Engine.RunFor(3000f);
        Assert.Equal("70:00:00", Text("SeventyHourText"));
    }

    [Fact]
    public void ShortOffDutyKeepsDrivingAndEachStatusShowsItsText()
    {
        DriverDutyManager eLog = LoadELog();
        eLog.StartDriving();
        Engine.RunFor(3600f);
        eLog.SetOffDuty();
        // 300 s is half of the 600 s that reset driving in the test above, so the hour already
        // driven still counts.
        Engine.RunFor(300f);
        eLog.SetOnDutyNotDriving();
        Assert.Equal("10:00:00", Text("DrivingText"));
        Assert.Equal("00:00:00", Text("OffDutyText"));
        Assert.Equal("Status: On Duty - Not Driving", Text("DutyStatusText"));
        Engine.RunFor(60f); // not driving: the driving clock stays
        Assert.Equal("10:00:00", Text("DrivingText"));

        eLog.SetSleeperBerth();
        Assert.Equal("Status: Sleeper Berth", Text("DutyStatusText"));
        eLog.SetPersonalConveyance();
        Assert.Equal("Status: Personal Conveyance", Text("DutyStatusText"));
        eLog.StartDriving(); // driving again goes on from what is left
        Engine.RunFor(60f);
        // One more minute of driving takes 10:00:00 to 09:59:00, so the sleeper berth and personal
        // conveyance changes kept what was left.
        Assert.Equal("09:59:00", Text("DrivingText"));
    }

    [Fact]
    public void QuitSavesTheLogAndLoadBringsItBack()
    {
        DriverDutyManager eLog = LoadELog();
        eLog.StartDriving();
        Engine.RunFor(3600f);
        eLog.SetSleeperBerth();
        Engine.RunFor(600f);
        // OnApplicationQuit is what saves, and it writes to the PlayerPrefs file that the load
        // below reads back.
        Application.Quit();
        Assert.Contains("E-Log data saved.", output.ToString());

        LoadELog().LoadELogData();
        // These are the clocks at quit time: one hour of driving and ten minutes in the sleeper
        // berth take the on-duty clock from 08:00:00 to 07:50:00 and the seventy-hour clock to
        // 68:50:00.
        Assert.Equal(new[] { "10:00:00", "07:50:00", "68:50:00", "Status: Sleeper Berth" },
            new[] { Text("DrivingText"), Text("OnDutyText"), Text("SeventyHourText"), Text("DutyStatusText") });
    }

    [Fact]
    public void OffDutyPausesTheDrivingTimerThenResumesOrResetsIt()
    {
        LoadELog();
        DrivingTimer drivingTimer = Find<DrivingTimer>("DrivingTimer");
        OffDutyManager offDuty = Find<OffDutyManager>("OffDuty");
        drivingTimer.StartDrivingTimer();
        Engine.RunFor(3600f);
        Assert.Equal("10:00:00", Text("DrivingTimerText"));

        offDuty.SetOffDuty();
        Engine.RunFor(300f);
        // The 300 s off duty pause the timer without resetting it, and SetOnDuty lets it run on
        // from 10:00:00.
        Assert.Equal("10:00:00", Text("DrivingTimerText"));
        offDuty.SetOnDuty();
        Engine.RunFor(60f);
        Assert.Equal("09:59:00", Text("DrivingTimerText"));

        offDuty.SetOffDuty();
        Engine.RunFor(600f);
        // 600 s off duty reset it to 08:00:00. The next minute counts it down again although no
        // call came in between.
        Assert.Equal("08:00:00", Text("DrivingTimerText"));
        Engine.RunFor(60f);
        Assert.Equal("07:59:00", Text("DrivingTimerText"));
        drivingTimer.StopDrivingTimer();
        drivingTimer.StartDrivingTimer(); // goes on from what is left
        Assert.Equal("07:59:00", Text("DrivingTimerText"));
    }

    [Fact]
    public void OnDutyTimerCountsDownAndResetStopsIt()
    {
        LoadELog();
        OnDutyTimer onDutyTimer = Find<OnDutyTimer>("OnDutyTimer");
        onDutyTimer.StartOnDutyTimer();
        Engine.RunFor(3600f);
        Assert.Equal("07:00:00", Text("OnDutyTimerText"));

        onDutyTimer.ResetTimer();
        Engine.RunFor(60f);
        // After the reset the text shows the full 08:00:00 and does not move over the next minute.
        Assert.Equal("08:00:00", Text("OnDutyTimerText"));
    }

    [Fact]
    public void DutyStatusShowsPlaysAndClearsFiveSecondsAfterTheLastChange()
    {
        LoadELog();
        DutyStatusManager dutyStatus = Find<DutyStatusManager>("DutyStatus");
        dutyStatus.SetDutyStatus("Off Duty");
        Assert.Equal("Status: Off Duty", Text("StatusAlertText"));
        // The status text and the sound come at once, before any time passes.
        Assert.Contains("Speaker: status-change", output.ToString());

        Engine.RunFor(3f);
        dutyStatus.SetDutyStatus("Sleeper Berth");
        // The second change comes at 3 s, so the first change's five seconds end at 5 s, inside
        // this wait, and yet the text is still shown at 6 s.
        Engine.RunFor(3f);
        Assert.Equal("Status: Sleeper Berth", Text("StatusAlertText"));
        Engine.RunFor(2f);
        // At 8 s, five seconds after the second change, the text is cleared, so each change
        // restarts the five seconds.
        Assert.Equal("", Text("StatusAlertText"));
    }

    [Fact]
    public void CompanyAlertShowsWithinSevenMinutesWithTheBeepThenClears()
    {
        LoadELog();
        Engine.RunFor(179f);
        Assert.Equal("", Text("CompanyAlertText"));
        // The 179 s already passed plus at most 241 more reach 420 s, which is seven minutes.
        WaitForText("CompanyAlertText", 420 - 179);
        Assert.Contains("Speaker: beep", output.ToString());

        // The text appeared during the last one-second step. After 14 more seconds it has been
        // shown for under 15 s, and the next second takes it past 15 s.
        Engine.RunFor(14f);
        Assert.NotEqual("", Text("CompanyAlertText"));
        Engine.RunFor(1f);
        Assert.Equal("", Text("CompanyAlertText"));
    }

    [Fact]
    public void RandomAlertPlaysItsOwnClipClearsAndStopsWhenToggledOff()
    {
        LoadELog();
        RandomAlertPlayer randomAlerts = Find<RandomAlertPlayer>("RandomAlerts");
        WaitForText("RandomAlertText", (int)randomAlerts.maxDelay);
        string message = Text("RandomAlertText");
        int index = Array.IndexOf(randomAlerts.alertMessages, message);
        // The clip's speaker line comes directly before the alert line, and the clip is found at
        // the same index as the shown message.
        Assert.Contains($"Speaker: {randomAlerts.alertClips[index].name}{Environment.NewLine}Alert: {message}", output.ToString());

        Engine.RunFor(4f);
        Assert.Equal(message, Text("RandomAlertText"));
        Engine.RunFor(1f);
        Assert.Equal("", Text("RandomAlertText"));

        randomAlerts.ToggleAlerts(false);
        // Only output written after this point is searched, so the alert already logged above does
        // not count.
        int seen = output.ToString().Length;
        Engine.RunFor(randomAlerts.maxDelay);
        Assert.DoesNotContain("Alert: ", output.ToString().Substring(seen));
    }

    [Fact]
    public void VolumeSliderSetsTheMixerAndShowsThePercentage()
    {
        LoadELog();
        Assert.Equal("Volume: 100%", Text("VolumeText"));
        // The stub raises onValueChanged only on a real change, and -40 differs from the slider's
        // starting value.
        Find<Slider>("VolumeSlider").value = -40f;
        Find<AudioSettingsManager>("AudioSettings").audioMixer.GetFloat("MasterVolume", out float volume);
        // The script wrote the slider's value straight to the exposed mixer parameter.
        Assert.Equal(-40f, volume);
        Assert.Equal("Volume: 50%", Text("VolumeText"));
    }

    [Fact]
    public void ClickSoundPlaysOrWarnsWhenUnassigned()
    {
        LoadELog();
        ButtonClickSound clickSound = Find<ButtonClickSound>("ClickSound");
        clickSound.PlayClick();
        Assert.Contains("Speaker: click", output.ToString());

        clickSound.clickSound = null;
        // Setting the field to null leaves the script without a source, and it logs a warning
        // instead of playing.
        clickSound.PlayClick();
        Assert.Contains("Warning: Click sound not assigned.", output.ToString());
    }

    [Fact]
    public void UnwiredScriptsLogWhatIsMissingAndStayIdle()
    {
        // This scene exists only for this test. Its scripts get no text, clip, mixer or countdown
        // references, so their Start calls log what is missing.
        SceneManager.buildSettings["Unwired"] = () =>
        {
            new GameObject("ELog").AddComponent<DriverDutyManager>();
            new GameObject("DrivingTimer").AddComponent<DrivingTimer>();
            new GameObject("OnDutyTimer").AddComponent<OnDutyTimer>();
            new GameObject("RandomAlerts").AddComponent<RandomAlertPlayer>();
            AudioSettingsManager audioSettings = new GameObject("AudioSettings").AddComponent<AudioSettingsManager>();
            audioSettings.volumeSlider = new GameObject("VolumeSlider").AddComponent<Slider>();
            audioSettings.volumeText = new GameObject("VolumeText").AddComponent<TextMeshProUGUI>();
        };
        SceneManager.LoadScene("Unwired");
        Assert.Contains("Error: One or more required text fields are not assigned!", output.ToString());
        Assert.Contains("Error: CountdownText is not assigned!", output.ToString());
        Assert.Contains("Warning: No alert clips assigned!", output.ToString());
        Assert.Contains("Error: Missing AudioMixer or Slider reference!", output.ToString());

        Find<OnDutyTimer>("OnDutyTimer").StartOnDutyTimer();
        Engine.RunFor(1f); // disabled: no Update reaches its missing text
        Find<Slider>("VolumeSlider").value = -40f;
        // The change reaches no listener that updates the text, so VolumeText stays empty.
        Assert.Equal("", Text("VolumeText"));
    }
}
