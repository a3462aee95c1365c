/*
 * Lists the two player command kinds: a move and an undo.
 */
namespace BOX
{
    public enum CommandType
    {
        MOVE,
        UNDO
    }
}
