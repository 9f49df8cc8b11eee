using System.Collections.Generic;

/// <summary>
/// Named timers kept in PlayerData, so they are saved with the player's data.
/// </summary>
public static class TimerBase {
    /// <summary>
    /// A timer of that name already running is left alone and the new one dropped.
    /// </summary>
    public static void AddTimer(string name, Timer timer) {
        Dictionary<string, Timer> timers = PlayerData.GetTimersDictionary;
        if (timers.ContainsKey(name))
            return;

        timer.UpdateTime();
        timers.Add(name, timer);
    }

    public static void RemoveTimer(string name) {
        PlayerData.GetTimersDictionary.Remove(name);
    }

    /// <summary>
    /// Returns the timer brought up to date, or null when none has that name.
    /// </summary>
    public static Timer GetTimer(string name) {
        Timer timer;
        if (!PlayerData.GetTimersDictionary.TryGetValue(name, out timer))
            return null;

        timer.UpdateTime();
        return timer;
    }

    /// <summary>
    /// Counts the time spent away (game closed or unfocused) since the last save into every timer.
    /// </summary>
    public static void LoadFromPlayerSaveData() {
        foreach (Timer timer in PlayerData.GetTimersDictionary.Values)
            timer.CountAway(PlayerData.GetLastSaveTime);
    }
}
