// Stand-in for PlayerPrefsX, the helper that keeps arrays in PlayerPrefs.
using UnityEngine;

public static class PlayerPrefsX
{
    public static bool[] GetBoolArray(string key, bool defaultValue, int defaultSize)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            var filled = new bool[defaultSize];
            for (int i = 0; i < defaultSize; i++)
                filled[i] = defaultValue;
            return filled;
        }
        var s = PlayerPrefs.GetString(key);
        var result = new bool[s.Length];
        for (int i = 0; i < s.Length; i++)
            result[i] = s[i] == '1';
        return result;
    }

    public static void SetBoolArray(string key, bool[] array)
    {
        var chars = new char[array.Length];
        for (int i = 0; i < array.Length; i++)
            chars[i] = array[i] ? '1' : '0';
        PlayerPrefs.SetString(key, new string(chars));
    }
}
