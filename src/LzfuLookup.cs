/*
 * Holds one shared static string-to-int dictionary, which is null until some code assigns it.
 */
using System.Collections.Generic;

internal class LzfuLookup
{
    internal static Dictionary<string, int> Map;
}
