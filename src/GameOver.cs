/*
 * Runs the game over screen. On Start it checks the stored player id and login token with the
 * server. A logged-in player then submits the score and loads the leaderboard and profile money;
 * otherwise the stored login is cleared, the login button is shown and the leaderboard is loaded
 * without a score. Each server call is a coroutine that posts a form to a path under
 * GameManager.instance.main_host and reports network or HTTP failure through errorHandler.
 * Leaderboard replies go through ProcessJson into a WeeklyLeaderboard_Data, and DisplayWeeklyData
 * then rebuilds the list rows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using UnityEngine.Networking;

/// <summary>
/// Holds a leaderboard reply as parallel lists: entry i of each list belongs to the same player, so
/// all lists are filled together and kept the same length.
/// </summary>
public class WeeklyLeaderboard_Data
{
    public int status;
    public List<string> pic_url;
    public List<string> user_name;
    public List<int> user_Score;
    public List<int> user_id;
    public List<int> user_money;
}

public class MonthlyLeaderboard_Data
{
    public int status;
    public List<string> pic_url;
    public List<string> user_name;
    public List<int> user_Score;
    public List<int> user_id;
    public List<int> user_money;
}
public class GameOver : MonoBehaviour
{
   
    public string leaderboard_url;
    public string leaderboard_url2;
    public WeeklyLeaderboard_Data weekly_ld_data;

    public GameObject weekly_My_LeaderBoard;
    public Text user_money;

    public GameObject pf_list;
    public GameObject scrollRect_weekly;
    public GameObject loadingScreen;
    public LoginManager loginmanager;
    /// <summary>
    /// Shared by every request coroutine. Each one builds a fresh form and passes it to Post before
    /// its first yield, so two coroutines started in the same frame do not overwrite each other's
    /// fields.
    /// </summary>
    WWWForm form;


   

    public GameObject loadingImage;
    
    public int my_id;

    public FacebookAdsManager FacebookAdsManager;
    public LoginManager login_manager;
    public ErrorHandler errorHandler;
    public GameObject login_btn;
    /// <summary>
    /// Mirrors the persisted count key, which survives restarts through PlayerPrefs.
    /// </summary>
    public int count;
    public GameObject withdraw_btn;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(RequestVerify());
    }
   

    /// <summary>
    /// Fetches the leaderboard when the stored login is not valid. It sends only the game id, so no
    /// score is submitted.
    /// </summary>
    IEnumerator LeaderBoard()
    {
        
        
        form = new WWWForm();
        form.AddField("game_id", GameManager.instance.GAME_ID);

        using (UnityWebRequest w = UnityWebRequest.Post(GameManager.instance.main_host + "get_leaderboard", form))
        {

            yield return w.SendWebRequest();
            Debug.Log(w.downloadHandler.text);
            if (w.isNetworkError || w.isHttpError)
            {
                errorHandler.ConnectionStatus();
            }
            else
            {

                // ProcessJson maps the reply status to 1, 2 or 0. Only 1 comes with filled lists,
                // so only that case reaches DisplayWeeklyData.
                weekly_ld_data = ProcessJson(w.downloadHandler.text);
                if (weekly_ld_data.status == 1)
                {
                    DisplayWeeklyData(weekly_ld_data);
                    loadingScreen.SetActive(false);
                    
                }
                else
                {
                    errorHandler.ShowError("Something went wrong");
                }
            }
        }
    }

    /// <summary>
    /// Checks the login saved by an earlier session. A player who never logged in sends the
    /// PlayerPrefs default values for both fields.
    /// </summary>
    IEnumerator RequestVerify()
    {
       

        form = new WWWForm();

        form.AddField("player_id", PlayerPrefs.GetInt("player_id"));
        form.AddField("login_token", PlayerPrefs.GetString("login_token"));

       

        using (UnityWebRequest w = UnityWebRequest.Post(GameManager.instance.main_host + "verify_login", form))
        {

            yield return w.SendWebRequest();

            Debug.Log("W " + w.downloadHandler.text);

            if (w.isNetworkError || w.isHttpError)
            {
                errorHandler.ConnectionStatus();
            }

            else
            {
                JsonData data = JsonMapper.ToObject(w.downloadHandler.text);
                // The reply's status text picks the branch: success continues as logged in,
                // no_login falls back to the scoreless leaderboard, and anything else shows a
                // generic error.
                if (data["status"].ToString() == "success")
                {
                    Debug.Log("already login");



                    // GameOver_Start and the requests it starts read the id and token from
                    // GameManager, so they are copied there before it runs.
                    GameManager.instance.LOGIN_TOKEN = PlayerPrefs.GetString("login_token");
                    GameManager.instance.PLAYER_ID = PlayerPrefs.GetInt("player_id");

                    GameOver_Start();
                }
                else if (data["status"].ToString() == "no_login")
                {
                    login_btn.SetActive(true);

                    

                    // Resetting the stored id to 0 also stops DisplayWeeklyData from highlighting
                    // any row as the player's own.
                    PlayerPrefs.SetString("login_token", string.Empty);
                    PlayerPrefs.SetInt("player_id", 0);
                    StartCoroutine(LeaderBoard());
                }
                else
                {
                    errorHandler.ShowError("Something went wrong");
                }
            }
        }
    }
    public void GameOver_Login()
    {
        loginmanager.Login_start();
    }
    /// <summary>
    /// Entry point for a logged-in player, reached from RequestVerify. The login button hidden here
    /// is the one RequestVerify shows for no_login.
    /// </summary>
    public void GameOver_Start()
    {
        login_btn.SetActive(false);
        leaderboard_url = "insert_score";
        leaderboard_url2 = "get_leaderboards";
        loadingScreen.SetActive(true);





        my_id = PlayerPrefs.GetInt("player_id");

        // Example: the first game over reads 0 and stores 1, so no ad is shown; the second reads
        // 1, reaches 2, shows the interstitial and stores 0 again.
        count = PlayerPrefs.GetInt("count", 0);
        count++;
        PlayerPrefs.SetInt("count", count);
        Debug.Log("errrrrrrrrrrrrrrrrrrrrrrr" + PlayerPrefs.GetInt("count"));
        // If no interstitial has finished loading, ShowInterstitial only logs, but the counter is
        // still reset to 0.
        if (count >= 2)
        {
            FacebookAdsManager.ShowInterstitial();
            Debug.Log("fb_called");
            PlayerPrefs.SetInt("count", 0);
        }
        Debug.Log("player id " + PlayerPrefs.GetInt("player_id"));
        Debug.Log("ppppppppppppppppppppppppppppppppp" + GameManager.instance.PLAYER_ID);
        Debug.Log("qqqqqqqqqqq ");

        // Both coroutines start in the same frame and run independently. Only the leaderboard
        // reply hides the loading screen, while the profile reply only fills in the money text.
        StartCoroutine(RequestLeaderBoard((int)Modules.scorePlayer));
        StartCoroutine(RequestProfile());
        loadingScreen.SetActive(true);
        loadingImage.SetActive(true);











    }

    /// <summary>
    /// Fetches the player's profile using the id and token from GameManager and shows the pm field
    /// of the first returned row.
    /// </summary>
    IEnumerator RequestProfile() {

        form = new WWWForm();
        form.AddField("player_id", GameManager.instance.PLAYER_ID);
        form.AddField("login_token", GameManager.instance.LOGIN_TOKEN);

        using (UnityWebRequest w = UnityWebRequest.Post(GameManager.instance.main_host + "get_profile", form))
        {

            yield return w.SendWebRequest();
            Debug.Log(w.downloadHandler.text);
            if (w.isNetworkError || w.isHttpError)
            {
                errorHandler.ConnectionStatus();
            }
            else
            {
                JsonData data = JsonMapper.ToObject(w.downloadHandler.text);
                if (data["status"].ToString() == "success")
                {



                    // Convert.ToInt32 throws on text that is not a whole number. Example: a pm of
                    // 250 is shown as " Rs. 250".
                    user_money.text = " Rs. " + System.Convert.ToInt32(data["row"][0]["pm"].ToString());
                    
                }
                else if (data["status"].ToString() == "no_login")
                {
                    login_manager.LoginPanel.SetActive(true);
                }
                else
                {
                    errorHandler.ShowError("Something went wrong");
                }

                
                
            }
        }
    }

    /// <summary>
    /// Submits the score to leaderboard_url and displays the leaderboard from the reply.
    /// GameOver_Start sets that field to insert_score before starting this coroutine.
    /// </summary>
    IEnumerator RequestLeaderBoard(int score)
    {


        form = new WWWForm();
        form.AddField("player_id", GameManager.instance.PLAYER_ID);
        form.AddField("login_token", GameManager.instance.LOGIN_TOKEN);
        Debug.Log(GameManager.instance.PLAYER_ID);
        form.AddField("score", score);
        form.AddField("game_id", GameManager.instance.GAME_ID);
      
        using (UnityWebRequest w = UnityWebRequest.Post(GameManager.instance.main_host + leaderboard_url, form))
        {
            
            yield return w.SendWebRequest();
            Debug.Log(w.downloadHandler.text);
            if (w.isNetworkError || w.isHttpError)
            {
                errorHandler.ConnectionStatus();
            }
            else
            {
                
                weekly_ld_data = ProcessJson(w.downloadHandler.text);
                if (weekly_ld_data.status == 1)
                {
                    DisplayWeeklyData(weekly_ld_data);
                    loadingScreen.SetActive(false);

                }
                else
                {
                    errorHandler.ShowError("Something went wrong");
                }
            }
        }
    }

    /// <summary>
    /// Converts a reply into WeeklyLeaderboard_Data. A status of success gives 1 plus one entry per
    /// leaderboard item in each filled list; no_login gives 2 and anything else gives 0, and in
    /// both of those cases the lists stay null.
    /// </summary>
    public WeeklyLeaderboard_Data ProcessJson(string json_string)
    {
        JsonData json_data = JsonMapper.ToObject(json_string);
        WeeklyLeaderboard_Data ld_data = new WeeklyLeaderboard_Data();


        if (json_data["status"].ToString() == "success")
        {
            ld_data.status = 1;

            ld_data.user_name = new List<string>();
            ld_data.user_Score = new List<int>();
            ld_data.pic_url = new List<string>();
            ld_data.user_id = new List<int>();
            ld_data.user_money = new List<int>();

            for (int i = 0; i < json_data["leaderboard"].Count; i++)
            {
                ld_data.user_name.Add(json_data["leaderboard"][i]["name"].ToString());
                // Each numeric field is turned into text and parsed with Convert.ToInt32, which
                // throws if the value is not a whole number.
                ld_data.user_Score.Add(System.Convert.ToInt32(json_data["leaderboard"][i]["highscore"].ToString()));
                ld_data.user_id.Add(System.Convert.ToInt32(json_data["leaderboard"][i]["player_id"].ToString()));
                ld_data.user_money.Add(System.Convert.ToInt32(json_data["leaderboard"][i]["money"].ToString()));

            }
        }
        else if (json_data["status"].ToString() == "no_login")
        {
            ld_data.status = 2;
        }
        else
        {
            ld_data.status = 0;
        }
        return ld_data;
    }


    /// <summary>
    /// Rebuilds the list rows from scratch and fills the player's own rank panel when an entry's id
    /// matches my_id.
    /// </summary>
    public void DisplayWeeklyData(WeeklyLeaderboard_Data ld_data)
    {

        // Destroy only takes effect at the end of the frame, so childCount and the child indexes
        // stay stable while this loop walks them, and the rows added below are not removed.
        for (int i = 0; i < scrollRect_weekly.transform.childCount; i++)
        {
            Destroy(scrollRect_weekly.transform.GetChild(i).gameObject);
        }

        // Rank comes from list order, so the server's order is taken as the ranking: i of 0 shows
        // #1. The row prefab needs children named SR.NO, NAME, HIGHSCORE and MONEY, because Find
        // returns null for a missing name and the GetComponent call then fails.
        for (int i = 0; i < ld_data.user_name.Count; i++)
        {
            GameObject gm = GameObject.Instantiate(pf_list, scrollRect_weekly.transform);
            gm.transform.Find("SR.NO").GetComponent<Text>().text = "#" + (i + 1);
            gm.transform.Find("NAME").GetComponent<Text>().text = ld_data.user_name[i];
            gm.transform.Find("HIGHSCORE").GetComponent<Text>().text = ld_data.user_Score[i].ToString();
            gm.transform.Find("MONEY").GetComponent<Text>().text = "Rs. "+ ld_data.user_money[i].ToString();

            // A stored player id of 0 means no login, so no row is highlighted then, even if my_id
            // is also 0.
            if (my_id == ld_data.user_id[i] && PlayerPrefs.GetInt("player_id") != 0)
            {
              
                Debug.Log(my_id);
                    // The panel's children have fixed roles: 0 is rank, 2 is name, 3 is score and
                    // 4 is money.
                    weekly_My_LeaderBoard.transform.GetChild(0).GetComponent<Text>().text = "#" + (i + 1);
                weekly_My_LeaderBoard.transform.GetChild(2).GetComponent<Text>().text = ld_data.user_name[i];
                weekly_My_LeaderBoard.transform.GetChild(4).GetComponent<Text>().text = "Rs. " + ld_data.user_money[i].ToString();
                weekly_My_LeaderBoard.transform.GetChild(3).GetComponent<Text>().text = ld_data.user_Score[i].ToString();
                weekly_My_LeaderBoard.SetActive(true);
            }
        }

    }
    /// <summary>
    /// Downloads a texture from url into img. If the request fails, the error is logged and the old
    /// texture stays.
    /// </summary>
    IEnumerator GetImage(RawImage img, string url)
    {
        UnityWebRequest www = UnityWebRequestTexture.GetTexture(url);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            // Show Results
            img.texture = ((DownloadHandlerTexture)www.downloadHandler).texture;
        }
    }
    /// <summary>
    /// Closes the withdraw popup and opens an external store page with Application.OpenURL.
    /// </summary>
    public void Downlaod() {

            withdraw_btn.SetActive(false);
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.branevio.pl_store");
        
    }
    /// <summary>
    /// withdraw_btn is the popup object: this method shows it, and Back and Downlaod hide it.
    /// </summary>
    public void Withdraw_PopUp() {

        withdraw_btn.SetActive(true);

    }
    public void Back() {

        withdraw_btn.SetActive(false);
    }
    public void UnActive_Policy() {
    }
}
