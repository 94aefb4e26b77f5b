namespace Enum
{
    /// <summary>
    /// States of Game's state machine; Game.SetState applies each one's time scale and cursor.
    /// </summary>
    public enum GameState
    {
        Menu,
        Cutscene,
        Game,
        Paused,
        WinAnim,
        Win,
        Lose,
    }
}
