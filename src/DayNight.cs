/*
 * Switches the scene between a day and a night look and closes the settings and feedback panels.
 * Start restores the mode saved under the "dn" PlayerPrefs key. LightOn and LightOff recolour the
 * camera background and HUD texts, swap which mode button is visible and save the choice.
 * DoneButton closes both panels after their closing animation and can save an opt-out that
 * LevelManager reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DayNight : MonoBehaviour
{
    public LevelManager lm;
    public PlayerController pc;

    [Header("Camera")]
    public Camera mainCam;
    public Color camDay;
    public Color camNig;
    private int dn;
    private int sn;
    private int vb;

    [Header("UI Buttons")]
    public GameObject imgDay;
    [Header("UI Buttons")]
    public GameObject imgNig;

    [Header("Level")]
    public Text Level;
    public Color levelDay;
    public Color levelNight;

    [Header("Score")]
    public Text Score;
    public Color scoreDay;
    public Color scoreNight;

    [Header("Combo")]
    public Text combo;
    public Color comboDay;
    public Color comboNight;

    [Header("Target Score")]
    public Text tScoreStart;
    public Color tsDay;
    public Color tsNight;

    [Header("GameOver Panel")]
    public Text LFailed;
    public Text lfScore;
    public Text num;
    public Text targ;

    [Space(5)]
    public GameObject setPannel;
    public Animator spAnim,feedAnim;
    public GameObject spPanel,feedPanel;
    public GameSettigns gs;

    public Toggle dontShow;



    private void Start()
    {
        
        // A missing key reads as 0, so a first launch starts in day mode; any non-zero value
        // selects night.
        if (PlayerPrefs.GetInt("dn", 0) == 0)
        {
            LightOn();
        }
        else
        {
            LightOff();
        }

    }

    public void LightOn()
    {
        mainCam.backgroundColor = camDay;
        // In day mode the night button is the one shown, so the visible button always offers the
        // other mode.
        imgNig.SetActive(true);
        imgDay.SetActive(false);

        Level.color = levelDay;
        Score.color = scoreDay;
        combo.color = comboDay;
        tScoreStart.color = tsDay;

        dn = 0;
        PlayerPrefs.SetInt("dn", dn);
    }

    public void LightOff()
    {
        mainCam.backgroundColor = camNig;
        imgDay.SetActive(true);
        imgNig.SetActive(false);

        Level.color = levelNight;
        Score.color = scoreNight;
        combo.color = comboNight;
        tScoreStart.color = tsNight;


        dn = 1;
        PlayerPrefs.SetInt("dn", dn);
    }

    public void OnSettings()
    {
        setPannel.SetActive(true);
        gs.CheckSoundVib();
    }

    public void DoneButton()
    {
        spAnim.Play("Done",-1,0);
        feedAnim.Play("Done",-1,0);
        // A stored ShowFeed of 1 makes LevelManager.Awake hide the feedback panel and stop
        // counting launches on later runs.
        if (dontShow.isOn)
        {
            Debug.Log("never show feed");
            PlayerPrefs.SetInt("ShowFeed", 1);
        }
        // Both animators restart from time 0 first; the panels are deactivated only after the 0.15
        // s wait, which gives the animation time to play.
        StartCoroutine(donePause());
    }
    IEnumerator donePause()
    {
        yield return new WaitForSeconds(0.15f);
        spPanel.SetActive(false);
        feedPanel.SetActive(false);
    }

}
