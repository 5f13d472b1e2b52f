/// <summary>
/// Sizes are in world units of the 1080 x 1920 reference screen, where the camera shows one unit a
/// reference pixel; times are in seconds.
/// </summary>
public static class Constants
{
    public static string version = "1.0.0";

    /// <summary>
    /// Nine columns of 100 with 8 between are 964 wide, inside the 1080 reference width.
    /// </summary>
    public static float GRID_SIZE = 100f;
    public static float CELL_SPACE_BETWEEN = 8f;
    public static float GAME_BOARD_OFFSET_Y = 150f;
    public static float PIECE_START_POSITION_OFFSET_Y = 300f;
    public static float REFERENCE_HEIGHT = 1920f;
    public static float REFERENCE_PLAYABLE_WIDTH = 1080f;

    public static float BLOCK_MOVE_SPEED = 1500f;
    public static float BLOCK_ACCELERATION = 6000f;
    public static float BLOCK_APPEAR_TIME = 0.25f;
    public static float BLOCK_MATCH_TIME = 0.3f;
    public static float BLOCK_REMOVE_TIME = 0.3f;
    public static float BLOCK_REMOVE_BIG_SCALE = 1.2f;

    /// <summary>
    /// One tutorial a hint of TutorialData.TEXTS.
    /// </summary>
    public static int NUM_TUTORIALS = 3;

    public static string CONTACT_MAIL = "support@example.com";
    public static string CONTACT_SUBJECT = "Puzzle game feedback";

    /// <summary>
    /// Off unless the code that plays or records by itself turns them on.
    /// </summary>
    public static bool autoPlayIsOn = false;
    public static bool isRecording = false;
}
