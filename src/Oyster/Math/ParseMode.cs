/*
 * Public enum of parse modes with explicit values: Fast 0, Classic 1.
 */
namespace Oyster.Math
{
    public enum ParseMode
    {
        Fast = 0,
        Classic = 1
    }
}
