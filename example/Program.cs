// Example host: plays the part of the engine's scenes and of the player, on the stand-in in stubs/.
// Commands, one a line: type OBJECT TEXT | click OBJECT METHOD [ARGUMENT] | slide OBJECT VALUE | wait SECONDS | quit
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Scenes.Register();
SceneManager.LoadScene("LoginScene");
// This must be assigned before the first PrintChangedTexts call, because that local function reads
// it.
Dictionary<TextMeshProUGUI, string> shown = new Dictionary<TextMeshProUGUI, string>();
PrintChangedTexts();

string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    // The third piece keeps its spaces, so "type Username John Smith" sets the field to "John
    // Smith". A missing piece throws IndexOutOfRangeException, which the catch below reports.
    string[] words = line.Trim().Split(' ', 3); // command, object, the rest
    try
    {
        switch (words[0])
        {
            case "type":
                // "type Password" with no text clears the field. An unknown object name leaves
                // Find with null, and the NullReferenceException is caught below.
                GameObject.Find(words[1]).GetComponent<TMP_InputField>().text = words.Length > 2 ? words[2] : "";
                break;
            case "click": // what a button's OnClick does
                // call[0] is the method name and call[1] its argument. For "click RandomAlerts
                // ToggleAlerts false", Convert.ChangeType turns "false" into a bool.
                string[] call = words[2].Split(' ', 2);
                // This takes the object's first MonoBehaviour. On CompanyAlerts that is
                // CompanyAlertManager, since AudioSource is not a MonoBehaviour.
                MonoBehaviour script = GameObject.Find(words[1]).GetComponent<MonoBehaviour>();
                MethodInfo method = script.GetType().GetMethod(call[0]);
                // A method with no parameters gets an empty array, so call[1] is never read and
                // "click Login OnLoginButtonPressed" needs no argument. If the method name is not
                // found, GetMethod gives null and Invoke throws.
                method.Invoke(script, method.GetParameters().Select(p => Convert.ChangeType(call[1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
                break;
            case "slide":
                GameObject.Find(words[1]).GetComponent<Slider>().value = float.Parse(words[2], CultureInfo.InvariantCulture);
                break;
            case "wait":
                // The time is rounded to whole frames of 1/32 s, so "wait 1.5" runs 48 frames.
                Engine.RunFor(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            default:
                Console.WriteLine("Unknown command: " + words[0]);
                break;
        }
    }
    catch (Exception e)
    {
        // Reflection wraps a script's exception in TargetInvocationException, and GetBaseException
        // gets back the script's own message.
        Console.WriteLine("Error: " + e.GetBaseException().Message);
    }
    // This also runs after a failed command, because a step before the throw may already have
    // changed some text.
    PrintChangedTexts();
}
Application.Quit(); // OnApplicationQuit: the E-Log saves

void PrintChangedTexts()
{
    // This covers only the current scene's objects. A freshly loaded scene's components are new
    // keys, so any text they already show gets printed.
    foreach (TextMeshProUGUI text in GameObject.FindObjectsOfType<TextMeshProUGUI>())
    {
        // A text that is still empty matches the "" default and prints nothing.
        if (text.text != shown.GetValueOrDefault(text, ""))
            Console.WriteLine(text.gameObject.name + ": " + text.text);
        shown[text] = text.text;
    }
}

// Build Settings: the scenes that SceneManager.LoadScene can load, their objects named and wired
public static class Scenes
{
    /// <summary>
    /// Each name maps to a builder. LoadScene clears the objects, runs the builder and then sends
    /// Start, so every field must be wired here before any script starts.
    /// </summary>
    public static void Register()
    {
        SceneManager.buildSettings["LoginScene"] = LoginScene;
        SceneManager.buildSettings["ELogScene"] = ELogScene;
    }

    /// <summary>
    /// Each component gets its own GameObject, so commands and tests reach it by this name. The
    /// GameObject constructor adds it to the scene being built.
    /// </summary>
    static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();
    static TextMeshProUGUI Text(string name) => Add<TextMeshProUGUI>(name);
    static AudioClip Clip(string name) => new AudioClip { name = name }; // a blank placeholder

    static void LoginScene()
    {
        LoginManager login = Add<LoginManager>("Login");
        login.usernameInput = Add<TMP_InputField>("Username");
        login.passwordInput = Add<TMP_InputField>("Password");
        login.errorText = Text("ErrorText");
    }

    static void ELogScene()
    {
        DriverDutyManager eLog = Add<DriverDutyManager>("ELog");
        eLog.drivingText = Text("DrivingText");
        eLog.onDutyText = Text("OnDutyText");
        eLog.seventyHourText = Text("SeventyHourText");
        eLog.offDutyForOnDutyTimer = Text("OffDutyText");
        eLog.dutyStatusText = Text("DutyStatusText");

        DrivingTimer drivingTimer = Add<DrivingTimer>("DrivingTimer");
        drivingTimer.countdownText = Text("DrivingTimerText");
        // OffDuty gets the same DrivingTimer instance, so its calls act on the timer that
        // DrivingTimerText shows.
        Add<OffDutyManager>("OffDuty").drivingTimer = drivingTimer;
        Add<OnDutyTimer>("OnDutyTimer").countdownText = Text("OnDutyTimerText");

        DutyStatusManager dutyStatus = Add<DutyStatusManager>("DutyStatus");
        dutyStatus.alertText = Text("StatusAlertText");
        dutyStatus.statusChangeClip = Clip("status-change");

        // Unlike the objects made by Add, this object holds two components, an AudioSource and the
        // manager.
        GameObject companyAlerts = new GameObject("CompanyAlerts");
        companyAlerts.AddComponent<AudioSource>();
        CompanyAlertManager companyAlertManager = companyAlerts.AddComponent<CompanyAlertManager>();
        companyAlertManager.alertText = Text("CompanyAlertText");
        companyAlertManager.beepSound = Clip("beep");

        RandomAlertPlayer randomAlerts = Add<RandomAlertPlayer>("RandomAlerts");
        randomAlerts.alertText = Text("RandomAlertText");
        // The messages and clips pair up by index; the tests look up the clip by the shown
        // message's position, so both arrays need the same length and order.
        randomAlerts.alertMessages = new[] { "Weigh station ahead.", "Check your tire pressure.", "Fuel stop in 20 miles." };
        randomAlerts.alertClips = new[] { Clip("weigh-station"), Clip("tire-pressure"), Clip("fuel-stop") };

        AudioSettingsManager audioSettings = Add<AudioSettingsManager>("AudioSettings");
        audioSettings.audioMixer = new AudioMixer();
        audioSettings.audioMixer.exposedParameters["MasterVolume"] = 0f; // dB
        audioSettings.volumeSlider = Add<Slider>("VolumeSlider");
        audioSettings.volumeText = Text("VolumeText");

        GameObject clickSound = new GameObject("ClickSound");
        ButtonClickSound buttonClickSound = clickSound.AddComponent<ButtonClickSound>();
        // The AudioSource sits on the same object as the script and carries the "click" clip, so
        // PlayClick prints "Speaker: click".
        buttonClickSound.clickSound = clickSound.AddComponent<AudioSource>();
        buttonClickSound.clickSound.clip = Clip("click");
    }
}
