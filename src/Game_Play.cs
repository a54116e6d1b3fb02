/*
 * Runs a 90 second round timer: it resets while the status is start, counts down during play
 * unless paused, then calls the followed hero's Timer_GameOver.
 */
using UnityEngine;
using UnityEngine.UI;

public class Game_Play : MonoBehaviour
{
    public Text PLAY_TIMER_TXT;
    public CameraController Cam_Con;
    public float Play_Timer = 5;
    public int Curr_Timer = 5;

    void Start()
    {

        Play_Timer = 5;
        Curr_Timer = 5;

    }
    void LateUpdate()
    {
        if (Modules.statusGame == StatusGame.start)
        {
            Play_Timer = 90;
            Curr_Timer = 90;
            PLAY_TIMER_TXT.gameObject.SetActive(true);
        }
        if (Modules.statusGame == StatusGame.play)
        {
            if (Time.timeScale == 0)
                return;
            if (Curr_Timer != 0)
            {
                Play_Timer -= 1 * Time.deltaTime;
                // Casting truncates, so 0.98 seconds left shows 0. From the next frame on,
                // Timer_GameOver is called every frame while the status stays play.
                Curr_Timer = (int)Play_Timer;
                PLAY_TIMER_TXT.text = Curr_Timer.ToString();
            }
            else
            {
                Cam_Con.objectFollow.GetComponent<HeroController>().Timer_GameOver();
                PLAY_TIMER_TXT.text = Curr_Timer.ToString();
            }
            
        }
    }
}
