/*
 * Keeps one static string table. SetStrings replaces the table and tells subscribers to reload.
 * GetText returns "---" when no table has been set or the key is missing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class LocalizationManager
{
    public static Dictionary<string, string> Strings { get; private set; }
    public static event Action OnRdyToLocalize;
    public static void SetStrings(Dictionary<string, string> strings)
    {
        Strings = strings;
        if (OnRdyToLocalize != null)
        {
            OnRdyToLocalize();
        }
    }

    public static string GetText(string key)
    {
        string text;
        if (Strings != null && Strings.TryGetValue(key, out text))
        {
            return text;
        }
        return "---";

    }
}
