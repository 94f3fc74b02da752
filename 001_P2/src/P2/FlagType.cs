/*
 * Enumerates flag kinds; without explicit values, members number 0 through 10 in declaration
 * order.
 */
namespace P2
{
    public enum FlagType
    {
        TotalLine,
        HideWhenEmpty,
        MICRLine,
        Outline,
        SuppressCurrency,
        WhiteOnBlack,
        UpsideDown,
        Backwards,
        Vertical,
        AspectRatio,
        Lock
    }
}
