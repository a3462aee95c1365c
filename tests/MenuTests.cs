/*
 * Drives scene 0 of the example through Play, which runs it as a child process with a fresh data
 * folder, then checks the screen dumps, log lines and saved PlayerPrefs.json that come back. Most
 * tests first call Unlocked so the game opens on the map, then chain the Level1, WinLevel1 and
 * OpenSettings command strings. Splitting the output on the screen end marker gives one piece per
 * screen, and each piece also holds the log lines printed since the previous screen; that is why
 * sound lines can be asserted per screen. Two tests read analytics events through Served, and one
 * keeps the process open with Start to inspect the prefs between steps.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

/// <summary>The menus, map, settings, sound, saving and reminders of scene 0, driven through the example.</summary>
public class MenuTests
{
    // With level 3 unlocked the map shows level 1 (done) at (972, 850), level 3 (unlocked, with the
    // player) at (478, 1199), level 4 (locked, a collectible) at (725, 1452).
    const string Level1 = "click 972 850; ";
    /// <summary>
    /// The waits let each move's animation finish, since keys pressed during a move are ignored.
    /// The last wait gives the win time to show.
    /// </summary>
    const string WinLevel1 = "key A; wait 0.4; key S; wait 0.6; key S; wait 0.6; key D; wait 1; ";
    /// <summary>
    /// The wait lets the dots' slide end; taps made while it runs are ignored.
    /// </summary>
    const string OpenSettings = "tap ExpandButton; wait 0.3; ";
    /// <summary>
    /// The exact log line of a button click. Counting it shows whether a tap was taken.
    /// </summary>
    const string Click = "[Audio] AudioPlayer plays once Audio/button_click volume 1";

    /// <summary>
    /// Replaces the whole prefs file. REWIND_TUTORIAL is set so the rewind hint does not show on
    /// level 1.
    /// </summary>
    static void Unlocked(Play play, int level)
    {
        File.WriteAllText(Path.Combine(play.Data, "PlayerPrefs.json"),
            "{\"Ints\":{\"UNLOCKED_LEVEL\":" + level + ",\"REWIND_TUTORIAL\":1}}");
    }

    /// <summary>
    /// Split on a substring gives one more piece than there are matches. For example, "a,b,a" split
    /// on "a" gives three pieces, so 2.
    /// </summary>
    static int Count(string text, string part) => text.Split(part).Length - 1;

    [Fact]
    public void NextLevelLoadsTheHighestUnlockedLevelAndBothMenuButtonsReturnToTheMap()
    {
        using var play = new Play();
        Unlocked(play, 3);
        // Level 3 is already unlocked, so after winning level 1 NextLevel opens level 3. The six
        // keys that follow win it, and each win is followed by a different menu button.
        string[] screens = play.Run(0, Level1 + WinLevel1 + "tap NextLevelButton; screen; " +
            "key S; wait 0.6; key S; wait 0.6; key W; wait 0.6; key W; wait 0.6; key D; wait 0.6; key D; wait 1; " +
            "tap MenuButton; wait 0.1; screen; " + Level1 + WinLevel1 + "tap MenuButton2; wait 0.1; screen").Split("--- end ---");

        // Level 3, not level 2: its target and the player on its corner.
        Assert.Contains("Target(Clone) at (498, 1263)", screens[0]);
        Assert.Contains("Player(Clone) at (328, 1129)", screens[0]);
        // The range 1..3 excludes its end, so this checks the two map screens, 1 and 2.
        foreach (string map in screens[1..3])
        {
            Assert.Contains("SoundButton [button] UI/SoundOnSprite", map);
            Assert.Contains("MapBlock(Clone) at (478, 1199) Textures/Map/unlocked_level", map);
            Assert.Contains("MusicPlayer plays Audio/MapMusic", map);
        }
    }

    [Fact]
    public void RestartReloadsTheLevelTracksItAndKeepsTheMusicRunning()
    {
        using var play = new Play();
        Unlocked(play, 3);
        // The events are joined into one string so that Contains can search them all.
        string events = string.Join("\n", play.Served(Level1 + "key A; wait 0.4; " + OpenSettings + "tap RestartButton; screen", out string output));

        // Index 1 is the text after the only screen header, that is the screen after the restart.
        // The counter is back to 0 and the player is at level 1's start.
        Assert.Contains("UndoCounterText \"0\"", output.Split("--- screen")[1]);
        Assert.Contains("Player(Clone) at (413, 1189)", output.Split("--- screen")[1]);
        // One play of the level music over the whole run: the restart reloads the level without
        // starting the music again.
        Assert.Equal(1, Count(output, "[Audio] MusicPlayer plays Audio/LevelMusic"));
        Assert.Contains("\"Name\":\"restart\",\"Parameters\":{\"level\":\"1\"", events);
        Assert.Contains("\"stepcount\":\"1\"", events);
    }

    [Fact]
    public void ExitTracksTheExitAndReturnsToTheMapWhereBackSendsTheAppAway()
    {
        using var play = new Play();
        Unlocked(play, 3);
        string events = string.Join("\n", play.Served(Level1 + OpenSettings + "tap ExitButton; wait 0.1; screen; key Escape", out string output));

        Assert.Contains("\"Name\":\"exitgame\",\"Parameters\":{\"level\":\"1\"", events);
        Assert.Contains("MapPanel", output.Split("--- screen")[1]);
        // The line order shows that the Escape pressed on the map, right after the screen, sends
        // the app to the background and pauses it.
        Assert.Contains("--- end ---\n[Android] moveTaskToBack: the app goes to the background\n[Host] paused\n", output);
    }

    [Fact]
    public void BackOpensAndClosesTheSettingsInALevelExitsTheSuccessPanelAndLeavesTheTutorial()
    {
        using var play = new Play();
        Unlocked(play, 3);
        // The first Escape opens the settings, the second closes them, and the Escape on the
        // success panel leads to the map.
        string[] screens = play.Run(0, Level1 + "key Escape; wait 0.3; screen; key Escape; wait 0.3; screen; " +
            WinLevel1 + "key Escape; wait 0.1; screen").Split("--- end ---");

        Assert.Contains("RestartButton [button]", screens[0]);
        Assert.Contains("ExitButton [button]", screens[0]);
        Assert.DoesNotContain("ExitButton", screens[1]);
        Assert.Contains("MapPanel", screens[2]);
        // None of the three Escapes sent the app away, because each one had a panel to handle.
        Assert.DoesNotContain("moveTaskToBack", string.Join("", screens));

        // Level 0 (the tutorial) has no settings: Back sends the app away there.
        using var first = new Play();
        // A fresh data folder has no prefs, so the game starts in the tutorial level.
        Assert.Contains("[Android] moveTaskToBack: the app goes to the background\n[Host] paused", first.Run(0, "key Escape"));
    }

    [Fact]
    public void ExpandSlidesTheDotsAndIgnoresTapsWhileAnimatingAndHintShowsComingSoonForTwoSeconds()
    {
        using var play = new Play();
        Unlocked(play, 3);
        // The two ExpandButton taps come with no wait between them, so the second one lands during
        // the slide. The hint screens come at 1.9 s and 2.1 s after its tap.
        string output = play.Run(0, Level1 + "screen; tap ExpandButton; tap ExpandButton; wait 0.3; screen; " +
            "tap ExpandButton; wait 0.3; screen; tap HintButton; wait 1.9; screen; wait 0.2; screen");
        string[] screens = output.Split("--- end ---");

        // Collapsed, Dot1 sits 150 to the right; expanded, it sits at 220. Dot3 moves the same way
        // upward.
        Assert.Contains("Dot1 at (150, 0)", screens[0]);
        Assert.Contains("Dot1 at (220, 0)", screens[1]);
        Assert.Contains("Dot3 at (0, 220)", screens[1]);
        Assert.Contains("RestartButton [button]", screens[1]);
        Assert.Contains("ExitButton [button]", screens[1]);
        // The second tap came during the animation: one click, and the settings stayed open.
        Assert.Equal(1, Count(screens[1], Click));

        Assert.Contains("Dot1 at (150, 0)", screens[2]);
        Assert.Contains("Dot3 at (0, 150)", screens[2]);
        Assert.DoesNotContain("RestartButton", screens[2]);
        // Still shown at 1.9 s, gone at 2.1 s.
        Assert.Contains("HintComingSoon \"coming soon\"", screens[3]);
        Assert.DoesNotContain("HintComingSoon", screens[4]);
    }

    [Fact]
    public void TheSoundButtonStopsAndRestartsTheMusicAndSilencesEffectsWhileOff()
    {
        using var play = new Play();
        Unlocked(play, 3);
        // Sound is turned off on the map, then level 1 is entered and pushed twice, then the
        // settings Exit returns to the map, where sound is turned back on.
        string[] screens = play.Run(0, "tap SoundButton; screen; " + Level1 + "key S; wait 0.4; key S; wait 0.5; screen; " +
            OpenSettings + "tap ExitButton; wait 0.1; tap SoundButton; screen").Split("--- end ---");

        // The tap that turns sound off plays no click of its own.
        Assert.Contains("[Audio] MusicPlayer stops Audio/MapMusic", screens[0]);
        Assert.Contains("SoundButton [button] UI/SoundOffSprite", screens[0]);
        Assert.DoesNotContain("[Audio] AudioPlayer", screens[0]);
        // In the level: no music, no click, no push.
        Assert.Contains("UndoCounterText \"2\"", screens[1]);
        // This piece holds every log line from loading the level and both pushes, yet not one
        // audio line.
        Assert.DoesNotContain("[Audio]", screens[1]);
        Assert.DoesNotContain("MusicPlayer plays", screens[1]);

        Assert.Contains("SoundButton [button] UI/SoundOnSprite", screens[2]);
        // Turning sound on restarts the map music before that tap's click plays.
        Assert.Contains("[Audio] MusicPlayer plays Audio/MapMusic pitch 1\n" + Click, screens[2]);
    }

    [Fact]
    public void TheMapShowsDoneUnlockedAndLockedLevelsAndLoadsDoneOnesAndThePlayersLevel()
    {
        using var play = new Play();
        Unlocked(play, 3);
        // The last click, at 478 1260, hits the player standing over level 3, which loads level 3.
        string[] screens = play.Run(0, "screen; " + Level1 + "screen; " + OpenSettings + "tap ExitButton; wait 0.1; " +
            "click 478 1260; screen").Split("--- end ---");

        // With level 3 unlocked, the map camera starts at x 23.5.
        Assert.Contains("camera at (23.5, 9.7, 10) size 5.5", screens[0]);
        Assert.Contains("MapBlock(Clone) at (972, 850) Textures/Map/complete_level", screens[0]);
        Assert.Contains("LevelText(Clone) at (972, 918) text \"1\"", screens[0]);
        Assert.Contains("MapBlock(Clone) at (478, 1199) Textures/Map/unlocked_level", screens[0]);
        Assert.Contains("LevelText(Clone) at (478, 1255) text \"3\"", screens[0]);
        Assert.Contains("Player(Clone) at (478, 1260)", screens[0]);
        Assert.Contains("Collectible(Clone) at (725, 1452)", screens[0]);
        Assert.Contains("LevelText(Clone) at (725, 1467) text \"4\"", screens[0]);
        Assert.Contains("Movable(Clone) at (972, 1626)", screens[0]);
        Assert.Contains("LevelText(Clone) at (972, 1666) text \"9\"", screens[0]);

        // Level 1 (its box beside the hole), then level 3 through the player.
        Assert.Contains(Click, screens[1]);
        Assert.Contains("Movable(Clone) at (582, 1091)", screens[1]);
        Assert.Contains("Target(Clone) at (498, 1263)", screens[2]);
    }

    [Fact]
    public void DraggingPansTheMapWithinItsBoundsKeepsGlidingAndIsNotATap()
    {
        using var play = new Play();
        Unlocked(play, 3);
        // A 500 px drag, a wait for the glide, a drag far past the map's edge, and last a 3 px
        // drag that should still count as a tap.
        string[] screens = play.Run(0, "drag 972 850 472 850; screen; wait 1; screen; drag 1080 1920 0 0; wait 2; screen; " +
            "drag 108 245 111 245; wait 0.1; screen").Split("--- end ---");

        // Released over level 1's block, which it started on: no click, no level.
        Assert.Contains("camera at (21.83, 9.7, 10) size 5.5", screens[0]);
        Assert.DoesNotContain("button_click", screens[0]);
        // The camera kept moving during the second after release.
        Assert.Contains("camera at (20.17, 9.7, 10)", screens[1]);
        // The huge drag and glide end at x 16.5, the bound the camera is held within.
        Assert.Contains("camera at (16.5, 9.7, 10)", screens[2]);
        // A wobble of 3 px is still a tap: on level 1's block, now at the left edge.
        Assert.Contains(Click, screens[3]);
        Assert.Contains("InGamePanel", screens[3]);
    }

    [Fact]
    public void ProgressIsSavedOnUndoUnlockAndPauseAndReadBackAtTheNextStart()
    {
        using var play = new Play();
        string prefs = Path.Combine(play.Data, "PlayerPrefs.json");
        File.WriteAllText(prefs, "{\"Ints\":{\"UNLOCKED_LEVEL\":1}}");
        // No input is given, so standard input stays open and Saved can send batches one at a
        // time.
        Process game = play.Start("Example.dll", "0");
        string Saved(string commands, string key)
        {
            // Each batch ends with a screen command; reading up to its end marker waits until the
            // batch is done before the prefs file is read.
            game.StandardInput.Write(commands.Replace("; ", "\n") + "\nscreen\n");
            game.StandardInput.Flush();
            string line;
            while ((line = game.StandardOutput.ReadLine()) != null && line != "--- end ---")
            {
            }
            return JsonDocument.Parse(File.ReadAllText(prefs)).RootElement.GetProperty("Ints").GetProperty(key).ToString();
        }

        // Two moves on level 1 finish the rewind tutorial; the undo is counted.
        Assert.Equal("1", Saved("click 540 605; key A; wait 0.4; key S; wait 0.6; tap UndoButton; wait 0.6", "UNDOES_USED"));
        // An empty batch sends only a blank line and the screen. It reads the flag the two moves
        // already saved.
        Assert.Equal("1", Saved("", "REWIND_TUTORIAL"));
        // The win saves UNLOCKED_LEVEL as 2.
        Assert.Equal("2", Saved("key S; wait 0.6; key S; wait 0.6; key D; wait 1", "UNLOCKED_LEVEL"));
        // With the file deleted, the pause writes all the progress again from the game's memory,
        // not from the old file.
        File.Delete(prefs);
        Assert.Equal("2", Saved("pause", "UNLOCKED_LEVEL"));
        // Closing input quits the game. Waiting for the exit keeps the next run from overlapping
        // its save.
        game.StandardInput.Close();
        game.WaitForExit();

        // A new start reads the saved progress: level 1 is shown complete and level 2 unlocked.
        string map = play.Run(0, "screen");
        Assert.Contains("MapBlock(Clone) at (756, 697) Textures/Map/complete_level", map);
        Assert.Contains("MapBlock(Clone) at (509, 871) Textures/Map/unlocked_level", map);
    }

    [Fact]
    public void PausingSchedulesTheReminderResumingCancelsItWhilePendingAndQuittingSavesItsTime()
    {
        using var play = new Play();
        // The second resume has no reminder pending, so it cancels nothing. Closing input then
        // quits the game, which schedules again.
        string output = play.Run(0, "pause; resume; resume");
        // The day-1 reminder: its title and body, but for the words that name the game.
        string reminder = "[Notifications] scheduled 1 '";

        // Reminder lines are reduced to their common start, provided they end with the 26-hour
        // delay, so the game's name in the text does not matter.
        Assert.Equal(new[] { "[Host] paused", reminder, "[Host] resumed", "[Notifications] cancelled 1", "[Host] resumed", "[Host] quit", reminder },
            output.Split('\n').Where(l => l.StartsWith("[Host]") || l.StartsWith("[Notifications]"))
                .Select(l => l.StartsWith(reminder) && l.EndsWith(" is waiting!' in 26:00:00") ? reminder : l));
        string saved = JsonDocument.Parse(File.ReadAllText(Path.Combine(play.Data, "PlayerPrefs.json")))
            .RootElement.GetProperty("Strings").GetProperty("n_day1timestamp").GetString();
        // The timestamp is in Unix seconds, set at quit to 26 hours ahead. If it is read back 5 s
        // later, the difference is 93595, inside 93480 to 93600.
        Assert.InRange(long.Parse(saved) - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 26 * 3600 - 120, 26 * 3600);
    }

    [Fact]
    public void PausingOrQuittingSchedulesNoReminderWhenNotificationsAreOff()
    {
        using var play = new Play();
        // The Strings value is JSON inside a JSON string, so its quotes are escaped twice: \\\" in
        // the source becomes \" in the file. It lists notifications_enabled with a type pair, next
        // to the Int value 0.
        File.WriteAllText(Path.Combine(play.Data, "PlayerPrefs.json"),
            "{\"Ints\":{\"notifications_enabled\":0},\"Strings\":{\"PlayerPrefsDB.keys\":\"{\\\"notifications_enabled\\\":[\\\"System.String, System.Private.CoreLib\\\",\\\"bool\\\"]}\"}}");
        string output = play.Run(0, "pause");

        Assert.DoesNotContain("[Notifications]", output);
    }

    [Fact]
    public void EffectsPlayThroughTheAudioPlayerAtTheirVolumes()
    {
        using var play = new Play();
        Unlocked(play, 3);
        // Level 1: the second S pushes the box to the edge, the third pushes against the edge.
        string output = play.Run(0, Level1 + "key S; wait 0.4; key S; wait 0.6; key S; wait 0.6");

        Assert.Contains(Click, output);
        // The two lines are adjacent: the push plays at volume 3, and the refused push right after
        // it plays at volume 12.
        Assert.Contains("[Audio] AudioPlayer plays once Audio/push volume 3\n[Audio] AudioPlayer plays once Audio/push_fail volume 12", output);
    }
}
