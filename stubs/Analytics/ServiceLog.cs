// Stand-in support for the analytics, ad and billing SDKs: what they would send to their servers is
// recorded here (for tests) and printed as one log line.
using System.Collections.Generic;
using UnityEngine;

public static class ServiceLog
{
    /// <summary>Every call in order, as "Source text", e.g. "Umeng event BuyGift".</summary>
    public static readonly List<string> Recorded = new List<string>();

    public static void Record(string source, string text)
    {
        Recorded.Add(source + " " + text);
        Debug.Log("[" + source + "] " + text.Replace("\r", "").Replace('\n', ' '));
    }
}
