namespace views.ui
{
    /// <summary>
    /// The states a screen passes as it opens and closes.
    /// </summary>
    public enum MainMenuState
    {
        IS_OPENING, IS_OPEN, IS_CLOSING, IS_CLOSED
    }
}
