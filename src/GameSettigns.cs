/*
 * Stores the sound and vibration switches in PlayerPrefs as 1 for on and 2 for off, and mirrors
 * them onto the canSound and canVib flags and the toggle animations. CheckSoundVib loads both
 * values at Start; each button handler then flips its cached value, saves it and applies the same
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSettigns : MonoBehaviour
{
    /// <summary>
    /// Cached SoundStatus; it is 0 until CheckSoundVib runs, and while it is 0 the sound button
    /// does nothing.
    /// </summary>
    private int soundStatus;
    private int vibrationStatus;
    public LevelManager lm;
    public PlayerController pc;
    public Animator sndAnim, vibAnim,spAnim;

    private void Start()
    {
        CheckSoundVib();
    }

    public void CheckSoundVib()
    {
        // A missing key yields 1, so sound starts on; a stored value other than 1 or 2 matches
        // neither branch and leaves the flags unchanged.
        soundStatus = PlayerPrefs.GetInt("SoundStatus", 1);

        if (soundStatus == 2)
        {
            // Layer -1 with time 0 restarts the named state from its beginning.
            sndAnim.Play("tOff", -1, 0f);
            lm.canSound = false;
            pc.canSound = false;
        }
        if (soundStatus == 1)
        {
            sndAnim.Play("tOn", -1, 0f);
            lm.canSound = true;
            pc.canSound = true;
        }

        vibrationStatus = PlayerPrefs.GetInt("VibrationStatus", 1);

        if (vibrationStatus == 2)
        {          
            vibAnim.Play("tOff", -1, 0f);
            // Vibration is applied to the level manager only.
            lm.canVib = false;
        }
        if (vibrationStatus == 1)
        {
            vibAnim.Play("tOn", -1, 0f);
            lm.canVib = true;
        }
    }

    public void OnSoundButtonPressed()
    {
        if (soundStatus == 1)
        {
            soundStatus = 2;
            PlayerPrefs.SetInt("SoundStatus", soundStatus);
            sndAnim.Play("tOff", -1, 0f);
            lm.canSound = false;
            pc.canSound = false;
        }
        else if (soundStatus == 2)
        {
            soundStatus = 1;
            PlayerPrefs.SetInt("SoundStatus", soundStatus);
            sndAnim.Play("tOn", -1, 0f);
            lm.canSound = true;
            pc.canSound = true;
        }
    }

    // vibration button presed
    public void OnVibrationButtonPressed()
    {
        if (vibrationStatus == 1)
        {
            vibrationStatus = 2;
            PlayerPrefs.SetInt("VibrationStatus", vibrationStatus);
            vibAnim.Play("tOff", -1, 0f);
            lm.canVib = false;
        }
        else if (vibrationStatus == 2)
        {
            vibrationStatus = 1;
            PlayerPrefs.SetInt("VibrationStatus", vibrationStatus);
            vibAnim.Play("tOn", -1, 0f);
            lm.canVib = true;
        }
    }
}
