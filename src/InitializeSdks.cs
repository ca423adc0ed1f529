/*
 * Starts Facebook and GameAnalytics when InitSdk is below 1, then stores 2, so later calls, even
 * in later sessions, skip both.
 */
using UnityEngine;
using GameAnalyticsSDK;
using Facebook.Unity;

public class InitializeSdks : MonoBehaviour {

    public int isIni;

    void Awake()
    {
        InitSDK();
    }

    public void InitSDK()
    {
        isIni = PlayerPrefs.GetInt("InitSdk",0);

        if(isIni < 1)
        {
            FB.Init();
            GameAnalytics.Initialize();
            isIni = 2;
            PlayerPrefs.SetInt("InitSdk", isIni);
        }
    }

}
