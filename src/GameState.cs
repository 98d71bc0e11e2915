public enum GameState
{
    /// <summary>
    /// GAME is not the zero value, so the static currentState at startup reads as no state yet and
    /// the first change to GAME sets the game screen up.
    /// </summary>
    GAME = 1,
    SPINNING,
    SPINNING_FINISHED,
    MENU_SPINNER,
    MENU_SETTINGS,
    MENU_UPGRADE
}
