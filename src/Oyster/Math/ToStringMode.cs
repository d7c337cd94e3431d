/*
 * Public enum of ToString modes with explicit values: Fast 0, Classic 1.
 */
namespace Oyster.Math
{
	using System;

    public enum ToStringMode
    {
        Fast = 0,
        Classic = 1
    }
}
