/*
 * Checks the player camera in a practice race: each track's intro animation hands over to the
 * driver view at about eight seconds, key c steps through four views and back to the first, and
 * key p freezes time and audio until it is pressed again. Positions are compared through their
 * ToString form, so two positions count as equal at the precision that format prints.
 */
using UnityEngine;
using Xunit;

public class CameraTests : Game
{
    static Vector3 Position(string name) { return GameObject.Find(name).transform.position; }

    [Theory]
    [InlineData(2, "sic_intro")]
    [InlineData(3, "sas_intro")]
    [InlineData(4, "fdl_intro")]
    public void J22_IntroThenTheDriverView(int level, string intro)
    {
        Assert.Contains("[animation] Player_Camera plays " + intro, Race(level));
        // Race already waited 0.06 s after the start click, so the handover falls between 7.86 and
        // 8.06 s after it.
        Run("wait 7.8");
        Assert.NotEqual(Position("Camera-DriverView").ToString(), Position("Player_Camera").ToString());
        Run("wait 0.2");
        Assert.Equal(Position("Camera-DriverView").ToString(), Position("Player_Camera").ToString());
        Assert.Equal(0.01f, Camera.main.near);
    }

    [Fact]
    public void CWrapsAroundTheFourViews()
    {
        Race(3);
        Run("wait 8.1", "key c");
        Assert.Equal(Position("Camera-FixedView").ToString(), Position("Player_Camera").ToString());
        Run("key c");
        Assert.InRange(Vector3.Distance(Position("Player_Camera"), Position("Kart(Clone)")), 4.9f, 10.1f);
        Run("key c", "wait 0.1");
        Assert.InRange(Vector3.Distance(Position("Player_Camera"), Position("Kart(Clone)")), 29.9f, 60.1f);
        Run("key c");
        Assert.Equal(Position("Camera-DriverView").ToString(), Position("Player_Camera").ToString());
    }

    [Fact]
    public void PPausesAndResumes()
    {
        Race(4);
        Run("wait 8.1", "key p");
        // Time.time must still hold this value after three seconds of pausing.
        float paused = Time.time;
        Run("wait 3");
        Assert.Equal((0f, true, paused), (Time.timeScale, AudioListener.pause, Time.time));
        Assert.Contains("\"Get set\"", Run("show"));
        Run("key p", "wait 2");
        Assert.Equal((1f, false), (Time.timeScale, AudioListener.pause));
        // After resuming, two seconds of waiting move the clock on by two, to two decimal places,
        // so the paused stretch added nothing.
        Assert.Equal(paused + 2, Time.time, 2);
        Assert.Contains("\"Go !!\"", Run("show"));
    }
}
