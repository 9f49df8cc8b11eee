using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// A repeating countdown kept in the player's save. In the game it counts unscaled game time; the
/// time away is added by CountAway. Over any stretch the larger of the two clocks is counted, so
/// no period is counted twice.
/// </summary>
[Serializable]
public class Timer {
    public float period;
    public float timeLeft;
    /// <summary>
    /// The moment each period ran out, one entry per period not yet taken by the caller.
    /// </summary>
    public Queue<DateTime> QueueComplite = new Queue<DateTime>();

    [NonSerialized] bool sampled;
    [NonSerialized] float lastSample;
    // Game time counted since awayMark, the last save or away count of this timer.
    [NonSerialized] float countedSinceMark;
    [NonSerialized] DateTime awayMark = DateTime.Now;

    public Timer() {
    }

    /// <summary>
    /// Runs out first after firstPeriod seconds, then every period seconds.
    /// </summary>
    public Timer(float period, float firstPeriod) {
        this.period = period;
        timeLeft = firstPeriod;
    }

    [JsonIgnore]
    public int GetCurrentMinutes {
        get {
            return (int)Math.Ceiling(timeLeft) / 60;
        }
    }

    [JsonIgnore]
    public int GetCurrentSeconds {
        get {
            return (int)Math.Ceiling(timeLeft) % 60;
        }
    }

    /// <summary>
    /// Counts the unscaled game time since the last call; the first call only takes a sample.
    /// </summary>
    public void UpdateTime() {
        float now = Time.unscaledTime;
        if (sampled) {
            float passed = now - lastSample;
            countedSinceMark += passed;
            Advance(passed);
        }
        sampled = true;
        lastSample = now;
    }

    /// <summary>
    /// Adds the wall-clock time since lastSave or this timer's last away count, less the game time
    /// already counted in that stretch.
    /// </summary>
    public void CountAway(DateTime lastSave) {
        UpdateTime();
        DateTime now = DateTime.Now;
        DateTime from = lastSave > awayMark ? lastSave : awayMark;
        float away = (float)(now - from).TotalSeconds - countedSinceMark;
        if (away > 0)
            Advance(away);
        countedSinceMark = 0;
        awayMark = now;
    }

    void Advance(float seconds) {
        timeLeft -= seconds;
        while (timeLeft <= 0) {
            QueueComplite.Enqueue(DateTime.Now.AddSeconds(timeLeft));
            timeLeft += period;
        }
    }

    [OnSerializing]
    void OnSerializing(StreamingContext context) {
        // A save marks the start of a possible time away.
        UpdateTime();
        countedSinceMark = 0;
        awayMark = DateTime.Now;
    }

    [OnDeserialized]
    void OnDeserialized(StreamingContext context) {
        // Loaded from disk: the time away runs from the save's time.
        awayMark = DateTime.MinValue;
        countedSinceMark = 0;
    }
}
