/*
 * Holds four separate static string-to-int dictionaries, each null until some code assigns it.
 */
using System.Collections.Generic;

internal class PdfViewLookup
{
    internal static Dictionary<string, int> FirstMap;
    internal static Dictionary<string, int> SecondMap;
    internal static Dictionary<string, int> ThirdMap;
    internal static Dictionary<string, int> FourthMap;
}
