/*
 * Four independent static string-to-int dictionaries, each staying null until some code assigns
 * it.
 */
using System.Collections.Generic;

internal class PegasusLookup
{
    internal static Dictionary<string, int> FirstMap;
    internal static Dictionary<string, int> SecondMap;
    internal static Dictionary<string, int> ThirdMap;
    internal static Dictionary<string, int> FourthMap;
}
