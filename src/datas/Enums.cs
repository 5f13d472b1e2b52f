/*
 * Declares the game's enumerations for blocks, pieces, game phases, hand drag phases, gravity
 * directions and popup kinds. All values are implicit, so inserting or reordering a member shifts
 * the number of every member after it. System is imported only for the Serializable attribute on
 * PieceType.
 */
using System;

namespace datas {
    public enum ParticleType {
        ROUNDED_RECT, SQUARE
    }

    /// <summary>
    /// COUNT follows the five colours, so its value is 5, the number of real colours, and NONE is
    /// 6.
    /// </summary>
    public enum BlockColor {
        A, B, C, D, E, COUNT, NONE
    }

    public enum BlockState {
        WAITING, POSITIONING, SQUASHING, RECOVERING, MATCHING, REMOVING, APPEARING, IN_PIECE, FALLING_DOWN
    }

    public enum GameState{
        STARTING, WAITING, POSITIONING, MATCHING, AFTER_REMOVE, ENDING, FALLING, ENDED
    }

    /// <summary>
    /// Here NONE is first, so it is 0 and the default, unlike BlockColor and PieceType where NONE
    /// comes last.
    /// </summary>
    public enum PieceCategory{
        NONE, SMALL, M1, M2, M3, BIG
    }

    [Serializable]
    public enum PieceType{
        ONE_PIECE, 
        TWO_PIECE_HORIZONTAL_1, 
        TWO_PIECE_HORIZONTAL_2, 
        TWO_PIECE_VERTICAL_1, 
        TWO_PIECE_VERTICAL_2, 
        TRI_TOP_LEFT, 
        TRI_TOP_RIGHT, 
        TRI_BOT_LEFT, 
        TRI_BOT_RIGHT, 
        SQUARE_1, 
        SQUARE_2, 
        SQUARE_3, 
        Z_LEFT, 
        Z_RIGHT, 
        N_LEFT, 
        N_RIGHT, 
        LINE_HORIZONTAL,
        LINE_VERTICAL,
        TRIANGLE_DOWN,
        TRIANGLE_UP,
        TRIANGLE_LEFT,
        TRIANGLE_RIGHT,
        L_BOT_LEFT,
        L_BOT_RIGHT,
        L_TOP_LEFT,
        L_TOP_RIGHT,
        HOOK_BOT_LEFT,
        HOOK_BOT_RIGHT,
        HOOK_TOP_LEFT,
        HOOK_TOP_RIGHT,
        BIG_L_TOP_LEFT,
        BIG_L_TOP_RIGHT,
        BIG_L_BOT_LEFT,
        BIG_L_BOT_RIGHT,
        U_TOP,
        U_DOWN,
        U_LEFT,
        U_RIGHT,
        BIG_T_UP,
        BIG_T_DOWN,
        PLUS,
        BIG_SQUARE_1,
        BIG_SQUARE_2,
        BIG_SQUARE_3,
        BIG_SQUARE_EMPTY_INSIDE_1,
        BIG_SQUARE_EMPTY_INSIDE_2,
        TWO_LINES_BIG_VERTICAL,
        TWO_LINES_VERTICAL,
        TWO_LINES_SMALL_VERTICAL,
        SPACESHIP_UP,
        SPACESHIP_DOWN,
        /// <summary>
        /// COUNT is 51, the number of shapes declared before it, and NONE is 52.
        /// </summary>
        COUNT, NONE
    }

    public enum HandState{
        START, MOVING, END
    }

    public enum Gravity{
        UP, DOWN, LEFT, RIGHT,NONE
    }

    public enum PopupType{
        PAUSE, OPTIONS, CREDITS, TUTORIAL, THEME, PURCHASING, REMOVE_ADS, PEEK_THEME, NONE
    }
}
