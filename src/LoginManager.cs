/*
 * Signs a player in by phone number and one-time code against a game server, then hands the player
 * to the game. GetOTP posts the number to the signup endpoint and, on success, keeps the returned
 * player id and opens the code panel. Register posts the typed code with that id, ProcessJson
 * turns the reply into a User, and ProceedToGame copies it into GameManager and PlayerPrefs before
 * starting GameOver. RequestVerify sends a saved id and token to skip sign-in. Every request
 * builds the shared form afresh and joins its endpoint onto GameManager.instance.main_host.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class LoginManager : MonoBehaviour
{

    public GameObject LoginPanel;
    public GameObject OtpPanel;
    public GameObject signup_panel;

    public int user_money;
    private bool isRegisterPanel;

    public InputField register_mobNo;
    public InputField inputField_otp;
    public GameObject submit_otp;
    public GameObject otp_mismatch;

    public ErrorHandler errorHandler;

    public GameObject ErrorPopup;

    public GameObject Gametutorial;
    public GameObject StartGamePopUp;

    public GameObject LoadingPanel;

    // login and register url
    private string login_url = "signin";
    /// <summary>
    /// Endpoint names are appended straight onto main_host with nothing between them, so any path
    /// separator has to be part of main_host.
    /// </summary>
    private string register_url = "signup";
    private string fb_loginUrl = "facebook_login";
    private string otp_url = "login_with_otp";
    private string logout_url = "logout";
    private string verifyLogin_url = "verify_login";

    /// <summary>
    /// Each request coroutine replaces this with a new WWWForm before adding fields, so no field
    /// carries over from an earlier request.
    /// </summary>
    WWWForm form;

    /// <summary>
    /// Set to true only when RequestVerify gets a success reply.
    /// </summary>
    public bool online;

    public GameOver gameOver;

    void Start()
    {

    }

    public void Login_start()
    {
        signup_panel.SetActive(true);
        LoadingPanel.SetActive(false);
        Debug.Log("sucessfull");
        LoginPanel.SetActive(true);
    }
    public void Login_Back()
    {
        signup_panel.SetActive(false);
    }
    /// <summary>
    /// A "success" reply skips sign-in through ProceedToGame, "no_login" opens the login panel, and
    /// any other status shows a generic error.
    /// </summary>
    IEnumerator RequestVerify()
    {
        form = new WWWForm();
        // On a first launch nothing is saved yet, so GetInt sends 0 and GetString sends an empty
        // string.
        form.AddField("player_id", PlayerPrefs.GetInt("player_id"));
        form.AddField("login_token", PlayerPrefs.GetString("login_token"));
        using (UnityWebRequest w = UnityWebRequest.Post(GameManager.instance.main_host + verifyLogin_url, form))
        {
            yield return w.SendWebRequest();
            Debug.Log("W " + w.downloadHandler.text);
            if (w.isNetworkError || w.isHttpError)
            {
                errorHandler.ConnectionStatus();
            }
            else
            {

                var Json = LitJson.JsonMapper.ToObject(w.downloadHandler.text);
                if (Json["status"].ToString() == "success")
                {
                    Debug.Log("already login");
                    User user = ProcessJson(w.downloadHandler.text);
                    ProceedToGame(user);
                    online = true;
                }
                else if (Json["status"].ToString() == "no_login")
                {
                    LoginPanel.SetActive(true);
                }
                else
                    errorHandler.ShowError("Something went wrong");
            }
            // Runs after every outcome, including connection errors, so the loading overlay is
            // hidden once the check ends.
            LoadingPanel.SetActive(false);
        }
    }


    /// <summary>
    /// Shows the loading overlay before the request; RequestOTP hides it again on every outcome.
    /// </summary>
    public void GetOTP()
    {
        LoadingPanel.SetActive(true);
        StartCoroutine(RequestOTP());
    }

    IEnumerator RequestOTP()
    {
        string mobNo = register_mobNo.text;
        // Kept in GameManager so RequestResendOTP can send to the same number without reading the
        // field again.
        GameManager.instance.MOBILE_NO = mobNo;
        form = new WWWForm();
        form.AddField("mobile", mobNo);
        form.AddField("game_id", GameManager.instance.GAME_ID);
        form.AddField("firebase_token", GameManager.instance.FIREBASE_TOKEN);
        using (UnityWebRequest w = UnityWebRequest.Post(GameManager.instance.main_host + register_url, form))
        {
            yield return w.SendWebRequest();
            Debug.Log(w.downloadHandler.text);
            if (w.isNetworkError || w.isHttpError)
            {
                errorHandler.ConnectionStatus();
            }
            else
            {
                var Json = LitJson.JsonMapper.ToObject(w.downloadHandler.text);
                if (Json["status"].ToString() == "success")
                {
                    otp_mismatch.SetActive(false);
                    // RequestRegistration sends this id with the code. Example: a reply with
                    // status "success" and player_id "42" sets PLAYER_ID to 42. ProceedToGame
                    // later replaces it with the id from the login reply.
                    GameManager.instance.PLAYER_ID = Convert.ToInt32(Json["player_id"].ToString());
                    OtpPanel.SetActive(true);
                }
                else if (Json["status"].ToString() == "not_match")
                {
                    // Only shows the mismatch label; the code panel is left as it was.
                    otp_mismatch.SetActive(true);
                }
                else
                {

                    // Any other status shows the server's own error text.
                    errorHandler.ShowError(Json["error"].ToString());
                }
            }
            LoadingPanel.SetActive(false);
        }
    }

    public void Register()
    {

        // An empty code sends nothing and reuses the mismatch label as a prompt.
        if (inputField_otp.text == string.Empty)
        {
            otp_mismatch.SetActive(true);
            otp_mismatch.GetComponent<Text>().text = "Please Enter OTP";
        }
        else
        {
            LoadingPanel.SetActive(true);
            StartCoroutine(RequestRegistration());
        }
    }

    IEnumerator RequestRegistration()
    {
        // Throws a FormatException on text that is not a whole number, which ends the coroutine
        // before anything is sent. Leading zeros are lost: "012345" is sent as 12345.
        int otp = Convert.ToInt32(inputField_otp.text);
        form = new WWWForm();
        form.AddField("otp", otp);
        form.AddField("player_id", GameManager.instance.PLAYER_ID);
        using (UnityWebRequest w = UnityWebRequest.Post(GameManager.instance.main_host + otp_url, form))
        {
            yield return w.SendWebRequest();
            Debug.Log("w " + w.downloadHandler.text);
            if (w.isNetworkError || w.isHttpError)
            {
                LoadingPanel.SetActive(false);
                errorHandler.ConnectionStatus();
            }
            else
            {

                // ProcessJson maps "success" to 1, "not_match" to 0 and any other status to -1, so
                // exactly one branch below runs.
                User user = ProcessJson(w.downloadHandler.text);
                // Every status, like a network or HTTP error, sets LoadingPanel off in its own branch.
                if (user.status == 1)
                {
                    LoadingPanel.SetActive(false);
                    OtpPanel.SetActive(false);
                    LoginPanel.SetActive(false);
                    ProceedToGame(user);
                }
                else if (user.status == 0)
                {
                    LoadingPanel.SetActive(false);
                    otp_mismatch.SetActive(true);
                    otp_mismatch.GetComponent<Text>().text = "OTP does not match, please try again.";
                }
                else if (user.status == -1)
                {
                    LoadingPanel.SetActive(false);
                    errorHandler.ShowError("Failed");
                }

            }
        }
    }

    /// <summary>
    /// Reads the top-level error field for every reply. Only a "success" reply fills the player
    /// fields, all taken from the first element of row, and its is_new value is also saved under
    /// the "is_tutorial" key.
    /// </summary>
    public User ProcessJson(string jsonString)
    {
        var jsonData = LitJson.JsonMapper.ToObject(jsonString);
        User user = new User();
        user.error = jsonData["error"].ToString();
        if (jsonData["status"].ToString() == "success")
        {
            user.status = 1;
            // Values go through ToString before Convert, so a JSON number 7 and a string "7" both
            // give 7.
            user.is_new = Convert.ToInt32(jsonData["row"][0]["is_new"].ToString());
            PlayerPrefs.SetInt("is_tutorial", user.is_new);
            user.user_id = Convert.ToInt32(jsonData["row"][0]["id"].ToString());
            user.clan_id = Convert.ToInt32(jsonData["row"][0]["clan_id"].ToString());
            user.name = jsonData["row"][0]["name"].ToString();
            // Only one picture field is filled: profile_pic when it is not null, otherwise
            // fb_pic_url.
            if (jsonData["row"][0]["profile_pic"] != null)
            {
                user.pic_url = jsonData["row"][0]["profile_pic"].ToString();
            }
            else if (jsonData["row"][0]["fb_pic_url"] != null)
            {
                user.FBpic_url = jsonData["row"][0]["fb_pic_url"].ToString();
            }
            user.user_loginToken = jsonData["row"][0]["login_token"].ToString();
            user.ref_code = jsonData["row"][0]["ref_code"].ToString();
        }
        else if (jsonData["status"].ToString() == "not_match")
        {
            user.status = 0;
        }
        else
            user.status = -1;
        return user;
    }
    public void ResendOTP()
    {
        // Sends a new code to the number kept in GameManager.MOBILE_NO.
        StartCoroutine(RequestResendOTP());
    }
    /// <summary>
    /// Posts to the same signup endpoint as RequestOTP and replaces PLAYER_ID with the returned id,
    /// so the next code is checked against the new id. Unlike GetOTP it shows no loading overlay,
    /// and any non-success status only shows the mismatch label.
    /// </summary>
    IEnumerator RequestResendOTP()
    {
        form = new WWWForm();
        form.AddField("mobile", GameManager.instance.MOBILE_NO);
        form.AddField("firebase_token", GameManager.instance.FIREBASE_TOKEN);
        using (UnityWebRequest w = UnityWebRequest.Post(GameManager.instance.main_host + register_url, form))
        {
            yield return w.SendWebRequest();
            if (w.isNetworkError || w.isHttpError)
            {
                errorHandler.ConnectionStatus();
            }
            else
            {
                var Json = LitJson.JsonMapper.ToObject(w.downloadHandler.text);
                if (Json["status"].ToString() == "success")
                {
                    otp_mismatch.SetActive(false);
                    GameManager.instance.PLAYER_ID = Convert.ToInt32(Json["player_id"].ToString());
                    Debug.Log("player id " + GameManager.instance.PLAYER_ID);
                }
                else
                {
                    otp_mismatch.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Fills GameManager from the User, then saves the same values to PlayerPrefs so that
    /// RequestVerify can send player_id and login_token on a later launch. It ends by hiding the
    /// signup panel and calling GameOver_Start.
    /// </summary>
    public void ProceedToGame(User user)
    {
        // Clears the typed number so it is not shown again later.
        register_mobNo.text = string.Empty;
        GameManager.instance.PLAYER_ID = user.user_id;
        GameManager.instance.CLAN_ID = user.clan_id;
        GameManager.instance.PLAYER_NAME = user.name;
        // A player with no profile picture keeps the Facebook picture instead.
        if (!string.IsNullOrEmpty(user.pic_url))
        {
            GameManager.instance.PLAYER_PIC_URL = user.pic_url;
        }
        else
            GameManager.instance.PLAYER_FB_URL = user.FBpic_url;
        Debug.Log("id PLAYER_ID " + GameManager.instance.PLAYER_ID);
        Debug.Log("id PLAYER_NAME " + GameManager.instance.PLAYER_NAME);
        Debug.Log("id PLAYER_PIC_URL " + GameManager.instance.PLAYER_PIC_URL);
        Debug.Log("id PLAYER_FB_URL " + GameManager.instance.PLAYER_FB_URL);
        GameManager.instance.LOGIN_TOKEN = user.user_loginToken;
        GameManager.instance.PLAYER_MONEY = user.user_money;
        GameManager.instance.REF_CODE = user.ref_code;
        // PlayerPrefs keeps these in memory until PlayerPrefs.Save is called or the application
        // quits normally.
        PlayerPrefs.SetInt("player_id", GameManager.instance.PLAYER_ID);
        PlayerPrefs.SetInt("clan_id", GameManager.instance.CLAN_ID);
        PlayerPrefs.SetString("player_name", GameManager.instance.PLAYER_NAME);
        PlayerPrefs.SetString("fbPic_url", GameManager.instance.PLAYER_FB_URL);
        PlayerPrefs.SetString("pic_url", GameManager.instance.PLAYER_PIC_URL);
        PlayerPrefs.SetString("login_token", GameManager.instance.LOGIN_TOKEN);
        PlayerPrefs.SetFloat("player_money", GameManager.instance.PLAYER_MONEY);
        PlayerPrefs.SetString("ref_code", GameManager.instance.REF_CODE);
        Debug.Log(PlayerPrefs.GetInt("player_id"));
        signup_panel.SetActive(false);
        gameOver.GameOver_Start();
    }
    public void Close()
    {
        submit_otp.SetActive(false);
    }
}
