/*
 * Nine image placements numbered 0 to 8, where AbsoluteMiddle (5) follows CenterRight (4) instead
 * of sitting between CenterLeft and CenterRight.
 */
using PrinoVex.UIFramework;

namespace PrinoVex.UIFramework
{
    public enum ImagePosition
    {
        TopLeft = 0,
        TopCenter = 1,
        TopRight = 2,
        CenterLeft = 3,
        CenterRight = 4,
        AbsoluteMiddle = 5,
        BottomLeft = 6,
        BottomCenter = 7,
        BottomRight = 8
    }
}
