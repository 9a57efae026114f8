using UnityEngine;

/// <summary>
/// PlayerPrefs for types Unity's PlayerPrefs lacks; a bool is stored as the int 1 or 0.
/// </summary>
public static class PlayerPrefsX
{
    public static bool GetBool(string name, bool defaultValue)
    {
        return PlayerPrefs.GetInt(name, defaultValue ? 1 : 0) == 1;
    }

    public static void SetBool(string name, bool value)
    {
        PlayerPrefs.SetInt(name, value ? 1 : 0);
    }
}
