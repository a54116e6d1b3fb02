/*
 * Holds session-wide settings and player state in one static instance that other scripts read and
 * write; for example, the game over screen reads the host, game id, player id and login token from
 * it. Awake fills in the host address, login address, sso path and game id only on the first
 * instance, so those values are set before any Start method reads them.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake. Scripts that use it in Start rely on Awake having already run, which
    /// Unity does first for every object active at scene load.
    /// </summary>
    public static GameManager instance = null;
    public string main_host;
    string isLogin_url;
    string sendSession_url;
    string sso_url;
    public string paytm_withdrawUrl = string.Empty;
    public string paytm_superWithdrawUrl = string.Empty;
    public string clan_host = string.Empty;
    public string upload_imageUrl = string.Empty;
    public int PLAYER_ID;
    public int CLAN_ID;
    public int CURRENT_CONTEST_ID;
    public int CURRENT_CONTEST_TYPE_ID;
    public string PLAYER_NAME;
    public string PLAYER_PIC_URL;
    public string PLAYER_FB_URL;
    public string LOGIN_TOKEN;
    public int GAME_ID ;
    public int PLAYER_MONEY;
    public int PLAYER_COIN;
    public int CURRENT_SCORE;
    public int CLAN_LOGO_ID = 1;
    public bool OPEN_LEADERBOARD;
    public bool OPEN_BATTLE_LEADERBOARD;
    public bool OPEN_LEAGUE_SELECTION;
    public bool MONEY_UPDATED;
    public int END_CONTEST_NOTIFICATION_COUNT;
    public int INVITE_CLAN_NOTIFICATION_COUNT;
    public string FIREBASE_TOKEN;
    public string REF_CODE;
    public int SELECTED_GAME_ID;
    public string SELECTED_GAME_NAME;
    public string CURRENT_CONTEST_NAME;
    public string MOBILE_NO;


    void Awake()
    {
        if (instance == null)
        {
            GAME_ID = 7;
            main_host = "https://branevio.example/sample_user/admin/cricket/";
            isLogin_url = "https://bravavan-u.norledor.example/user/islogin";
            sso_url = "sso_login";

            instance = this;
            Debug.Log("instance created");
            // Clears the stored restart key each time a first instance is created.
            PlayerPrefs.DeleteKey("restart");
        }
        else if (instance == this)
        {
            Debug.Log("this was an old instance");
        }


    }

}


/// <summary>
/// Unity's serializers match fields to data by name, so these field names must equal the keys of
/// the data it is filled from.
/// </summary>
[System.Serializable]
public class User
{
    public int status;
    public string error;
    public string email;
    public int user_id;
    public int clan_id;
    public string name;
    public string pic_url;
    public string FBpic_url;
    public string user_mobile;
    public int user_money;
    public string user_loginToken;
    public int is_new;
    public string ref_code;
}
