using UnityEngine;

/// <summary>
/// The batsman. When the match timer runs out the match ends and the game-over screen opens.
/// </summary>
public class HeroController : MonoBehaviour
{
    public GameObject GameOver_Panel;

    public void Timer_GameOver()
    {
        Modules.statusGame = StatusGame.over;
        GameOver_Panel.SetActive(true);
    }
}
