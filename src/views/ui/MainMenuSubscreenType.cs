namespace views.ui
{
    /// <summary>
    /// The part of the main menu in front; the menu has one part so far.
    /// </summary>
    public enum MainMenuSubscreenType
    {
        NONE
    }
}
