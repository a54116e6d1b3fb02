/*
 * Checks the offline jobs by launching a fresh scene against a closed port, stepping it frame by
 * frame and tapping buttons by name, then reading component state and the console lines the ads
 * print. Thirty frames stand for one second in these tests.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The jobs that need no server: session state, the match, the spinner, the floating score and the ads.
/// </summary>
public class MatchTests : GameTest
{
    [Fact]
    public void FirstGameManagerHoldsTheSessionAndClearsRestart()
    {
        PlayerPrefs.SetInt("restart", 1);
        Launch();
        GameManager first = GameManager.instance;
        Assert.Equal(7, first.GAME_ID);
        // GetInt returns the default -1 only when the key is absent, so this proves the launch
        // deleted restart rather than setting it to 0.
        Assert.Equal(-1, PlayerPrefs.GetInt("restart", -1));
        new GameObject("Another").AddComponent<GameManager>();
        Assert.Same(first, GameManager.instance);
    }

    [Fact]
    public void CountdownRunsFromNinetyFreezesOnPauseAndEndsTheMatch()
    {
        Launch();
        scene.Frames(1);
        Assert.True(scene.match.PLAY_TIMER_TXT.gameObject.activeSelf);
        Assert.Equal(90, scene.match.Curr_Timer);
        Modules.statusGame = StatusGame.play;
        scene.Frames(15);
        Assert.Equal("89", scene.match.PLAY_TIMER_TXT.text);
        // With timeScale at 0 the scaled frame time is zero, so 60 more frames must leave the
        // display at 89.
        Time.timeScale = 0;
        scene.Frames(60);
        Assert.Equal("89", scene.match.PLAY_TIMER_TXT.text);
        Time.timeScale = 1;
        Assert.False(scene.gameOver.gameObject.activeSelf);
        // 89 × 30 frames add 89 seconds to the half second already run, which the assertions
        // expect to bring the display to 0 and end the match.
        scene.Frames(89 * 30);
        Assert.Equal("0", scene.match.PLAY_TIMER_TXT.text);
        Assert.Equal(StatusGame.over, Modules.statusGame);
        Assert.True(scene.gameOver.gameObject.activeSelf);
    }

    [Fact]
    public void SpinnerTurnsClockwise350DegreesASecond()
    {
        Launch();
        scene.hero.Timer_GameOver();
        scene.Frames(30);
        // A clockwise turn of 350 degrees is a z of -350, which eulerAngles reports as 10; the
        // last argument allows one decimal place.
        Assert.Equal(10f, scene.spinner.rectComponent.eulerAngles.z, 1);
    }

    [Fact]
    public void ScoreFloatsUpFasterAndFasterAndGoesAfterFiveSeconds()
    {
        Launch();
        SCORE score = scene.Runs(4);
        Assert.Equal(4, Modules.scorePlayer);
        scene.Frames(30);
        float firstSecond = score.transform.position.y;
        scene.Frames(30);
        // The rise during the second second must exceed the height reached after the first, which
        // is how the speeding up is checked.
        Assert.True(score.transform.position.y - firstSecond > firstSecond);
        scene.Frames(87);
        // After 30 + 30 + 87 = 147 frames (4.9 seconds) the object still exists; six more make 153
        // frames (5.1 seconds) and it must be gone.
        Assert.True(score.gameObject);
        scene.Frames(6);
        Assert.False(score.gameObject);
    }

    [Fact]
    public void BannerShowsAtTheBottomMovesOnStaysPutOnRotationAndIsRemoved()
    {
        Launch();
        scene.Frames(1);
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        scene.Tap("ChangePosition");
        scene.Tap("ChangePosition");
        scene.Tap("ChangePosition");
        scene.Tap("RemoveBanner");
        // In console order: the first show, a second show at the same place after the rotation,
        // one line per tap cycling y 100, TOP and BOTTOM, then the removal.
        Assert.Equal(new[] { "Banner ad shown at BOTTOM", "Banner ad shown at BOTTOM", "Banner ad shown at y 100",
            "Banner ad shown at TOP", "Banner ad shown at BOTTOM", "Banner ad removed" }, Lines("Banner ad"));
    }

    [Fact]
    public void InterstitialShowsOncePerLoad()
    {
        Launch();
        scene.Frames(1);
        scene.Tap("ShowInterstitial");
        scene.Tap("ShowInterstitial");
        Assert.Equal(1, Count("Interstitial ad shown"));
        Assert.Contains("Ad not loaded. Click load to request an ad.", output.ToString());
    }

    [Fact]
    public void NativeAdFillsItsTextsAndShowsThePanelAfterTheMedia()
    {
        Launch();
        Assert.False(scene.nativeAd.Panel.activeSelf);
        scene.Frames(1);
        Assert.True(scene.nativeAd.Panel.activeSelf);
        Assert.Equal("Test Advertiser", scene.nativeAd.advertiserName.text);
        Assert.Equal("Test social context", scene.nativeAd.socialContext.text);
        Assert.Equal("Test ad body", scene.nativeAd.body.text);
        Assert.Equal("Sponsored", scene.nativeAd.sponsored.text);
        Assert.Equal("Install", scene.nativeAd.callToActionButton.GetComponentInChildren<Text>().text);
        PlayerLoop.Quit();
        Assert.Contains("Native ad removed", output.ToString());
    }
}
