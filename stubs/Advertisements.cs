// Stand-in for Unity Ads (UnityEngine.Advertisements): there is no ad service here. Show answers
// at once, Finished when Initialize had a game id and Failed otherwise.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Finished,
        Skipped,
        Failed
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static string gameId;

        public static void Initialize(string appId)
        {
            gameId = appId;
            Debug.Log("Unity Ads: initialize " + appId);
        }

        public static void Show(string zoneId, ShowOptions options)
        {
            ShowResult result = string.IsNullOrEmpty(gameId) ? ShowResult.Failed : ShowResult.Finished;
            Debug.Log("Unity Ads: show " + zoneId + ": " + result);
            options.resultCallback(result);
        }
    }
}
