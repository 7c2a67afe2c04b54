using System.Collections.Generic;
using System.Runtime.InteropServices;

using UnityEngine;

/// <summary>
/// Bridges to native Game Center functions linked into the iOS build; all calls are skipped in the
/// Mac editor.
/// </summary>
public class GCInterface
{
    #region iOS gamecenter call
    [DllImport("__Internal")]
    private static extern bool _IsGameCenterAvailable();

    [DllImport("__Internal")]
    private static extern void _GameCenterStartup();

    [DllImport("__Internal")]
    private static extern void _ReportScore(int score, string id);

    [DllImport("__Internal")]
    private static extern void _RetrieveTopTenScores();

    [DllImport("__Internal")]
    private static extern void _ShowLBController(string id);

    [DllImport("__Internal")]
    private static extern void _ActiveUI();

    #endregion

    private static Dictionary<string, string> LeadBoardIDs = new Dictionary<string, string>();
    /// <summary>
    /// Dictionary.Add throws if the key is already present, so each key can be registered only
    /// once.
    /// </summary>
    public static void SetLeadBoardID(string key, string id)
    {
        LeadBoardIDs.Add(key, id);
    }

    /// <summary>
    /// determine whether iOS device can access to gameCenter
    /// </summary>
    public static void IsGameCenterAvailable()
    {
        // first, skip when running in the Mac editor
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            // second, verify if the current iOS device supports GameCenter
            if (_IsGameCenterAvailable())
            {
                // Logged as an error, so the message shows up even where only errors are reported.
                Debug.LogError("GameCenter is available.");
            }
            else
            {
                Debug.LogError("GameCenter is not available.");
            }
        }
    }

    /// <summary>
    /// Execute GameCenter startUp
    /// </summary>
    public static void GameCenterStartup()
    {
        // first, skip when running in the Mac editor
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            // second, execute game center start-up
            _GameCenterStartup();
        }
    }

    /// <summary>
    /// id is a local key looked up in the registered table; an unregistered key throws
    /// KeyNotFoundException.
    /// </summary>
    public static void ReportScore(int score, string id)
    {
        // first, skip when running in the Mac editor
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            // second, report the gamecenter variables to gamecenter
            _ReportScore(score, LeadBoardIDs[id]);
        }
    }

    public static void RetrieveTopTenScores()
    {
        // first, skip when running in the Mac editor
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            // second, retrieve the top-ten gamecenter scores
            _RetrieveTopTenScores();
        }
    }

    /// <summary>
    /// Same key lookup as ReportScore; the key must be registered first.
    /// </summary>
    public static void ShowLBController(string id)
    {
        // first, skip when running in the Mac editor
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            // second, call the leader board controller
            _ShowLBController(LeadBoardIDs[id]);
        }
    }

    public static void ActiveUI()
    {
        // first, skip when running in the Mac editor
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            // second, call the native iOS UI leader board controller
            _ActiveUI();
        }
    }
}
