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

    /// <summary>
    /// Game rules (GameController): points for each removed block, before the combo multiplier.
    /// </summary>
    public static int POINTS_PER_BLOCK = 10;
    /// <summary>
    /// Pieces in their holders are drawn at this scale, at 1 while dragged.
    /// </summary>
    public static float PIECE_HOLDER_SCALE = 0.6f;
    /// <summary>
    /// A dragged piece is held this far above the pointer so the finger does not cover it.
    /// </summary>
    public static float PIECE_DRAG_OFFSET_Y = 150f;
    /// <summary>
    /// Share per second of the way left that a piece eases toward the pointer or its holder.
    /// </summary>
    public static float PIECE_FOLLOW_SPEED = 20f;
    /// <summary>
    /// A landing block squashes to this share of its height and back, at this rate per second.
    /// </summary>
    public static float BLOCK_SQUASH_AMOUNT = 0.2f;
    public static float BLOCK_SQUASH_SPEED = 3f;
    /// <summary>
    /// The HUD shows a move's points this long after its last scoring round.
    /// </summary>
    public static float COMBO_SHOW_TIME = 1.5f;
    /// <summary>
    /// Share per second of the gap that the shown score closes toward the score.
    /// </summary>
    public static float SCORE_COUNT_SPEED = 5f;
    /// <summary>
    /// A floating score rises this far over its life.
    /// </summary>
    public static float FLOATING_SCORE_RISE = 100f;
    /// <summary>
    /// The References curves for new pieces reach their end after this many pieces.
    /// </summary>
    public static float PIECES_FOR_FULL_DIFFICULTY = 100f;
    /// <summary>
    /// A game over pauses this long before the blocks fall, and ends at the latest this long after.
    /// </summary>
    public static float GAME_ENDING_TIME = 0.5f;
    public static float GAME_FALLING_TIME = 2f;
    public static int PARTICLES_PER_BLOCK = 4;
}
