using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The game's events reach the analytics server through the proxy setting, in order, across runs.</summary>
public class AnalyticsTests
{
    [Fact]
    public void TheGamesEventsArriveInOrderAndTheBufferEmpties()
    {
        using var play = new Play();
        // With UNLOCKED_LEVEL set the game opens on the map, and 540 605 is where the player
        // stands there over level 1; clicking the player loads that level.
        File.WriteAllText(Path.Combine(play.Data, "PlayerPrefs.json"), "{\"Ints\":{\"UNLOCKED_LEVEL\":1}}");
        string[] events = play.Served(
            "click 540 605; wait 0.1; key A; wait 0.3; key E; wait 0.3; key Escape; wait 0.3; tap RestartButton; " +
            "key A; wait 0.3; key S; wait 0.3; key S; wait 0.3; key D; wait 1; tap NextLevelButton; tap ExitButton", out _);

        // The first two events come before any level starts and differ here only in their Type
        // number.
        Assert.Contains("\"Type\":0", events[0]);
        Assert.Contains("\"Type\":1", events[1]);
        Assert.All(events, e => Assert.Contains("\"ApplicationId\":\"YOUR_APP_ID\"", e));
        Assert.Contains("\"Name\":\"start\",\"Parameters\":{\"level\":\"1\"}", events[2]);
        // Assert.Matches takes a regular expression; [0-9.]+ lets the duration be any measured
        // time. After the move and its undo, the restart reports stepcount 0 and undo 1.
        Assert.Matches("\"Name\":\"restart\",\"Parameters\":{\"level\":\"1\",\"duration\":\"[0-9.]+\",\"stepcount\":\"0\",\"undo\":\"1\"}", events[3]);
        Assert.Contains("\"Name\":\"start\",\"Parameters\":{\"level\":\"1\"}", events[4]);
        Assert.Matches("\"Name\":\"endgame\",\"Parameters\":{\"level\":\"1\",\"duration\":\"[0-9.]+\",\"stepcount\":\"3\",\"undo\":\"0\"}", events[5]);
        Assert.Contains("\"Name\":\"start\",\"Parameters\":{\"level\":\"2\"}", events[6]);
        // The pattern has no closing brace, so further parameters after the level may follow.
        Assert.Contains("\"Name\":\"exitgame\",\"Parameters\":{\"level\":\"2\"", events[7]);
        // Exactly eight, so no event is sent twice and none is added.
        Assert.Equal(8, events.Length);
        // The buffer is empty once every event has reached the server.
        Assert.Empty(Play.Buffered(play.Data));
    }

    [Fact]
    public void UnsentEventsAreKeptOnPauseAndQuitAndGoOutAtTheNextStart()
    {
        using var play = new Play();
        // No input is given, so standard input stays open for live commands. The proxy points at a
        // port just found free, on which no server is started, so nothing can be delivered.
        Process game = play.Start("Example.dll", "0", null, "http://127.0.0.1:" + Play.FreePort());
        game.StandardInput.WriteLine("pause");
        game.StandardInput.WriteLine("screen");
        // Reading up to the screen's end marker waits until the pause written before the screen
        // command has been handled.
        while (game.StandardOutput.ReadLine() != "--- end ---")
        {
        }
        string[] paused = Play.Buffered(play.Data);
        Assert.Equal(3, paused.Length);
        // Latin1 maps every byte to one character, so reading the raw file cannot fail. The app id
        // and event names must not show up as plain text in it.
        string file = File.ReadAllText(Path.Combine(play.Data, "ga_buffer.dat"), System.Text.Encoding.Latin1);
        Assert.DoesNotContain("YOUR_APP_ID", file);
        Assert.DoesNotContain("start", file);
        // Closing input makes the game quit. Reading its output to the end waits for that, and
        // quitting leaves the buffer exactly as the pause wrote it.
        game.StandardInput.Close();
        game.StandardOutput.ReadToEnd();
        Assert.Equal(paused, Play.Buffered(play.Data));

        // The second run sends the buffered events first, in their old order, then a new Type 1
        // event of its own.
        string[] events = play.Served("wait 0.1", out _);
        Assert.Equal(paused, events.Take(3));
        Assert.Contains("\"Type\":0", events[0]);
        Assert.Contains("\"Type\":1", events[1]);
        Assert.Contains("\"Name\":\"start\"", events[2]);
        Assert.Contains("\"Type\":1", events[3]);
        Assert.Empty(Play.Buffered(play.Data));
    }
}
