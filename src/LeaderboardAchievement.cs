/*
 * Reports Google Play Games achievements and leaderboard scores from progress saved in
 * PlayerPrefs, and draws two main-screen buttons that open the achievements and leaderboard
 * screens. Start makes Play Games the Social backend, signs in automatically only on the first
 * launch, and sets the PostScore flag. After that, on every GUI event while the user is signed in,
 * OnGUI checks saved counters and flags against fixed thresholds and reports each achievement
 * whose marker is still empty. It also posts the three scores once per run.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;


public class LeaderboardAchievement : MonoBehaviour
{
    /// <summary>
    /// Achievement IDs, set in the Inspector; OnGUI unlocks each one by reporting 100 percent
    /// progress.
    /// </summary>
    public string robbers10AID;
    public string robbers25AID;
    public string robbers50AID;
    public string robbers100AID;
    public string robbers500AID;
    public string distance2KmAID;
    public string distance5KmAID;
    public string distance10KmAID;
    public string distance25KmAID;
    public string distance50KmAID;
    public string level1ClearedAID;
    public string level2ClearedAID;
    public string level3ClearedAID;
    public string level4ClearedAID;
    public string level5ClearedAID;
    public string level6ClearedAID;
    /// <summary>
    /// Leaderboard IDs used by the one-time score posts in OnGUI.
    /// </summary>
    public string maxRobbersLID;
    public string maxDistanceLID;
    public string minTimeTo10KmLID;
    /// <summary>
    /// Start sets this to true; while it is false, neither the achievements button nor the
    /// leaderboard button is drawn.
    /// </summary>
    [HideInInspector]
    public bool mainScreen;
    public GUISkin mainMenuSkin;
    // Use this for initialization
    void Start()
    {

        // Makes Play Games the active Social platform, so every Social call in this class goes to
        // Google Play Games; it has to run before any of them.
        PlayGamesPlatform.Activate();
        PlayGamesPlatform.DebugLogEnabled = true;
        mainScreen = true;
        // GetInt returns 0 for a missing key, so sign-in starts by itself only on the very first
        // launch; after that it starts only when a button is pressed, and the empty callback
        // ignores the result.
        if (PlayerPrefs.GetInt("OnceOnly") == 0)
        {
            Social.localUser.Authenticate(success =>
            {
            });
			PlayerPrefs.SetInt("OnceOnly",1);
        }
        // Sets up one score post for this run; OnGUI clears the flag the first time it finds the
        // user signed in.
        PlayerPrefs.SetInt("PostScore", 1);
    }

    void OnGUI()
    {
        // A lower depth draws this GUI above OnGUI content from scripts that have a higher depth.
        GUI.depth = -2;

        if (Social.localUser.authenticated == true)
        {
            // GetString returns "" for a missing key, so "" means not yet reported. The marker is
            // written by the callback, and only on success, so a failed report is made again.
            if (PlayerPrefs.GetInt("Robbers") >= 10 && PlayerPrefs.GetString("Robbers10") == "")
            {
                Social.ReportProgress(robbers10AID, 100.0f, (bool success) =>
                {
                    PlayerPrefs.SetString("Robbers10", success ? "done" : "");
                });
            }
            if (PlayerPrefs.GetInt("Robbers") >= 25 && PlayerPrefs.GetString("Robbers25") == "")
            {
                Social.ReportProgress(robbers25AID, 100.0f, (bool success) =>
                {
                    PlayerPrefs.SetString("Robbers25", success ? "done" : "");
                });
            }
            if (PlayerPrefs.GetInt("Robbers") >= 50 && PlayerPrefs.GetString("Robbers50") == "")
            {
                Social.ReportProgress(robbers50AID, 100.0f, (bool success) =>
                {
                    PlayerPrefs.SetString("Robbers50", success ? "done" : "");
                });
            }
            if (PlayerPrefs.GetInt("Robbers") >= 100 && PlayerPrefs.GetString("Robbers100") == "")
            {
                Social.ReportProgress(robbers100AID, 100.0f, (bool success) =>
                {
                    PlayerPrefs.SetString("Robbers100", success ? "done" : "");
                });
            }
            if (PlayerPrefs.GetInt("Robbers") >= 500 && PlayerPrefs.GetString("Robbers500") == "")
            {
                Social.ReportProgress(robbers500AID, 100.0f, (bool success) =>
                {
                    PlayerPrefs.SetString("Robbers500", success ? "done" : "");
                });
            }
            // The Distance thresholds 2000 to 50000 pair with the 2Km to 50Km markers; a saved
            // Distance of 12000 reports the 2Km, 5Km and 10Km achievements in one call.
            if (PlayerPrefs.GetInt("Distance") >= 2000 && PlayerPrefs.GetString("Distance2Km") == "")
            {
                Social.ReportProgress(distance2KmAID, 100.0f, (bool success) =>
                {
                    PlayerPrefs.SetString("Distance2Km", success ? "done" : "");
                });
            }
            if (PlayerPrefs.GetInt("Distance") >= 5000 && PlayerPrefs.GetString("Distance5Km") == "")
            {
                Social.ReportProgress(distance5KmAID, 100.0f, (bool success) =>
                {
                    PlayerPrefs.SetString("Distance5Km", success ? "done" : "");
                });
            }
            if (PlayerPrefs.GetInt("Distance") >= 10000 && PlayerPrefs.GetString("Distance10Km") == "")
            {
                Social.ReportProgress(distance10KmAID, 100.0f, (bool success) =>
                {
                    PlayerPrefs.SetString("Distance10Km", success ? "done" : "");
                });
            }
            if (PlayerPrefs.GetInt("Distance") >= 25000 && PlayerPrefs.GetString("Distance25Km") == "")
            {
                Social.ReportProgress(distance25KmAID, 100.0f, (bool success) =>
                {
                    PlayerPrefs.SetString("Distance25Km", success ? "done" : "");
                });
            }
            if (PlayerPrefs.GetInt("Distance") >= 50000 && PlayerPrefs.GetString("Distance50Km") == "")
            {
                Social.ReportProgress(distance50KmAID, 100.0f, (bool success) =>
                {
                    PlayerPrefs.SetString("Distance50Km", success ? "done" : "");
                });
            }
            // Level N counts as cleared once UnlockedLevel(N+1) holds exactly the string "True"; a
            // missing key or any other value leaves it unreported.
            if (PlayerPrefs.GetString("UnlockedLevel2") == "True" && PlayerPrefs.GetString("Level1Cleared") == "")
            {
                Social.ReportProgress(level1ClearedAID, 100.0f, (bool success) =>
                {
                    PlayerPrefs.SetString("Level1Cleared", success ? "done" : "");
                });
            }
            if (PlayerPrefs.GetString("UnlockedLevel3") == "True" && PlayerPrefs.GetString("Level2Cleared") == "")
            {
                Social.ReportProgress(level2ClearedAID, 100.0f, (bool success) =>
                {
                    PlayerPrefs.SetString("Level2Cleared", success ? "done" : "");
                });
            }
            if (PlayerPrefs.GetString("UnlockedLevel4") == "True" && PlayerPrefs.GetString("Level3Cleared") == "")
            {
                Social.ReportProgress(level3ClearedAID, 100.0f, (bool success) =>
                {
                    PlayerPrefs.SetString("Level3Cleared", success ? "done" : "");
                });
            }
            if (PlayerPrefs.GetString("UnlockedLevel5") == "True" && PlayerPrefs.GetString("Level4Cleared") == "")
            {
                Social.ReportProgress(level4ClearedAID, 100.0f, (bool success) =>
                {
                    PlayerPrefs.SetString("Level4Cleared", success ? "done" : "");
                });
            }
            if (PlayerPrefs.GetString("UnlockedLevel6") == "True" && PlayerPrefs.GetString("Level5Cleared") == "")
            {
                Social.ReportProgress(level5ClearedAID, 100.0f, (bool success) =>
                {
                    PlayerPrefs.SetString("Level5Cleared", success ? "done" : "");
                });
            }
            // The last level has no next level to unlock, so its achievement depends on BeatGame
            // instead.
            if (PlayerPrefs.GetString("BeatGame") == "True" && PlayerPrefs.GetString("Level6Cleared") == "")
            {
                Social.ReportProgress(level6ClearedAID, 100.0f, (bool success) =>
                {
                    PlayerPrefs.SetString("Level6Cleared", success ? "done" : "");
                });
            }
        }


        // Button rectangles are fractions of the screen size; on a 1920x1080 screen this one
        // starts at x 1536, y 54 and is about 115 by 108 pixels. Style 21 of the skin gives its
        // look, since the label is empty.
        if (mainScreen == true && GUI.Button(new Rect(Screen.width * 0.8f, Screen.height * 0.05f, Screen.width * 0.06f, Screen.height * 0.1f), "", mainMenuSkin.customStyles[21]) == true)
        {
            // Sign-in is started here but not waited for, so ShowAchievementsUI runs at once
            // whether or not sign-in has finished.
            if (Social.localUser.authenticated == false)
            {
                Social.localUser.Authenticate(success =>
                {
                });
            }
            Social.ShowAchievementsUI();
        }

        if (PlayerPrefs.GetInt("PostScore") == 1)
        {
            if (Social.localUser.authenticated == true)
            {
                // The flag is cleared before the reports are sent and the callbacks are empty, so
                // the scores go out once per run whether each report succeeds or fails.
                PlayerPrefs.SetInt("PostScore", 0);

                Social.ReportScore(PlayerPrefs.GetInt("MaxRobbersEliminated"), maxRobbersLID, (bool success) =>
                {
                });
                Social.ReportScore(PlayerPrefs.GetInt("MaxEndlessDistance"), maxDistanceLID, (bool success) =>
                {
                });
                // Any nonzero value below 10000 is posted; 0 is skipped, and GetInt also returns 0
                // for a missing key.
                if (PlayerPrefs.GetInt("TimeToDistance") < 10000 && PlayerPrefs.GetInt("TimeToDistance") != 0)
                {
                    Social.ReportScore(PlayerPrefs.GetInt("TimeToDistance"), minTimeTo10KmLID, (bool success) =>
                    {
                    });
                }
            }
        }

        // Uses the same layout as the achievements button, moved one tenth of the screen width to
        // the right, with style 22.
        if (mainScreen == true && GUI.Button(new Rect(Screen.width * 0.9f, Screen.height * 0.05f, Screen.width * 0.06f, Screen.height * 0.1f), "", mainMenuSkin.customStyles[22]) == true)
        {
            if (Social.localUser.authenticated == false)
            {
                Social.localUser.Authenticate(success =>
                {
                });
            }
            Social.ShowLeaderboardUI();
        }
    }
}
