/// <summary>
/// Match state shared by the scripts: the current status and the player's score.
/// </summary>
public class Modules
{
    public static StatusGame statusGame;
    public static float scorePlayer;
}

public enum StatusGame
{
    start,
    play,
    over
}
