/*
 * Calls the script's screen-facing methods after a short start and checks, through the stubs' logs
 * and state, what each one asks of the plug-ins.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScreenCallTests : SceneTest
{
    [Fact]
    public void BannerIsCreatedAtTheTopAndShownOrHidden()
    {
        // 0.1 s is five frames of 0.02 s, and the banner is expected to exist by then.
        MRUtilitiesAndroid script = Start(0.1f);
        GoogleMobileAdBanner banner = AndroidAdMob.Client.banner;
        Assert.Equal(TextAnchor.UpperCenter, banner.anchor);
        Assert.Equal(GADBannerSize.SMART_BANNER, banner.size);
        script.ShowSmartBanner();
        Assert.True(banner.visible);
        script.HideSmartBanner();
        Assert.False(banner.visible);
    }

    [Fact]
    public void RewardedVideoShowsTheRewardedZoneForTheScreenThatAsked()
    {
        MRUtilitiesAndroid script = Start(0.1f);
        script.ShowRewardedVideo(ScreenNameEnum.EndGame);
        Assert.True(Logged("Unity Ads: show rewardedVideoZone: Finished"));
        // rewardToScreen is read by reflection because it is private.
        Assert.Equal(ScreenNameEnum.EndGame, Field(script, "rewardToScreen"));
    }

    [Fact]
    public void ScreenshotsAreSharedAtTheEndOfTheFrame()
    {
        MRUtilitiesAndroid script = Start(0.1f);
        script.PostScreenShotOnFacebook("Score", "I jumped 42");
        script.PostScreenShotOnTwitter("Score", "I jumped 42");
        // Nothing is shared yet; one more frame lets the waiting coroutines run, and 1080x1920 is
        // the stub's screen size.
        Assert.DoesNotContain(Debug.lines, line => line.StartsWith("Share"));
        Application.Run(Application.frameTime);
        Assert.True(Logged("Share to facebook.katana: Score / I jumped 42, 1080x1920 image"));
        Assert.True(Logged("Share to twi: Score / I jumped 42, 1080x1920 image"));
    }

    [Fact]
    public void PurchaseAsksBillingWhichAnswersUnpaid()
    {
        Start(0.1f).purchase("coins_100");
        Assert.True(Logged("Billing: purchase coins_100: unpaid"));
    }

    [Theory]
    [InlineData(NetworkReachability.ReachableViaCarrierDataNetwork, 5)]
    [InlineData(NetworkReachability.ReachableViaLocalAreaNetwork, 5)]
    [InlineData(NetworkReachability.NotReachable, 0)]
    public void PlayGamesCallsNeedANetwork(NetworkReachability reachability, int calls)
    {
        MRUtilitiesAndroid script = Start(0.1f);
        // Set after Start, so the startup work saw the reachable default; calls sets how many of
        // the expected lines must appear, in order.
        Application.internetReachability = reachability;
        script.showAchievementsUI();
        script.showLeaderBoardsUI();
        script.ShowLeaderBoardsUIByID("best");
        script.unlockAchievementById("first_jump");
        script.submitScorebyID("best", 42);
        string[] expected = { "Play Games: achievements shown", "Play Games: leaderboards shown", "Play Games: leaderboard best shown", "Play Games: achievement first_jump unlocked", "Play Games: score 42 submitted to best" };
        Assert.Equal(expected.Take(calls), Debug.lines.Where(line => line.StartsWith("Play Games")));
    }

    [Theory]
    [InlineData(AndroidDialogResult.RATED, "Rate button pressed")]
    [InlineData(AndroidDialogResult.REMIND, "Remind button pressed")]
    [InlineData(AndroidDialogResult.DECLINED, "Decline button pressed")]
    public void RateDialogOpensAndLogsTheAnswer(AndroidDialogResult answer, string line)
    {
        Start(0.1f).ShowRateDialoguePopUp();
        Assert.True(Logged("Dialog: Rate Us: Like the game? Please rate us! market://details?id=com.example.jumpgame"));
        AndroidRateUsPopUp.opened.Tap(answer);
        // For RATED the OpenURL line is logged before the handler's, so the answer's line must
        // still be last.
        Assert.Equal(line, Debug.lines.Last());
    }
}
