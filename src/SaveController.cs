using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Keeps objects as JSON strings in PlayerPrefs.
/// </summary>
public static class SaveController {
    public static bool HasSaveGame(string key) {
        return PlayerPrefs.HasKey(key);
    }

    public static void SavePrefData<T>(string key, T value) {
        PlayerPrefs.SetString(key, JsonConvert.SerializeObject(value));
        PlayerPrefs.Save();
    }

    public static T LoadPrefData<T>(string key) {
        return JsonConvert.DeserializeObject<T>(PlayerPrefs.GetString(key));
    }
}
