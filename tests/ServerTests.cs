/*
 * Checks the game-over and phone sign-in jobs against a GameServer started in-process on a port
 * the system picked, reading back the SMS lines from the console. Each test launches a fresh scene
 * and opens game over through the hero's timer. PlayerPrefs survive a second Launch within one
 * test, so that launch finds the earlier sign-in.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game-over and sign-in jobs, against the server stand-in started in-process on a free port.
/// </summary>
public class ServerTests : GameTest
{
    GameServer server;
    string host;

    /// <summary>
    /// Binding port 0 lets the system choose a free port, and the probe is stopped so the
    /// GameServer can listen on the same number.
    /// </summary>
    public ServerTests()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server = new GameServer(port);
        host = "http://127.0.0.1:" + port + "/";
    }

    public override void Dispose()
    {
        // The base class quits the loop, which runs the scene's OnDestroy handlers, before the
        // server is stopped.
        base.Dispose();
        server.Stop();
    }

    void OpenGameOver()
    {
        // One frame runs Awake and Start before the timer is triggered, and the leaderboard and
        // login checks that follow wait on the four frames after it.
        scene.Frames(1);
        scene.hero.Timer_GameOver();
        scene.Frames(4);
    }

    static string Texts(params Transform[] parts)
    {
        // Joins the Text of each part with " | ", giving rows such as "#1 | Priya | 142 | Rs.
        // 120".
        return string.Join(" | ", parts.Select(part => part.GetComponent<Text>().text));
    }

    string LeaderboardRow(int i)
    {
        Transform row = scene.gameOver.scrollRect_weekly.transform.GetChild(i);
        return Texts(row.Find("SR.NO"), row.Find("NAME"), row.Find("HIGHSCORE"), row.Find("MONEY"));
    }

    void SignIn(string mobile)
    {
        scene.Tap("GameOver_Login");
        scene.fields["mobile"].text = mobile;
        scene.Tap("GetOTP");
        scene.Frames(2);
        // RightToLeft takes the last SMS to this number, so after resends or earlier attempts the
        // newest code is used; with no match the field gets an empty string.
        scene.fields["otp"].text = Regex.Match(output.ToString(), "SMS to " + mobile + ": your code is (\\d+)", RegexOptions.RightToLeft).Groups[1].Value;
        scene.Tap("Register");
        scene.Frames(4);
    }

    [Fact]
    public void GuestGameOverShowsTheLoginButtonAndTheLeaderboardBestFirst()
    {
        Launch(host);
        OpenGameOver();
        Assert.True(scene.gameOver.login_btn.activeSelf);
        Assert.Equal(3, scene.gameOver.scrollRect_weekly.transform.childCount);
        Assert.Equal("#1 | Priya | 142 | Rs. 120", LeaderboardRow(0));
        Assert.Equal("#2 | Rahul | 96 | Rs. 250", LeaderboardRow(1));
        Assert.Equal("#3 | Vikram | 58 | Rs. 40", LeaderboardRow(2));
        Assert.False(scene.gameOver.weekly_My_LeaderBoard.activeSelf);
        Assert.False(scene.gameOver.loadingScreen.activeSelf);
    }

    [Fact]
    public void PhoneSignInChecksTheNumberAndTheCodeThenSendsTheScore()
    {
        Launch(host);
        Modules.scorePlayer = 150;
        OpenGameOver();
        LoginManager login = scene.loginManager;
        scene.Tap("GameOver_Login");
        Assert.True(login.signup_panel.activeSelf && login.LoginPanel.activeSelf);
        scene.fields["mobile"].text = "12345";
        scene.Tap("GetOTP");
        scene.Frames(2);
        Assert.Equal("Please enter a valid 10-digit mobile number", scene.errorHandler.ErrorText.text);
        Assert.False(login.OtpPanel.activeSelf);
        scene.fields["mobile"].text = "9876543210";
        scene.Tap("GetOTP");
        scene.Frames(2);
        Assert.True(login.OtpPanel.activeSelf);
        // Resend goes to the number of the first request, not to the edited field, so there are
        // two SMS to 9876543210 and none to 9999999999.
        scene.fields["mobile"].text = "9999999999";
        scene.Tap("ResendOTP");
        Assert.Equal(2, Count("SMS to 9876543210"));
        Assert.Equal(0, Count("SMS to 9999999999"));
        scene.Tap("Register");
        // An empty code is rejected without a frame, while a wrong code needs two frames for the
        // server's answer.
        Assert.Equal("Please Enter OTP", login.otp_mismatch.GetComponent<Text>().text);
        scene.fields["otp"].text = "1";
        scene.Tap("Register");
        scene.Frames(2);
        Assert.Equal("OTP does not match, please try again.", login.otp_mismatch.GetComponent<Text>().text);
        Assert.True(login.signup_panel.activeSelf);

        SignIn("9876543210");
        Assert.Equal(4, PlayerPrefs.GetInt("player_id"));
        Assert.NotEqual(string.Empty, PlayerPrefs.GetString("login_token"));
        Assert.False(login.signup_panel.activeSelf);
        Assert.False(scene.gameOver.login_btn.activeSelf);
        // Signing in sends the score: 150 beats the seeded 142, so the new player leads and the
        // board grows to four rows.
        Assert.Equal("#1 | Player 3210 | 150 | Rs. 0", LeaderboardRow(0));
        Assert.Equal(4, scene.gameOver.scrollRect_weekly.transform.childCount);
        Assert.True(scene.gameOver.weekly_My_LeaderBoard.activeSelf);
        Transform myRow = scene.gameOver.weekly_My_LeaderBoard.transform;
        Assert.Equal("#1 | Player 3210 | 150 | Rs. 0", Texts(myRow.GetChild(0), myRow.GetChild(2), myRow.GetChild(3), myRow.GetChild(4)));
        Assert.Equal(" Rs. 0", scene.gameOver.user_money.text);
        Assert.Equal(0, Count("Interstitial ad shown"));

        // A hand-written reply carrying an fb_pic_url is passed straight to ProcessJson and
        // ProceedToGame, and its URL must reach both GameManager and PlayerPrefs.
        login.ProceedToGame(login.ProcessJson("{\"status\":\"success\",\"error\":\"\",\"row\":[{\"id\":4,\"clan_id\":0,\"name\":\"Player 3210\"," +
            "\"profile_pic\":null,\"fb_pic_url\":\"https://pics.test/4.png\",\"login_token\":\"t\",\"ref_code\":\"REF4\",\"is_new\":0}]}"));
        Assert.Equal("https://pics.test/4.png", GameManager.instance.PLAYER_FB_URL);
        Assert.Equal("https://pics.test/4.png", PlayerPrefs.GetString("fbPic_url"));
    }

    [Fact]
    public void NextLaunchSkipsSignInAndShowsTheInterstitialEverySecondGameOver()
    {
        Launch(host);
        Modules.scorePlayer = 20;
        OpenGameOver();
        SignIn("9000000003");
        // The count stands at 1 after the first game over and falls to 0 on the second, which is
        // the one that shows the interstitial.
        Assert.Equal(1, PlayerPrefs.GetInt("count"));

        Launch(host);
        Modules.scorePlayer = 70;
        OpenGameOver();
        Assert.False(scene.gameOver.login_btn.activeSelf);
        // The signed-in player's 70 is expected in Vikram's third row, in place of the 58 shown to
        // guests.
        Assert.Equal("#3 | Vikram | 70 | Rs. 40", LeaderboardRow(2));
        Assert.Equal(" Rs. 40", scene.gameOver.user_money.text);
        Assert.Equal(1, Count("Interstitial ad shown"));
        Assert.Equal(0, PlayerPrefs.GetInt("count"));
    }

    [Fact]
    public void WithdrawPopupOpensSendsToTheStoreAndCloses()
    {
        Launch(host);
        OpenGameOver();
        scene.Tap("Withdraw_PopUp");
        Assert.True(scene.gameOver.withdraw_btn.activeSelf);
        // Download hides the popup and prints the store address as an Open URL line.
        scene.Tap("Downlaod");
        Assert.False(scene.gameOver.withdraw_btn.activeSelf);
        Assert.Contains("Open URL: https://play.google.com/store/apps/details?id=com.branevio.pl_store", output.ToString());
        scene.Tap("Withdraw_PopUp");
        scene.Tap("Back");
        Assert.False(scene.gameOver.withdraw_btn.activeSelf);
    }

    [Fact]
    public void ServerDownShowsTheConnectionPopup()
    {
        // With no host given, the default closed port makes the requests fail.
        Launch();
        OpenGameOver();
        Assert.True(scene.errorHandler.ErrorPopup.activeSelf);
        Assert.StartsWith("Connection failed", scene.errorHandler.ErrorText.text);
        scene.Tap("GameOver_Login");
        scene.fields["otp"].text = "4821";
        scene.Tap("Register");
        // With the server down the Register request fails, and the loading panel must be hidden
        // again after two frames.
        scene.Frames(2);
        Assert.False(scene.loginManager.LoadingPanel.activeSelf);
    }
}
