/*
 * Runs the game's Android services (ads, push registration, cross-promotion, screenshot sharing,
 * Play Games calls and a rate dialog) from one object that survives scene loads. Awake sets up
 * Unity Ads and AdMob, registers for cloud messaging, then starts two coroutines in the same
 * frame. SelectAdNetwork posts the bundle, platform and domain to the server and reads an XML
 * reply that sets adnetworkToUse, records a first install and may set up one cross-promo game,
 * whose image is downloaded and placed on an "AdPanel" object once it exists. StartAdNetwork waits
 * three seconds and starts an AdMob interstitial if adnetworkToUse is still "admob". Later public
 * calls such as ShowInterstitialAd and ItemClicked read the state those coroutines left behind:
 * adnetworkToUse, crossPromoImage and Games.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class MRUtilitiesAndroid : MonoBehaviour
{
    public string unityAdsId = string.Empty;
    public string admobBannerID = string.Empty;
    public string admobInterstitialID = string.Empty;

    public string gameBundle;
    public string gameName;

    /// <summary>
    /// Prefix for the ad-network endpoints: the download log, the network selection, promo images
    /// and the click log. Push registration builds its own full URL instead.
    /// </summary>
    private string baseUrl = "https://www.gameservices.example/GSrvrsControl/";

    /// <summary>
    /// Stays "admob" until the server reply overrides it. StartAdNetwork and ShowInterstitialAd act
    /// only on "admob" or "mrcrosspromo", so any other value makes both do nothing.
    /// </summary>
    private string adnetworkToUse = "admob"; 

    private string showAdmobAsBackup = "YES";
    /// <summary>
    /// Static, so the value read from the server is shared by every instance of this component.
    /// </summary>
    private static string showTransactionFailMessages = "NO";

    /// <summary>
    /// Created in Awake, and only inside the SHOWADS branch.
    /// </summary>
    private GoogleMobileAdBanner smartBanner;

    /// <summary>
    /// Cached from a scene lookup in SetImageOnGUI or ShowInterstitialAd.
    /// </summary>
    private GameObject adPanel;
    private Texture2D crossPromoImage;

    public string domain;
    /// <summary>
    /// Null until a reply with showCrossPromo set to 1 arrives. It then holds exactly one game.
    /// </summary>
    private List<Game> Games;

    public string platform;

    void OnGUI()
    {
    }

    /// <summary>
    /// Always true, so every SHOWADS guard in this class passes.
    /// </summary>
    private bool SHOWADS
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        // Keeps this object across scene changes, so its coroutines, event handlers and banner
        // reference outlive the scene that created it.
        DontDestroyOnLoad(gameObject);

        //Unity Ads
        Advertisement.Initialize(unityAdsId);

        //AdMob
        if (SHOWADS)
        {
            AndroidAdMob.Client.Init(admobBannerID);
            AndroidAdMob.Client.SetInterstisialsUnitID(admobInterstitialID);

            AndroidAdMob.Client.SetGender(GoogleGender.Unknown);
            AndroidAdMob.Client.AddKeyword("game");
            AndroidAdMob.Client.AddKeyword("jump");
            AndroidAdMob.Client.AddKeyword("cute");
            AndroidAdMob.Client.AddKeyword("pokemon");
            AndroidAdMob.Client.AddKeyword("doodle");
            AndroidAdMob.Client.AddKeyword("go");
            AndroidAdMob.Client.AddKeyword("flappy");
            // Each time an interstitial opens, OnInterstisialsOpen requests the next one, so
            // another is loaded before ShowInterstitialAd is next called.
            AndroidAdMob.Client.OnInterstitialOpened += OnInterstisialsOpen;

            smartBanner = AndroidAdMob.Client.CreateAdBanner(TextAnchor.UpperCenter, GADBannerSize.SMART_BANNER);

        }

        // The result comes back through OnRegistered or OnRegFailed.
        GoogleCloudMessageService.Instance.Register(OnRegistered, OnRegFailed);

        StartCoroutine(SelectAdNetwork());

        // Runs in parallel with SelectAdNetwork, on a fixed timer. If the server reply takes
        // longer than three seconds, adnetworkToUse is still the default "admob", and an AdMob
        // interstitial starts even when the reply later selects "mrcrosspromo".
        StartCoroutine(StartAdNetwork());
    }

    
    /// <summary>
    /// HandleShowResult receives only the ad result, so the requesting screen is kept here between
    /// the Show call and the callback.
    /// </summary>
    private ScreenNameEnum rewardToScreen;

    /// <summary>
    /// Shows the reward video.
    /// </summary>
    /// <param name="fromScreen">From screen.</param>
    public void ShowRewardedVideo(ScreenNameEnum fromScreen)
    {
        Debug.Log("In Show Rewarded Video");

        rewardToScreen = fromScreen;

        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;

        // Shows the "rewardedVideoZone" placement. Its outcome arrives later in HandleShowResult.
        Advertisement.Show("rewardedVideoZone", options);
    }



    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                if (rewardToScreen == ScreenNameEnum.Home)
                {
                }
                else if (rewardToScreen == ScreenNameEnum.EndGame)
                {
                }
                break;

            case ShowResult.Skipped:
                
                break;

            case ShowResult.Failed:
                
                break;
        }
    }

    /// <summary>
    /// Screenshot Functions
    /// </summary>
    /// <param name="caption"></param>
    /// <param name="message"></param>
    /// <returns></returns>
    IEnumerator PostFBScreenshot(string caption = "", string message = "")
    {

        // ReadPixels copies from the current frame buffer, so the coroutine waits until rendering
        // has finished to capture a complete frame.
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        // Full-screen texture in RGB with no alpha channel and no mipmaps.
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0f, 0f, width, height), 0, 0);
        // Apply commits the read pixels to the texture before it is handed to the share intent.
        // The texture is destroyed right after that call returns.
        tex.Apply();

        AndroidSocialGate.StartShareIntent(caption, message, tex, "facebook.katana");
        Destroy(tex);

    }

    /// <summary>
    /// Same capture as PostFBScreenshot. Only the target-app filter string passed to the share
    /// intent differs.
    /// </summary>
    IEnumerator PostTWScreenshot(string caption = "", string message = "")
    {

        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0f, 0f, width, height), 0, 0);
        tex.Apply();

        AndroidSocialGate.StartShareIntent(caption, message, tex, "twi");
        Destroy(tex);

    }
    /// <summary>
    /// //ADS
    /// </summary>
    void LoadInterstitialAd()
    {
        AndroidAdMob.Client.LoadInterstitialAd();
    }

    void LoadAndShowInterstitial()
    {
        AndroidAdMob.Client.StartInterstitialAd();
    }

    void OnInterstisialsOpen()
    {
        LoadInterstitialAd();
    }

    //Push Notification

    void OnRegFailed()
    {
        // Shows a native message box. No retry is attempted.
        AndroidMessage.Create("Registration Failed", "Registration Failed");
    }

    void OnRegistered()
    {
        // The registration id is read from the service only after it reports success.
        StartCoroutine(SendRegistrationIDToServer(GoogleCloudMessageService.Instance.registrationId));
    }

    IEnumerator SendRegistrationIDToServer(string regID)
    {
        // Sends the registration as a GET query string. The response is awaited but never read.
        string url = "https://www.gameservices.example/3LaneGameServer/PushNotifications/RegisterAndroidPushID.php?uniqueDeviceID=" + SystemInfo.deviceUniqueIdentifier + "&gcmRegID=" + WWW.EscapeURL(regID) + "&gameName=" + WWW.EscapeURL(gameName) + "&gameBundle=" + WWW.EscapeURL(gameBundle) + "&platform=" + WWW.EscapeURL(platform);
        Debug.Log(url);
        WWW www = new WWW(url);
        yield return www;
    }

    //============

    WWWForm DeviceForm()
    {
        // Shared by LogDownload and LogClick, so both send the same four device fields.
        WWWForm form = new WWWForm();
        form.AddField("domain", domain);
        form.AddField("bundle", gameBundle);
        form.AddField("device", SystemInfo.deviceUniqueIdentifier);
        form.AddField("platform", platform);
        return form;
    }

    IEnumerator LogDownload()
    {
        WWWForm form = DeviceForm();
        Debug.Log("Checked DOWNLOAD");
        string url = baseUrl + "ADN/logds.php";

        WWW www = new WWW(url, form);
        Debug.Log(www.url);
        yield return www;

        Debug.Log("RESULT " + www.text);
    }

    IEnumerator SelectAdNetwork()
    {

        // Builds its own form without the device id, unlike DeviceForm.
        WWWForm form = new WWWForm();

        form.AddField("bundle", gameBundle);
        form.AddField("platform", this.platform);
        form.AddField("domain", this.domain);

        string url = baseUrl + "ADN/Seladn.php";
        Debug.Log("URL = " + url);

        WWW www = new WWW(url, form);
        yield return www;
        string xmlText = www.text;

        Debug.Log("Xml Text = " + xmlText);

        // An empty reply, for example from a failed request, skips everything below, including the
        // first-install log. Because "firstTime" is then not set, the download is logged on a
        // later launch.
        if (xmlText != string.Empty)
        {
            XmlDocument xml = new XmlDocument();
            // A null resolver stops the parser from fetching external DTDs or entities named in
            // the reply.
            xml.XmlResolver = null;
            // Malformed XML throws here, which ends the coroutine and leaves every setting at its
            // previous value.
            xml.LoadXml(xmlText);

            // Each setting is overwritten only if its node exists. Otherwise the earlier value
            // stays.
            XmlNode node = xml.SelectSingleNode("/AdNetwork/networkToUse");

            if (node != null)
            {
                this.adnetworkToUse = node.InnerText;
            }

            node = xml.SelectSingleNode("/AdNetwork/ShowAdmobAsBackup");

            if (node != null)
            {
                this.showAdmobAsBackup = node.InnerText;
            }

            node = xml.SelectSingleNode("/AdNetwork/ShowTransactionFailMessage");

            if (node != null)
            {
                showTransactionFailMessages = node.InnerText;
            }

            //Log Device Game Download
            if (!PlayerPrefs.HasKey("firstTime"))
            {
                StartCoroutine(this.LogDownload());
                PlayerPrefs.SetInt("firstTime", 1);
            }

            node = xml.SelectSingleNode("/AdNetwork/showCrossPromo");

            // Only the exact text "1" turns cross-promotion on.
            if (node != null && node.InnerText == "1")
            {

                Debug.Log("SHOW ADS ? " + SHOWADS);
                if (SHOWADS)
                {
                    Game game = new Game();
                    // These three nodes are read without null checks. When cross-promo is on and
                    // one of them is absent, a NullReferenceException ends the coroutine before
                    // Games is assigned.
                    game.Name = xml.SelectSingleNode("/AdNetwork/crossPromoGameName").InnerText;
                    game.Bundle = xml.SelectSingleNode("/AdNetwork/crossPromoGameBundle").InnerText;
                    game.ImageURL = xml.SelectSingleNode("/AdNetwork/crossPromoImageName").InnerText;

                    // Replaces any earlier list. ItemClicked always uses element 0.
                    this.Games = new List<Game>();
                    this.Games.Add(game);

                    Debug.Log("fetching images");
                    this.FetchImages();
                }
            }
        }
    }


    IEnumerator StartAdNetwork()
    {
        yield return new WaitForSeconds(3f);

        if (this.adnetworkToUse == "admob")
        {
            LoadAndShowInterstitial();
        }
    }

    //Cross Promo methods =================================

    private void FetchImages()
    {
        // Starts one download coroutine per game, tagged with its position 0, 1 and so on.
        int i = 0;
        foreach (Game game in Games)
        {
            Param p = new Param(game, i++);
            StartCoroutine(FetchSingleImage(p));
        }
    }

    private IEnumerator FetchSingleImage(Param p)
    {
        string imageUrl = baseUrl + "ADN/PromoImages/" + p.game.ImageURL;
        WWW www = new WWW(imageUrl);
        Debug.Log("End URL =" + imageUrl);
        yield return www;

        // After the image arrives, there is a four-second wait before it is put on screen.
        p.game.Image = www.texture;

        yield return new WaitForSeconds(4f);

        StartCoroutine(SetImageOnGUI(p.game));
    }

    /// <summary>
    /// Polls for "AdPanel" every two seconds by starting a fresh copy of itself, until the panel is
    /// found. GameObject.Find skips inactive objects, so an inactive panel keeps the polling going.
    /// Once found, it activates the panel's children but not the panel itself.
    /// </summary>
    private IEnumerator SetImageOnGUI(Game game)
    { 
        adPanel = GameObject.Find("AdPanel");

        if (adPanel != null)
        { 
            foreach (Transform t in adPanel.transform)
            {
                t.gameObject.SetActive(true);
            }
            // FindChild searches only the panel's direct children for "AdImage".
            adPanel.transform.FindChild("AdImage").GetComponent<RawImage>().texture = game.Image;
            // Kept so that ShowInterstitialAd can put the same image back later.
            crossPromoImage = game.Image;
        }
        else
        {
            yield return new WaitForSeconds(2f);
            StartCoroutine(SetImageOnGUI(game));
        }
        
    }

    public void ItemClicked()
    {
        // Games is null until SelectAdNetwork has set up cross-promo, and then a click does nothing.
        if (Games == null)
        {
            return;
        }
        Game game = Games[0];

        // Opens the store page for the promoted bundle, then logs the click on the server.
        Application.OpenURL("market://details?id=" + game.Bundle);

        StartCoroutine(LogClick(game));
    }


    IEnumerator LogClick(Game game)
    {
        WWWForm form = DeviceForm();
        // Adds the promoted bundle to the standard device fields.
        form.AddField("clickedBundle", game.Bundle);

        WWW www = new WWW(baseUrl + "ADN/logclk.php", form);
        yield return www;
    }

    //====================================================
    private class Game
    {
        public string Name;
        public string Bundle;
        public string ImageURL;
        /// <summary>
        /// Filled in by FetchSingleImage after the download completes.
        /// </summary>
        public Texture2D Image;
        public int index;
        public string appID;
    }

    /// <summary>
    /// Bundles a game with its list position so that a single argument can be passed to
    /// FetchSingleImage.
    /// </summary>
    private class Param
    {
        public Game game;
        public int index;

        public Param(Game game, int index)
        {
            this.game = game;
            this.index = index;
        }
    }

    /// <summary>
    /// Utility methods
    /// </summary>

    public void PostScreenShotOnFacebook(string caption = "", string message = "")
    {     
        StartCoroutine(PostFBScreenshot(caption, message));
    }

    public void PostScreenShotOnTwitter(string caption = "", string message = "")
    {
        StartCoroutine(PostTWScreenshot(caption, message));
    }

    public void HideSmartBanner()
    {
        smartBanner.Hide();
    }

    public void ShowSmartBanner()
    {
        if (SHOWADS)
        {
            smartBanner.Show();
        }
    }

    public void ShowInterstitialAd()
    {
        if (SHOWADS)
        {
            if (this.adnetworkToUse == "admob")
            {
                // Shows whatever interstitial AdMob has already loaded; this call does not load a
                // new one.
                AndroidAdMob.Client.ShowInterstitialAd();
            }
            else if (this.adnetworkToUse == "mrcrosspromo")
            {
                // crossPromoImage is null until SetImageOnGUI has run, so an early call shows an
                // empty image. If "AdPanel" cannot be found, the next line throws.
                if (adPanel == null)
                {
                    adPanel = GameObject.Find("AdPanel");
                }
                adPanel.transform.FindChild("AdImage").GetComponent<RawImage>().texture = crossPromoImage;
                foreach (Transform t in adPanel.transform)
                {
                    t.gameObject.SetActive(true);
                }
                // Unlike SetImageOnGUI, this also activates the panel object itself.
                adPanel.SetActive(true);
            }
            
        }
    }

    public void purchase(string SKU)
    {
        AndroidInAppPurchaseManager.Client.Purchase(SKU);
    }

    public void showAchievementsUI()
    {
        // Acts only when a carrier or LAN connection is reported. Otherwise the request is
        // silently dropped. The next four methods apply the same check.
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            GooglePlayManager.Instance.ShowAchievementsUI();
        }
    }

    public void showLeaderBoardsUI()
    {
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            GooglePlayManager.Instance.ShowLeaderBoardsUI();
        }
    }

    public void ShowLeaderBoardsUIByID(string ID)
    {
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            GooglePlayManager.Instance.ShowLeaderBoardById(ID);
        }
    }

    public void unlockAchievementById(string achievementID)
    {
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            GooglePlayManager.Instance.UnlockAchievementById(achievementID);
        }
    }

    public void submitScorebyID(string leaderboardID, int score)
    {
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            GooglePlayManager.Instance.SubmitScoreById(leaderboardID, score);
        }
    }

    //Rate Us
    public void ShowRateDialoguePopUp()
    {
        // Opens a store link for this game's own bundle. The user's choice is passed to
        // OnRatePopUpClose, which only logs it.
        AndroidRateUsPopUp dialog = AndroidRateUsPopUp.Create("Rate Us", "Like the game? Please rate us!", "market://details?id=" + gameBundle);
        dialog.ActionComplete += OnRatePopUpClose;
    }

    void OnRatePopUpClose(AndroidDialogResult result)
    {

        switch (result)
        {
            case AndroidDialogResult.RATED:
                Debug.Log("Rate button pressed");
                break;
            case AndroidDialogResult.REMIND:
                Debug.Log("Remind button pressed");
                break;
            case AndroidDialogResult.DECLINED:
                Debug.Log("Decline button pressed");
                break;
        }
    }
}
