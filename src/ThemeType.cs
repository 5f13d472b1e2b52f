/// <summary>
/// The themes of AppData.allThemes; saved by number, so new ones go at the end.
/// </summary>
public enum ThemeType
{
    DARK, LIGHT, XMAS
}
