using System;
using UnityEngine;
using Xunit;

/// <summary>The game against the web servers' stand-in, started in-process on a free loopback port.</summary>
public class ServerTests : Game
{
    readonly WebServers servers;

    public ServerTests()
    {
        // ClosedPort stops its listener before returning, so the port is free for the servers to
        // bind.
        int port = ClosedPort();
        // The Facebook UID and name given here are the values that J4 and J5 expect back.
        servers = new WebServers(port, facebookUid: "1234", facebookName: "Fangio");
        Environment.SetEnvironmentVariable("WWW_SERVER", "http://127.0.0.1:" + port);
    }

    public override void Dispose()
    {
        servers.Dispose();
        base.Dispose();
    }

    void Register(string name, string password)
    {
        // The host x is never contacted because WWW_SERVER replaces it; only the password is
        // URL-escaped, and the hash covers name, password, email and a fixed key in that order.
        new WWW("http://x/mySQL_integration/registerPlayer.php?name=" + name + "&pwd=" + WWW.EscapeURL(password) + "&email=e&hash=" + md5functions.Md5Sum(name + password + "e" + "YOUR_SECRET_KEY"));
    }

    [Fact]
    public void J2_RegisterOnTheLoginScreen()
    {
        Load(0);
        // Login-screen fields 0 to 3 are name, password, confirmation and email. The printed
        // output must not contain the pwd= query part, and after 2.1 s the menu is loaded with the
        // password stored as well.
        Assert.DoesNotContain("pwd=", Run("type 0 Ayrton", "type 1 senna", "type 2 senna", "type 3 a@example.com", "press REGISTER", "wait 2.1"));
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal((2, "Ayrton", "senna"), (PlayerPrefs.GetInt("playerID"), PlayerPrefs.GetString("playerName"), PlayerPrefs.GetString("playerPassword")));
    }

