/*
 * Public enum of multiply modes with explicit values: AutoFht 0, Classic 1.
 */
namespace Oyster.Math
{
    public enum MultiplyMode
    {
        AutoFht = 0,
        Classic = 1
    }
}
