using System.Collections;
using UnityEngine;
using Core.Utils;
using Core.Localisation;
using KangaObjects;

public class S3Manager : MonoSingleton<S3Manager>
{
    public delegate void RecievedGameSettingsDelegate(string data);
    public static event RecievedGameSettingsDelegate OnRecievedGameSettings;
    public static void SendReceivedGameSettingsEvent(string data)
    {
        if (OnRecievedGameSettings != null)
            OnRecievedGameSettings(data);
    }

    /// <summary>
    /// The versioned config name is combined with a random query value in Init to avoid cached
    /// responses.
    /// </summary>
    private string S3_GAME_SETTINGS_URL = "https://s3.amazonaws.com/ellavio-live/Tens/TensConfig-" + GetApplicationVersion() + ".json?random=";
    private string S3_CHALLENGE_MODE_URL = "https://s3.amazonaws.com/ellavio-live/Tens/TensChallenges-" + "1.0" + ".json?random=";

    public delegate void RecievedChallengesDelegate(string data);
    public static event RecievedChallengesDelegate OnRecievedChallenges;
    public static void SendReceivedChallengesEvent(string data)
    {
        if (OnRecievedChallenges != null)
            OnRecievedChallenges(data);
    }

    /// <summary>
    /// Shared by both requests and never reset, so each failure of either one doubles it: 2, 4, 8
    /// seconds.
    /// </summary>
    private static float s_waitTime = 2;

    protected override void Init()
    {

        // Appends a number between 1000000 and 8999999; it is chosen once, so retries reuse the
        // same URL.
        S3_CHALLENGE_MODE_URL += UnityEngine.Random.Range(1000000, 9000000);
        S3_GAME_SETTINGS_URL += UnityEngine.Random.Range(1000000, 9000000);

        RequestGameSettings();
        RequestChallenges();
    }


    public void RequestGameSettings()
    {
        StartCoroutine(RequestGameSettingsFromS3());
    }

    public void RequestChallenges()
    {
        StartCoroutine(RequestChallengesFromS3());
    }

    // Send a request for the challenges from the S3
    public IEnumerator RequestChallengesFromS3()
    {
        WWW www = new WWW(S3_CHALLENGE_MODE_URL);
        yield return www;

        // An error or an empty body counts as a failure and triggers a retry after the backoff;
        // there is no limit on retries.
        if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
        {
            //parse and send them to game manager for storage.
            SendReceivedChallengesEvent(www.text);
        }
        else
        {
            yield return new WaitForSeconds(s_waitTime);

            s_waitTime *= 2;

            RequestChallenges();
        }
    }

    public IEnumerator RequestGameSettingsFromS3()
    {
        WWW www = new WWW(S3_GAME_SETTINGS_URL);
        yield return www;

        if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
        {
            //parse and send them to game manager for storage.
            SendReceivedGameSettingsEvent(www.text);
        }
        else
        {
            yield return new WaitForSeconds(s_waitTime);

            s_waitTime *= 2;

            RequestGameSettings();
        }
    }

    public static string GetApplicationVersion()
    {
        string version = "1.2.8.1691";
        return version;
    }

    // Covert versions such as 1.0.0.0 to 1.0.0
    private static string CalculateVersion(string version, string suffix)
    {
        string[] split = version.Split('.');

        if (split.Length == 4)
        {
            version = "";

            // Dont add the address (eg. 0.0.0.0 address later on is between 0.0.0.X and X.X.X.X
            for (int i = 0; i < split.Length - 1; i++)
            {
                if (i > 0)
                    version += ".";

                version += split[i];
            }
        }

        version += suffix;

        return version;
    }
}
