/*
 * Lists a holder's states: holding a piece, empty, or being dragged.
 */
namespace views{
    public enum PieceHolderState
    {
        HAS_PIECE, EMPTY, ON_DRAG
    }
}
