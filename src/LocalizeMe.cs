/*
 * Fills the attached Text from key right away in Awake, then again each time LocalizationManager
 * publishes new strings. It unsubscribes in OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Add to text-objects that should be localized
/// </summary>
[RequireComponent(typeof(Text))]
public class LocalizeMe : MonoBehaviour
{
    public string key;
    public bool isUpperCase;

    private Text t;

    public void Awake()
    {
        t = GetComponent<Text>();
        // Loads immediately in case strings are already set. If not, "---" shows until
        // OnRdyToLocalize fires.
        LoadText();
        LocalizationManager.OnRdyToLocalize += LoadText;
    }

    public void OnDestroy()
    {
        LocalizationManager.OnRdyToLocalize -= LoadText;
    }

    private void LoadText()
    {
        string text = LocalizationManager.GetText(key);
        if (isUpperCase)
        {
            // Upper-casing happens after lookup, so the stored string itself is unchanged.
            text = text.ToUpper();
        }
        t.text = text;
    }
}
