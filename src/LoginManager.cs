using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class LoginManager : MonoBehaviour
{
    public TMP_InputField usernameInput;   // Username input field
    public TMP_InputField passwordInput;   // Password input field
    public TextMeshProUGUI errorText;      // Error message display text
    /// <summary>
    /// This must name a scene that is included in the build, or LoadScene fails.
    /// </summary>
    public string nextSceneName = "ELogScene"; // Target scene name to load

    void Start()
    {
        if (errorText != null)
            errorText.text = "";
    }

    // Called when login button pressed
    public void OnLoginButtonPressed()
    {
        // Because of trimming, entries made only of spaces count as empty and are rejected.
        string username = usernameInput.text.Trim();
        string password = passwordInput.text.Trim();

        if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
        {
            if (errorText != null)
                errorText.text = "Please enter both username and password.";
            return;
        }

        // No password validation, just load target scene
        SceneManager.LoadScene(nextSceneName);
    }
}
