public enum GameState
{
    /// <summary>
    /// GAME is the zero value, so an unset GameState, including the static currentState at startup,
    /// already reads as GAME.
    /// </summary>
    GAME,
    SPINNING,
    SPINNING_FINISHED,
    MENU_SPINNER,
    MENU_SETTINGS,
    MENU_UPGRADE
}
