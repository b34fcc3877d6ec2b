/// <summary>
/// The mode chosen in the main menu; scripts read it at start.
/// </summary>
public static class GameModes
{
    public static Mode mode = Mode.SinglePlayer;

    public enum Mode
    {
        SinglePlayer,
        Score
    }
}
