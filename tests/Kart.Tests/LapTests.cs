/*
 * Drives the HUD's Lap_Timer by entering transponder triggers at chosen times, then checks its
 * fields and the HUD lines printed by show. Armed gets past the countdown and makes the first
 * StartFinishLine crossing, which only starts the clock. Lap then spreads a given lap time evenly
 * over whatever intermediates it is handed before crossing the line again. A lap counts only when
 * both intermediates were crossed, in either order.
 */
using UnityEngine;
using Xunit;

public class LapTests : Game
{
    Lap_Timer timer;

    static void Near(float expected, float actual) { Assert.InRange(actual, expected - 0.1f, expected + 0.1f); }

    /// <summary>A lap of the given time (the 0.04 s after each crossing included), then what the HUD shows.</summary>
    string Lap(float seconds, params string[] intermediates)
    {
        // Example: Lap(30, "Intermediate2", "Intermediate3") gives part 10, waits 9.96, 10 and 10,
        // then crosses; with the 0.04 s waited after the previous crossing that makes exactly 30 s
        // between crossings.
        float part = seconds / (intermediates.Length + 1);
        Run("wait " + (part - 0.04f));
        foreach (string point in intermediates) Run("enter " + point + " Transponder", "wait " + part);
        return Run("enter StartFinishLine Transponder", "wait 0.04", "show");
    }

    void Armed()
    {
        Race(2);
        timer = Find<Lap_Timer>("HUD");
        // Ten seconds clears the countdown, so this crossing arms the timer, and the 0.04 s lets
        // it be processed.
        Run("wait 10", "enter StartFinishLine Transponder", "wait 0.04");
    }

    [Fact]
    public void J19_ALapThroughBothIntermediates()
    {
        Armed();
        float start = timer.startTime;
        // With the 0.04 s waited after arming, this crossing comes 20 s into the lap.
        Run("wait 19.96", "enter Intermediate2 Transponder");
        Assert.Equal("_", Find<Sector2>("Sector2").displayText);
        Near(20, timer.sector1Time);
        Run("wait 20", "enter Intermediate3 Transponder");
        Assert.Equal("_", Find<Sector3>("Sector3").displayText);
        Near(20, timer.sector2Time);
        string shown = Run("wait 20", "enter StartFinishLine Transponder", "wait 0.04", "show");
        Assert.Equal(1, timer.lapCounter);
        Near(60, timer.lastLapTime);
        Near(20, timer.sector3Time);
        Assert.Equal(timer.lastLapTime, timer.bestLapTime);
        Assert.Contains("text LapCounter \"[ 1]\" black", shown);
        Assert.Contains("text LastLapTime \"" + timer.formatTime(timer.lastLapTime) + "\"", shown);
        Assert.Contains("text BestLapTime \"" + timer.formatTime(timer.lastLapTime) + "\"", shown);
        // The signed difference equals the whole lap time here, as it does when the earlier best
        // is zero.
        Assert.Contains("text TimeDiff \"+60.000\"", shown);
        Assert.Contains("text Sector1 \"_\"", shown);
        Assert.Equal(" ", Find<GUIText>("Sector2").text);
        // Five and a half seconds into the new lap, the short format drops the fraction and shows
        // 00:05.
        Assert.Contains("text ThisLapTime \"00:05\"", Run("wait 5.5", "show"));
        Assert.True(timer.startTime > start + 59);
    }

    [Fact]
    public void TheFirstCrossingOnlyArmsTheTimer()
    {
        Race(2);
        timer = Find<Lap_Timer>("HUD");
        Run("wait 3", "enter Intermediate2 Transponder");
        // An intermediate crossed before the timer is armed records no sector time.
        Assert.Equal(0, timer.sector1Time);
        Assert.Equal("_", Find<Sector2>("Sector2").displayText);
        string shown = Run("wait 3", "enter StartFinishLine Transponder", "wait 0.04", "show");
        Assert.Equal("TRACK", timer.carStatus);
        Assert.Equal(Time.time, timer.startTime, 1);
        Assert.Equal(0, timer.lapCounter);
        Assert.Contains("text LapCounter \"[ 0]\"", shown);
        Assert.DoesNotContain("text LastLapTime", shown);
    }

