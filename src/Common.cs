/*
 * Shared level-generation types and the progression prefs key.
 */
using Facebook.Unity;
using System;
using UnityEngine;
using AudienceNetwork;
using GameAnalyticsSDK;
using GameAnalyticsSDK.Setup;
using UnityEngine.Networking;

/// <summary>
/// Stair type to be used in level generation
/// </summary>
public enum StairType
{
    Normal,
    Incremental,
    Decremental,
    Empty,
    Spike,
    Cracked,
    Crystal
}

/// <summary>
/// color set to be used in level generation
/// </summary>
[Serializable]
public struct ColorTheme
{
    /// <summary>
    /// The struct is marked Serializable so Unity can store these colours in inspector fields.
    /// </summary>
    public Color incrementalColor;
    public Color decrementalColor;
    public Color normalColor;
}

public static class PrefsKeys
{
    /// <summary>
    /// Keeping the key in one constant keeps every use of it spelled the same.
    /// </summary>
    public const string current_level = "gamedata.progression.current_level";
}
