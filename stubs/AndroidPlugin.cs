// Stand-in for the Android plug-in's services: AdMob, the share intent, native messages, push
// registration, billing, Play Games and the rate-us dialog. There is no device, so each logs what
// the device would do and keeps what a test needs to see it. Billing answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GoogleGender
{
    Unknown
}

public enum GADBannerSize
{
    SMART_BANNER
}

public enum AndroidDialogResult
{
    RATED,
    REMIND,
    DECLINED
}

public class GoogleMobileAdBanner
{
    public TextAnchor anchor;
    public GADBannerSize size;
    public bool visible;

    public void Show()
    {
        visible = true;
        Debug.Log("AdMob: banner shown");
    }

    public void Hide()
    {
        visible = false;
        Debug.Log("AdMob: banner hidden");
    }
}

public class AndroidAdMob
{
    public static AndroidAdMob Client = new AndroidAdMob();
    public string bannerID, interstitialID;
    public GoogleGender gender;
    public List<string> keywords = new List<string>();
    public GoogleMobileAdBanner banner;
    public bool interstitialLoaded;
    public int interstitialsShown;
    public event Action OnInterstitialOpened;

    public void Init(string bannerID)
    {
        this.bannerID = bannerID;
    }

    public void SetInterstisialsUnitID(string interstitialID)
    {
        this.interstitialID = interstitialID;
    }

    public void SetGender(GoogleGender gender)
    {
        this.gender = gender;
    }

    public void AddKeyword(string keyword)
    {
        keywords.Add(keyword);
    }

    public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
    {
        banner = new GoogleMobileAdBanner { anchor = anchor, size = size };
        Debug.Log("AdMob: " + size + " banner created at " + anchor);
        return banner;
    }

    public void LoadInterstitialAd()
    {
        interstitialLoaded = true;
        Debug.Log("AdMob: interstitial loaded");
    }

    public void StartInterstitialAd()
    {
        LoadInterstitialAd();
        ShowInterstitialAd();
    }

    // Shows the loaded interstitial, if there is one.
    public void ShowInterstitialAd()
    {
        if (interstitialLoaded)
        {
            interstitialLoaded = false;
            interstitialsShown++;
            Debug.Log("AdMob: interstitial shown");
            if (OnInterstitialOpened != null)
            {
                OnInterstitialOpened();
            }
        }
    }
}

public static class AndroidSocialGate
{
    /// <summary>
    /// The plug-in hands the text and image to Android's share chooser; this stub opens nothing and
    /// only logs them with the image size.
    /// </summary>
    public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern)
    {
        Debug.Log("Share to " + packageNamePattern + ": " + caption + " / " + message + ", " + texture.width + "x" + texture.height + " image");
    }
}

public static class AndroidMessage
{
    /// <summary>
    /// On a device this shows a native dialog; here the message is only logged.
    /// </summary>
    public static void Create(string title, string message)
    {
        Debug.Log("Message: " + title + ": " + message);
    }
}

public class GoogleCloudMessageService
{
    public static GoogleCloudMessageService Instance = new GoogleCloudMessageService();
    public string registrationId;

    // Registers while there is a network, keeping a new registration id, then calls back.
    public void Register(Action onRegistered, Action onFailed)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("Push: registration failed");
            onFailed();
            return;
        }
        registrationId = Guid.NewGuid().ToString("N");
        Debug.Log("Push: registered " + registrationId);
        onRegistered();
    }
}

public class AndroidInAppPurchaseManager
{
    public static AndroidInAppPurchaseManager Client = new AndroidInAppPurchaseManager();

    /// <summary>
    /// Real billing starts a purchase flow and reports its result; this stub only logs and reports
    /// nothing.
    /// </summary>
    public void Purchase(string SKU)
    {
        Debug.Log("Billing: purchase " + SKU + ": unpaid");
    }
}

/// <summary>
/// The real calls open Play Games screens or send data to its servers; every method here only logs.
/// </summary>
public class GooglePlayManager
{
    public static GooglePlayManager Instance = new GooglePlayManager();

    public void ShowAchievementsUI()
    {
        Debug.Log("Play Games: achievements shown");
    }

    public void ShowLeaderBoardsUI()
    {
        Debug.Log("Play Games: leaderboards shown");
    }

    public void ShowLeaderBoardById(string leaderboardId)
    {
        Debug.Log("Play Games: leaderboard " + leaderboardId + " shown");
    }

    public void UnlockAchievementById(string achievementId)
    {
        Debug.Log("Play Games: achievement " + achievementId + " unlocked");
    }

    public void SubmitScoreById(string leaderboardId, int score)
    {
        Debug.Log("Play Games: score " + score + " submitted to " + leaderboardId);
    }
}

public class AndroidRateUsPopUp
{
    // The dialog on screen, for a test to answer.
    public static AndroidRateUsPopUp opened;
    public string url;
    public event Action<AndroidDialogResult> ActionComplete;

    public static AndroidRateUsPopUp Create(string title, string message, string url)
    {
        Debug.Log("Dialog: " + title + ": " + message + " " + url);
        opened = new AndroidRateUsPopUp { url = url };
        return opened;
    }

    // Stand-in only: the user taps a button; rating opens the store page.
    public void Tap(AndroidDialogResult result)
    {
        if (result == AndroidDialogResult.RATED)
        {
            Application.OpenURL(url);
        }
        ActionComplete(result);
    }
}
