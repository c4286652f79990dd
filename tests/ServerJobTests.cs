/*
 * Puts replies in the WWW stub's folder, plays simulated seconds, and checks the requests the
 * script sends, the fields it takes from the reply, and the timed ad and cross-promo steps. Times
 * are bracketed: a check before and after a short extra run pins when something happens.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServerJobTests : SceneTest
{
    /// <summary>
    /// The values that logds.php and logclk.php are expected to carry; the device id stays fixed
    /// for the whole test run.
    /// </summary>
    static readonly string Device = "gameservices.example com.example.jumpgame " + SystemInfo.deviceUniqueIdentifier + " android";

    [Theory]
    [InlineData("<networkToUse>mrcrosspromo</networkToUse><ShowAdmobAsBackup>NO</ShowAdmobAsBackup><ShowTransactionFailMessage>YES</ShowTransactionFailMessage>", "mrcrosspromo NO YES")]
    [InlineData("<ShowTransactionFailMessage>NO</ShowTransactionFailMessage>", "admob YES NO")]
    [InlineData(null, "admob YES")]
    public void AdNetworkChoiceTakesWhatTheReplyHolds(string nodes, string values)
    {
        // With null, no Seladn.php exists, so the reply text is empty and the defaults admob and
        // YES stay.
        if (nodes != null)
        {
            Reply(nodes);
        }
        MRUtilitiesAndroid script = Start(0.1f);
        Assert.Equal("com.example.jumpgame android gameservices.example", Fields("ADN/Seladn.php"));
        // StartsWith leaves the last value open where the expected string has only two.
        Assert.StartsWith(values, Field(script, "adnetworkToUse") + " " + Field(script, "showAdmobAsBackup") + " " + Field(script, "showTransactionFailMessages"));
        // An empty reply logs no download.
        Assert.Equal(nodes != null, Request("ADN/logds.php") != null);
    }

    [Fact]
    public void DownloadIsLoggedOncePerInstall()
    {
        Reply("");
        Start(0.1f);
        Assert.Equal(Device, Fields("ADN/logds.php"));
        // Reset keeps PlayerPrefs, so the second start counts as the same install.
        Application.Reset();
        Start(0.1f);
        Assert.Null(Request("ADN/logds.php"));
    }

    [Theory]
    [InlineData("admob", 1)]
    [InlineData("unityads", 0)]
    public void TimedInterstitialShowsOnlyForAdmob(string network, int shown)
    {
        Reply("<networkToUse>" + network + "</networkToUse>");
        Start(2.9f);
        Assert.Equal(0, AndroidAdMob.Client.interstitialsShown);
        // The interstitial is due between 2.9 s and 3.1 s.
        Application.Run(0.2f);
        Assert.Equal(shown, AndroidAdMob.Client.interstitialsShown);
        // The shown interstitial loads the next one.
        Assert.Equal(shown == 1, AndroidAdMob.Client.interstitialLoaded);
    }

    [Fact]
    public void CrossPromoImageGoesOnAdPanelFourSecondsAfterTheReply()
    {
        Reply(Promo);
        Start(3.9f);
        RawImage adImage = AdImage();
        Assert.Null(adImage.texture);
        // The image is expected between 3.9 s and 4.2 s.
        Application.Run(0.3f);
        Assert.Equal(Image, adImage.texture.bytes);
        Assert.True(adImage.gameObject.activeSelf);
    }

    [Fact]
    public void CrossPromoWaitsForAdPanel()
    {
        Reply(Promo);
        Start(0.1f);
        RawImage adImage = AdImage();
        // AdImage is fetched first because Find cannot reach an inactive AdPanel.
        adImage.transform.parent.gameObject.SetActive(false);
        Application.Run(8f);
        Assert.Null(adImage.texture);
        adImage.transform.parent.gameObject.SetActive(true);
        Application.Run(2.1f);
        Assert.Equal(Image, adImage.texture.bytes);
    }

    [Theory]
    [InlineData("admob", 2, false)]
    [InlineData("mrcrosspromo", 0, true)]
    [InlineData("other", 0, false)]
    public void ShowInterstitialAdFollowsTheChosenNetwork(string network, int admobShown, bool panelShown)
    {
        Reply("<networkToUse>" + network + "</networkToUse>" + Promo);
        MRUtilitiesAndroid script = Start(4.5f);
        RawImage adImage = AdImage();
        GameObject panel = adImage.transform.parent.gameObject;
        // The promo is hidden and emptied, so panelShown checks what ShowInterstitialAd alone
        // restores; for admob the two expected are the timed one and this call.
        panel.SetActive(false);
        adImage.gameObject.SetActive(false);
        adImage.texture = null;
        script.ShowInterstitialAd();
        Assert.Equal(admobShown, AndroidAdMob.Client.interstitialsShown);
        Assert.Equal(panelShown, panel.activeSelf && adImage.gameObject.activeSelf && adImage.texture != null);
    }

    [Fact]
    public void CrossPromoClickOpensTheStoreAndLogsTheClick()
    {
        Reply(Promo);
        Start(0.1f).ItemClicked();
        Assert.True(Logged("OpenURL market://details?id=com.example.other"));
        Assert.Equal(Device + " com.example.other", Fields("ADN/logclk.php"));
    }

    [Fact]
    public void PushRegistrationSendsTheIdOrShowsTheFailure()
    {
        Start(0.1f);
        // EscapeURL uses WebUtility.UrlEncode, so the space in the game name becomes '+'.
        Assert.Equal("https://www.gameservices.example/3LaneGameServer/PushNotifications/RegisterAndroidPushID.php?uniqueDeviceID=" + SystemInfo.deviceUniqueIdentifier + "&gcmRegID=" + GoogleCloudMessageService.Instance.registrationId + "&gameName=Jump+Game&gameBundle=com.example.jumpgame&platform=android", Request("RegisterAndroidPushID.php").url);
        Application.Reset();
        // With no network, the stub's Register calls the failure callback.
        Application.internetReachability = NetworkReachability.NotReachable;
        Start(0.1f);
        Assert.Null(Request("RegisterAndroidPushID.php"));
        Assert.True(Logged("Message: Registration Failed: Registration Failed"));
    }
}
