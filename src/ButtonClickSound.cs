/*
 * Plays the assigned AudioSource on each PlayClick call, logging a warning instead when none is
 * assigned.
 */
using UnityEngine;

public class ButtonClickSound : MonoBehaviour
{
    public AudioSource clickSound;

    public void PlayClick()
    {
        if (clickSound != null)
        {
            clickSound.Play();
        }
        else
        {
            Debug.LogWarning("Click sound not assigned.");
        }
    }
}
