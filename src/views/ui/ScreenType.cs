/*
 * Names the screens the interface can show; NONE is last, value 4.
 */
namespace views.ui
{
    public enum ScreenType{
        MAIN_MENU, GAME_HUD, END_SCREEN, EDITOR, NONE
    }
}
