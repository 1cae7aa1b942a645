/*
 * Wraps a translation key. value looks it up through Localisation on every read, so it follows the
 * current language, and a plain string converts to it implicitly.
 */
using UnityEngine;

[System.Serializable]
public struct LocalisedString
{
    public string key;

    public LocalisedString(string key)
    {
        this.key = key;
    }

    public string value
    {
        get { return Localisation.GetLocalisedValue(key); }
    }

    public static implicit operator LocalisedString(string key)
    {
        return new LocalisedString(key);
    }
}