    [Fact]
    public void ALapMissingAnIntermediateIsInvalid()
    {
        Armed();
        Assert.Contains("text LastLapTime \"INVALID LAP\"", Lap(30, "Intermediate2"));
        Assert.Contains("text LastLapTime \"INVALID LAP\"", Lap(30, "Intermediate3"));
        // Both laps above skipped an intermediate, so neither counted nor set a best.
        Assert.Equal(0, timer.lapCounter);
        Assert.Equal(0, timer.bestLapTime);
        // The intermediates come in reverse order, and this lap is still the first one counted.
        Assert.Contains("text LapCounter \"[ 1]\"", Lap(30, "Intermediate3", "Intermediate2"));
    }

    [Fact]
    public void TheBestLapIsKeptAndStoredAndTheDifferenceSigned()
    {
        Armed();
        Lap(60, "Intermediate2", "Intermediate3");
        string shown = Lap(42, "Intermediate2", "Intermediate3");
        Near(42, timer.bestLapTime);
        // The best lap is also written to PlayerPrefs, under the key that getLapTime reads in J20.
        Assert.Equal(timer.bestLapTime, PlayerPrefs.GetFloat("7121"));
        // 42 − 60 = −18 on the faster lap; below, 51 − 42 gives +9 while the best stays at 42.
        Assert.Contains("text TimeDiff \"-18.000\"", shown);
        shown = Lap(51, "Intermediate2", "Intermediate3");
        Near(42, timer.bestLapTime);
        Near(51, timer.lastLapTime);
        Assert.Contains("text TimeDiff \"+9.000\"", shown);
        Assert.Contains("text BestLapTime \"" + timer.formatTime(timer.bestLapTime) + "\"", shown);
        Assert.Contains("text LapCounter \"[ 3]\"", shown);
    }

    [Fact]
    public void LapCounterPaddingAndTimeFormats()
    {
        Race(2);
        timer = Find<Lap_Timer>("HUD");
        Assert.Equal("01:23:456", timer.formatTime(83.456f));
        Assert.Equal("01:23", timer.formatTimeShort(83.456f));
        var counter = Find<LapCounter>("LapCounter");
        // Counts are padded to two characters: "12" fills the brackets, a single digit gets a
        // leading space as in "[ 1]", and an empty string leaves two spaces.
        counter.LapCount = "12";
        Assert.Contains("text LapCounter \"[12]\"", Run("wait 0.02", "show"));
        counter.LapCount = "";
        Run("wait 0.02");
        Assert.Equal("[  ]", Find<GUIText>("LapCounter").text);
    }

    [Fact]
    public void J20_LapTimerInitAndGetLapTime()
    {
        Armed();
        Lap(30, "Intermediate2", "Intermediate3");
        // Init puts the timer back to PIT, clears the lap count and all times, and restarts
        // startTime at the current time.
        Run("wait 1", "send HUD Init");
        Assert.Equal("PIT", timer.carStatus);
        Assert.Equal((0, 0f, 0f, 0f, 0f), (timer.lapCounter, timer.lastLapTime, timer.sector1Time, timer.sector2Time, timer.sector3Time));
        Assert.Equal(Time.time, timer.startTime, 1);
        // After Init the next crossing only arms the timer again, so the count stays at 0.
        Run("enter StartFinishLine Transponder");
        Assert.Equal(0, timer.lapCounter);
        PlayerPrefs.SetFloat("7121", 42.5f);
        Assert.Equal(42.5f, timer.getLapTime(7121));
        Assert.Equal(42.5f, timer.getLapTime("7121"));
    }
}