    [Fact]
    public void LoginScreenRegistrationRules()
    {
        Load(0);
        Assert.Contains("gui label \"please complete all of the fields\"", Run("type 0 Ayrton", "type 1 senna", "type 2 senna", "press REGISTER", "wait 0.02", "show"));
        Assert.Contains("gui label \"passwords do not match\"", Run("type 3 a@example.com", "type 2 sena", "press REGISTER", "wait 0.02", "show"));
        Register("Ayrton", "other");
        Assert.Contains("gui label \"Player name already taken\"", Run("type 2 senna", "press REGISTER", "wait 0.02", "show"));
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void J3_LogInOnTheLoginScreen()
    {
        Register("Ayrton", "senna");
        Load(0);
        // Fields 4 and 5 are the login name and password; with only a name, the prompt shows
        // without any wait.
        Assert.Contains("gui label \"please enter your player name and password\"", Run("type 4 Ayrton", "press LOGIN", "show"));
        Assert.Contains("gui label \"login failed, please try again\"", Run("type 5 wrong", "press LOGIN", "wait 2.1", "show"));
        Assert.Equal(0, Application.loadedLevel);
        Run("type 5 senna", "press LOGIN", "wait 2.1");
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal((2, "Ayrton"), (PlayerPrefs.GetInt("playerID"), PlayerPrefs.GetString("playerName")));
    }

    [Fact]
    public void J4_FacebookIdAndPlayerDetails()
    {
        Load(0);
        // facebookOAUTH_ID stores the UID in PlayerPrefs, and the details call for that UID loads
        // the player; an unknown UID leaves the stored player as it was.
        Run("send LoginForm facebookOAUTH_ID", "wait 2.1");
        Assert.Equal("1234", PlayerPrefs.GetString("fb_uid"));
        Run("send LoginForm getFacebookPlayerDetails 1234", "wait 2.1");
        Assert.Equal((2, "Fangio"), (PlayerPrefs.GetInt("playerID"), PlayerPrefs.GetString("playerName")));
        Run("send LoginForm getFacebookPlayerDetails 999", "wait 2.1");
        Assert.Equal(2, PlayerPrefs.GetInt("playerID"));
    }

    [Fact]
    public void J5_FacebookUidLabel()
    {
        Load(0);
        // The UID label appears after 5.1 s.
        string shown = Run("wait 5.1", "show");
        Assert.Contains("Facebook UID:1234", shown);
        Assert.Equal("1234", Find<GUIText>("FacebookUID").text);
    }

    [Fact]
    public void J7_LogInOnTheRegistrationWindow()
    {
        Register("Ayrton", "senna");
        Load(1);
        // On the registration window, fields 0 and 1 are the name and password for logging in.
        Assert.Contains("gui label \"Enter your player name and password\"", Run("type 0 Ayrton", "press Log in", "show"));
        Assert.Contains("gui label \"Login failed. Please check credentials.\"", Run("type 1 wrong", "press Log in", "wait 0.02", "show"));
        Run("type 1 senna", "press Log in", "wait 0.02");
        Assert.Equal((2, "Ayrton"), (PlayerPrefs.GetInt("playerID"), PlayerPrefs.GetString("playerName")));
        Assert.Contains("mesh Player \"Ayrton\" yellow", Run("wait 0.02", "show"));
    }

    [Fact]
    public void J8_RegisterOnTheRegistrationWindow()
    {
        Load(1);
        // Fields 2 to 5 register the player. The password holds & and + to check its escaping, and
        // the email with + appears unchanged in the confirmation link and the welcome mail.
        string shown = Run("type 2 Ayrton", "type 3 s&nna+1", "type 4 s&nna+1", "type 5 a+b@example.com", "press Register", "wait 0.1", "show");
        Assert.Contains("SENDING CONFIRMATION EMAIL: https://www.racing-portal.example/ASPX/registrationMessage.aspx?playerName=Ayrton&playerEmail=a+b@example.com", shown);
        Assert.Contains("[mail] to a+b@example.com: welcome Ayrton, your PIN is 111", shown);
        Assert.DoesNotMatch("pwd=|Password=", shown);
        Assert.Equal(2, PlayerPrefs.GetInt("playerID"));
        Assert.Contains("mesh Player \"Ayrton\" yellow", shown);
    }

    [Fact]
    public void RegistrationWindowFormRules()
    {
        Load(1);
        Assert.Contains("gui label \"The passwords do not match\"", Run("type 2 Ayrton", "type 3 senna", "type 4 sena", "press Register", "wait 0.02", "show"));
        // "sena" has four characters, one fewer than the minimum of five.
        Assert.Contains("gui label \"Your password must be five characters or more in length\"", Run("type 3 sena", "press Register", "wait 0.02", "show"));
        Assert.Contains("gui label \"Please complete all of the fields\"", Run("type 3 senna", "type 4 senna", "press Register", "wait 0.02", "show"));
        // A 17-character password is shown as ten asterisks.
        Assert.Contains("gui field 3 \"**********\"", Run("type 3 senna-is-too-long", "wait 0.02", "show"));
        Register("Ayrton", "other");
        Assert.Contains("gui label \"Player name already taken\"", Run("type 3 senna", "type 5 a@example.com", "press Register", "wait 0.02", "show"));
        Assert.Equal(0, PlayerPrefs.GetInt("playerID"));
    }

    [Fact]
    public void J13_TwitterPost()
    {
        Load(1, 7);
        string posted = Run("press Twitter Send", "wait 0.02");
        Assert.Contains("[twitter] Testing (3) via #kartSim", posted);
        Assert.Contains("Twitter posting worked!", posted);
    }

    /// <summary>
    /// The starting best is the smaller of the server's time and the stored time, with zero meaning
    /// none: (30, 40) gives 30, (50, 0) gives 50, and (0, 0) stays 0.
    /// </summary>
    [Theory]
    [InlineData(0, 0, 0)]
    [InlineData(50, 0, 50)]
    [InlineData(0, 40, 40)]
    [InlineData(30, 40, 30)]
    [InlineData(50, 40, 40)]
    [InlineData(40, 40, 40)]
    public void J18_BestLapAtStartIsTheBetterOfServerAndStored(float server, float stored, float shown)
    {
        // The query names the player, track, direction and class of the race that Choose(2) starts
        // after Load(1, 7).
        if (server > 0) new WWW("http://x/mySQL_integration/lapPosition.php?action=gameplay&track=1&direction=2&class=1&player=7&lap=1&laptime=" + server);
        Load(1, 7);
        PlayerPrefs.SetFloat("7121", stored);
        Choose(2);
        Assert.Equal(shown, PlayerPrefs.GetFloat("7121"));
        Assert.Equal(shown, Find<Lap_Timer>("HUD").bestLapTime);
        Assert.Contains("text BestLapTime \"" + Find<Lap_Timer>("HUD").formatTime(shown) + "\"", Run("show"));
    }

    [Fact]
    public void J19_TheLapReachesTheLeaderboard()
    {
        Race(2);
        // The first crossing only arms the timer, so the lap runs 60 s between crossings.
        string logged = Run("enter StartFinishLine Transponder", "wait 30", "enter Intermediate2 Transponder", "enter Intermediate3 Transponder", "wait 30", "enter StartFinishLine Transponder", "wait 0.04");
        Assert.Contains("Leaderboard position: 1", logged);
        // The server's stored lap time is compared to one decimal place.
        Assert.Equal(60, float.Parse(new WWW("http://x/mySQL_integration/lapPosition.php?action=laptime&track=1&direction=2&class=1&player=7").text), 1);
    }

    [Fact]
    public void ServersDownShowTheErrorOnBothFormsAndTwitter()
    {
        // With the servers stopped, every request fails, and both forms print WWW's error text
        // after "Error: ".
        servers.Dispose();
        Load(0);
        Assert.Contains("gui label \"Error: Connection refused\"", Run("type 0 Ayrton", "type 1 senna", "type 2 senna", "type 3 a@example.com", "press REGISTER", "wait 0.02", "show"));
        Load(1);
        Assert.Contains("gui label \"Error: Connection refused\"", Run("type 0 Ayrton", "type 1 senna", "press Log in", "wait 0.02", "show"));
        Assert.Contains("Twitter posting error", Run("wait 0.02", "press Twitter Send", "wait 0.02"));
    }
}
