/*
 * Enumerates undo kinds numbered 0 through 18 by declaration order, so inserting or reordering
 * members shifts those numbers.
 */
namespace P2
{
    public enum UndoType
    {
        Move,
        Size,
        Font,
        Delete,
        Add,
        Text,
        Field,
        Flag,
        Align,
        Index,
        MICRAdjust,
        Date,
        LineStyle,
        PageSize,
        StubName,
        Overflow,
        Picture,
        FillChar,
        PadAlign
    }
}
