/*
 * Plays levels of scene 0 through Play, then checks positions, animation triggers, the undo
 * counter, sounds and the saved PlayerPrefs.json. Level writes a prefs file that unlocks the given
 * level, clicks that level's block on the map and runs the commands. It returns the output split
 * at each screen's end marker, so each piece also carries the log lines since the previous screen.
 * Prefs reads the file once the game has quit. The waits after keys let each move finish, because
 * keys pressed during a move are ignored.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The game, scene 0, played through the example: start, moves, undo, winning and tutorials.</summary>
public class PlayTests
{
    // Screen points of the unlocked level's block on the map, by level.
    static string MapBlock(int level) => level == 1 ? "540 544" : level == 5 ? "509 871" : "478 1199";

    /// <summary>Starts with the given level unlocked (and any other Ints), taps it on the map, then runs the commands.</summary>
    static string[] Level(Play play, int level, string commands, string ints = "")
    {
        // The file is rewritten each time, so flags saved by an earlier run on the same Play are
        // lost. The extra Ints must begin with a comma, as in ",\"COLLECT_TUTORIAL\":1".
        File.WriteAllText(Path.Combine(play.Data, "PlayerPrefs.json"), "{\"Ints\":{\"UNLOCKED_LEVEL\":" + level + ints + "}}");
        return play.Run(0, "click " + MapBlock(level) + "; " + commands).Split("--- end ---");
    }

    /// <summary>
    /// Run reads the output to its end, so by the time it returns the game has finished and written
    /// its save on quit.
    /// </summary>
    static string Prefs(Play play) => File.ReadAllText(Path.Combine(play.Data, "PlayerPrefs.json"));

    [Fact]
    public void AFirstStartOpensTheTutorialAndALaterOneTheMapAroundTheUnlockedLevel()
    {
        using var play = new Play();
        // With no prefs the game boots into the tutorial level, creates the analytics buffer file
        // and saves a user_id.
        string first = play.Run(0, "screen");
        Assert.Contains("[MultiBackendDatabase] Databases set up and ready!", first);
        Assert.Contains("[Adjust] start appToken=YOUR_ADJUST_APP_TOKEN", first);
        Assert.Contains("TutorialStep1", first);
        Assert.Contains("Player(Clone) at (625, 1279)", first);
        Assert.Contains("MusicPlayer plays Audio/LevelMusic", first);
        Assert.True(File.Exists(Path.Combine(play.Data, "ga_buffer.dat")));
        Assert.Contains("\"user_id\"", Prefs(play));

        // The second start has level 5 unlocked and 7 undoes saved. The map centres on level 5 and
        // shows levels 1 to 4 as complete.
        File.WriteAllText(Path.Combine(play.Data, "PlayerPrefs.json"), "{\"Ints\":{\"UNLOCKED_LEVEL\":5,\"UNDOES_USED\":7}}");
        string map = play.Run(0, "screen");
        Assert.Contains("camera at (19.75, 9.7, 10) size 5.5", map);
        Assert.Contains("MapPanel", map);
        Assert.Contains("MapBlock(Clone) at (509, 871) Textures/Map/unlocked_level", map);
        Assert.Contains("Player(Clone) at (509, 933)", map);
        Assert.Equal(4, Regex.Matches(map, "Textures/Map/complete_level").Count);
        Assert.Contains("MusicPlayer plays Audio/MapMusic", map);
        Assert.DoesNotContain("TutorialStep1", map);
        // Progress was loaded, so the save on quit keeps it.
        Assert.Contains("\"UNDOES_USED\":7", Prefs(play));
    }

    [Fact]
    public void KeysWalkPushAndCollectAndTheCounterCountsSteps()
    {
        using var play = new Play();
        // Level 4: the player at (2,0), collectibles at (0,0) and (3,3), a box at (1,2).
        string[] s = Level(play, 4, "key D; wait 0.3; key D; wait 0.3; key S; wait 0.3; key S; wait 0.3; key A; wait 0.3; screen; key W; wait 0.3; screen", ",\"COLLECT_TUTORIAL\":1");

        // One of three collect sounds.
        Assert.Matches(@"Audio/collect[123] volume", s[0]);
        Assert.Contains("Audio/push volume", s[0]);
        // The collectible at (0,0) is gone, and the one at (3,3) is still there.
        Assert.DoesNotContain("Collectible(Clone) at (540, 1292)", s[0]);
        Assert.Contains("Collectible(Clone) at (540, 932)", s[0]);
        Assert.Contains("Movable(Clone) at (540, 1061)", s[0]);
        // The trigger is the last animation set; the fifth move was a push, and the counter counts
        // all five steps.
        Assert.Contains("Player(Clone) at (625, 1099) trigger PushBox", s[0]);
        Assert.Contains("UndoCounterText \"5\"", s[0]);
        Assert.Contains("Player(Clone) at (540, 1159) trigger Walk", s[1]);
        Assert.Contains("UndoCounterText \"6\"", s[1]);
    }

    [Fact]
    public void ASwipeMovesOneStepInItsDiagonalsDirectionAndAShortOrSlowOneDoesNot()
    {
        using var play = new Play();
        // Tutorial level 0, the player at (0,1): S, A, D, W, then a 42 px swipe, then the first one's points over 0.6 s.
        string[] s = play.Run(0,
            "swipe 500 900 600 800; wait 0.3; screen; swipe 500 900 400 800; wait 0.3; screen; " +
            "swipe 500 900 600 1000; wait 0.3; screen; swipe 500 900 400 1000; wait 0.3; screen; " +
            "swipe 500 900 530 870; wait 0.3; screen; swipe 500 900 600 800 0.6; wait 0.3; screen").Split("--- end ---");

        Assert.Contains("Player(Clone) at (710, 1219)", s[0]);
        Assert.Contains("Player(Clone) at (625, 1159)", s[1]);
        Assert.Contains("Player(Clone) at (710, 1219)", s[2]);
        Assert.Contains("Player(Clone) at (625, 1279) trigger Walk2", s[3]);
        // A 30 by 30 px swipe is about 42 px long, too short to move, so the player stays put with
        // the trigger of the W step.
        Assert.Contains("Player(Clone) at (625, 1279) trigger Walk2", s[4]);
        // The same points as the first swipe, spread over 0.6 s, are too slow to move the player.
        Assert.Contains("Player(Clone) at (625, 1279)", s[5]);
    }

    [Fact]
    public void TappingABlockWalksAShortestPathTappingABoxStopsBesideItAndAnUnreachableBlockFails()
    {
        using var play = new Play();
        // Level 1: the player at (1,0), a box at (1,2), the hole (0,2) behind it reachable only through the box.
        string[] s = Level(play, 1, "click 582 928; wait 1.5; screen; click 582 1048; wait 0.5; screen; click 667 1108; wait 0.3; screen");

        // The tapped block lies four steps away, so the path adds 4 to the counter. A walk on a
        // path plays no push_fail.
        Assert.Contains("ClickEffect(Clone) at (582, 950)", s[0]);
        Assert.Contains("Player(Clone) at (582, 949)", s[0]);
        Assert.Contains("UndoCounterText \"4\"", s[0]);
        Assert.DoesNotContain("push_fail", s[0] + s[1]);

        // Tapping the box makes the player walk to the cell beside it and push once, bringing the
        // counter to 5.
        Assert.Contains("Player(Clone) at (667, 1009)", s[1]);
        Assert.Contains("Movable(Clone) at (582, 1091)", s[1]);
        Assert.Contains("UndoCounterText \"5\"", s[1]);

        // The unreachable block gets its click effect and a push_fail sound, but the player and
        // the counter stay where they were.
        Assert.Contains("Audio/push_fail", s[2]);
        Assert.Contains("ClickEffect(Clone) at (667, 1130)", s[2]);
        Assert.Contains("Player(Clone) at (667, 1009)", s[2]);
        Assert.Contains("UndoCounterText \"5\"", s[2]);
    }

    [Fact]
    public void EQTapAndHoldUndoStepsRestoringTheBoxAndTheCollectibleAndCountUndoes()
    {
        using var play = new Play();
        string[] s = Level(play, 4,
            "key D; wait 0.3; key D; wait 0.3; key S; wait 0.3; key S; wait 0.3; key A; wait 0.3; " +
            "key E; wait 0.3; screen; key Q; wait 0.3; tap UndoButton; wait 0.3; screen; " +
            "press UndoButton; wait 1.5; release UndoButton; screen; hold S 1; key S; wait 0.3; screen; hold Q 1; screen",
            ",\"COLLECT_TUTORIAL\":1");

        // E undoes one step, from 5 to 4, and puts the box back.
        Assert.Contains("UndoCounterText \"4\"", s[0]);
        Assert.Contains("Movable(Clone) at (625, 1121)", s[0]);
        Assert.Contains("Player(Clone) at (710, 1159)", s[0]);
        // Q and the undo button each undo one more step, leaving 2.
        Assert.Contains("UndoCounterText \"2\"", s[1]);
        Assert.Contains("Player(Clone) at (540, 1279)", s[1]);
        Assert.DoesNotContain("Collectible(Clone) at (540, 1292)", s[1]);
        // One press undoes once, then repeats while held.
        Assert.Contains("UndoCounterText \"0\"", s[2]);
        Assert.Contains("Collectible(Clone) at (540, 1292)", s[2]);
        Assert.Contains("Player(Clone) at (370, 1159)", s[2]);
        // A held S walks one step only; holding Q repeats.
        Assert.Contains("UndoCounterText \"2\"", s[3]);
        Assert.Contains("UndoCounterText \"0\"", s[4]);
        // Undoes used: E, Q and the tap make 3, the held button 2 more, and held Q 2 more, so 1 +
        // 1 + 1 + 2 + 2 = 7.
        Assert.Contains("\"UNDOES_USED\":7", Prefs(play));
    }

    [Fact]
    public void FillingTheHoleWinsUnlocksTheNextLevelAndStopsFurtherMovesAndUndoes()
    {
        using var play = new Play();
        // W and E come after the win animation has had 1.2 s.
        string[] s = Level(play, 1, "key A; wait 0.3; key S; wait 0.3; key S; wait 0.3; key D; wait 0.3; screen; wait 1.2; key W; wait 0.3; key E; wait 0.3; screen", ",\"REWIND_TUTORIAL\":1");

        Assert.Contains("[Audio] AudioPlayer plays once Audio/win", s[0]);
        Assert.Contains("[Audio] MusicPlayer stops Audio/LevelMusic", s[0]);
        Assert.Contains("SuccessPanel", s[0]);
        Assert.Matches("FeedbackText \"(NICE|GREAT|GOOD)!\"", s[0]);
        Assert.DoesNotContain("InGamePanel", s[0]);
        // After the win, the player keeps the WinGame trigger and the win position: W and E do
        // nothing.
        Assert.Contains("Player(Clone) at (582, 1069) trigger WinGame", s[1]);
        Assert.Contains("Movable(Clone) at (667, 1151)", s[1]);
        Assert.Contains("\"UNLOCKED_LEVEL\":2", Prefs(play));
        // No undo was used before the win, and the E after it is not counted.
        Assert.Contains("\"UNDOES_USED\":0", Prefs(play));
    }

    [Fact]
    public void TheTutorialLevelLeadsStepByStepAndReturnsToTheMapOnceWithoutBootingAgain()
    {
        using var play = new Play();
        // S moves to step 2; four A and two W reach step 3; D wins. The last two screens come 2.5
        // s and 3.1 s after the win.
        string output = play.Run(0,
            "screen; key S; wait 0.3; screen; key A; wait 0.3; key A; wait 0.3; key A; wait 0.3; key A; wait 0.3; " +
            "key W; wait 0.3; key W; wait 0.3; screen; key D; wait 0.6; screen; wait 2.5; screen; wait 0.6; screen");
        string[] s = output.Split("--- end ---");

        Assert.Contains("TutorialStep1", s[0]);
        Assert.Contains("Hand(Clone)", s[0]);
        Assert.Contains("TutorialStep2", s[1]);
        Assert.DoesNotContain("TutorialStep1", s[1]);
        Assert.Contains("TutorialStep3", s[2]);
        Assert.Contains("Player(Clone) at (201, 1099)", s[2]);
        Assert.Contains("Arrow(Clone)", s[2]);
        Assert.Contains("TutorialSuccessText \"Well done!\"", s[3]);
        Assert.DoesNotContain("Arrow(Clone)", s[3]);
        Assert.DoesNotContain("SuccessPanel", s[3]);
        Assert.Contains("TutorialSuccessText", s[4]);
        // Three seconds after the win the scene reloads on the map, level 1 unlocked.
        Assert.Contains("MapPanel", s[5]);
        Assert.Contains("Player(Clone) at (540, 605)", s[5]);
        // Returning to the map reloads the scene without running the start-up again: one Adjust
        // start and one database set-up.
        Assert.Single(Regex.Matches(output, @"\[Adjust\] start"));
        Assert.Single(Regex.Matches(output, "Databases set up and ready!"));
    }

    [Fact]
    public void TheRewindCollectAndPortalHintsCloseAndAreSaved()
    {
        using var play = new Play();
        // The rewind hint stays after the first move and goes after the second, which saves its
        // flag.
        string[] rewind = Level(play, 1, "screen; key S; wait 0.3; screen; key W; wait 0.3; screen");
        Assert.Contains("RewindTutorial", rewind[0]);
        Assert.Contains("RewindTutorial", rewind[1]);
        Assert.DoesNotContain("RewindTutorial", rewind[2]);
        Assert.Contains("\"REWIND_TUTORIAL\":1", Prefs(play));

        string[] collect = Level(play, 4, "screen; key D; wait 0.3; screen; key D; wait 0.3; screen");
        Assert.Contains("CollectTutorialStep1", collect[0]);
        // The collect hint hides the in-game panel until it closes.
        Assert.DoesNotContain("InGamePanel", collect[0]);
        Assert.Contains("CollectTutorialStep1", collect[1]);
        Assert.DoesNotContain("CollectTutorialStep1", collect[2]);
        Assert.Contains("InGamePanel", collect[2]);
        Assert.Contains("\"COLLECT_TUTORIAL\":1", Prefs(play));

        // Level 10 shows the portal hint.
        string[] portal = Level(play, 10, "screen; key W; wait 0.3; screen; key W; wait 0.3; screen");
        Assert.Contains("PortalTutorial", portal[0]);
        Assert.Contains("PortalTutorial", portal[1]);
        Assert.DoesNotContain("PortalTutorial", portal[2]);
        Assert.Contains("\"PORTAL_TUTORIAL\":1", Prefs(play));
    }

    [Fact]
    public void MovesOffTheBoardOntoEmptyOrAgainstABlockedBoxAreRefused()
    {
        using var play = new Play();
        // Level 1: W leaves the board, D steps onto an empty block, the third S pushes the box off the edge.
        string[] s = Level(play, 1, "key W; wait 0.3; key D; wait 0.3; screen; key S; wait 0.3; key S; wait 0.3; key S; wait 0.3; screen");

        // Both moves are refused, so the counter stays at 0 and no push_fail plays.
        Assert.Contains("Player(Clone) at (413, 1189)", s[0]);
        Assert.Contains("UndoCounterText \"0\"", s[0]);
        Assert.DoesNotContain("push_fail", s[0]);
        Assert.Contains("Audio/push volume", s[1]);
        Assert.Contains("Audio/push_fail", s[1]);
        Assert.Contains("Player(Clone) at (582, 1069)", s[1]);
        Assert.Contains("Movable(Clone) at (667, 1031)", s[1]);
        // Two steps count; the third S is refused with push_fail, and the box stays at the edge.
        Assert.Contains("UndoCounterText \"2\"", s[1]);
    }

    [Fact]
    public void APitTakesABoxThenBearsThePlayerAndUndoLiftsTheBoxOut()
    {
        using var play = new Play();
        // Level 5: the player at (0,0), a box at (0,1), the pit at (0,2).
        string[] s = Level(play, 5, "key S; wait 0.6; screen; key S; wait 0.6; screen; key E; wait 0.6; key E; wait 0.6; screen");

        // The pushed box sits at the pit's own position.
        Assert.Contains("Movable(Clone) at (582, 1168)", s[0]);
        Assert.Contains("PitBlock(Clone) at (582, 1168)", s[0]);
        // The player then walks over the filled pit, bringing the counter to 2.
        Assert.Contains("Player(Clone) at (582, 1189) trigger Walk", s[1]);
        Assert.Contains("Movable(Clone) at (582, 1168)", s[1]);
        Assert.Contains("UndoCounterText \"2\"", s[1]);
        // Two undos lift the box out of the pit and take the player back to the start.
        Assert.Contains("Movable(Clone) at (498, 1271)", s[2]);
        Assert.Contains("Player(Clone) at (413, 1309)", s[2]);
    }

    [Fact]
    public void ALevelWithATargetIsWonOnlyWhenThePlayerStandsOnIt()
    {
        using var play = new Play();
        // Level 3: two pushes fill the hole; the target is at (0,0).
        string[] s = Level(play, 3, "key S; wait 0.3; key S; wait 0.6; screen; key W; wait 0.3; key W; wait 0.3; key D; wait 0.3; key D; wait 0.5; screen");

        // The box fills the hole, yet the level goes on: no win sound, and the in-game panel still
        // shows.
        Assert.Contains("Movable(Clone) at (582, 971)", s[0]);
        Assert.DoesNotContain("Audio/win", s[0]);
        Assert.Contains("InGamePanel", s[0]);
        // Standing on the target wins the level and saves level 4 as unlocked.
        Assert.Contains("Audio/win", s[1]);
        Assert.Contains("SuccessPanel", s[1]);
        Assert.Contains("\"UNLOCKED_LEVEL\":4", Prefs(play));
    }

    [Fact]
    public void KeysDuringAMoveAndUndoAtTheStartAreIgnored()
    {
        using var play = new Play();
        // E at the start has nothing to undo, and the second S arrives while the first move is
        // running; both are ignored.
        string[] s = Level(play, 1, "key E; key S; key S; wait 0.3; screen", ",\"REWIND_TUTORIAL\":1");

        Assert.Contains("UndoCounterText \"1\"", s[0]);
        Assert.Contains("Player(Clone) at (498, 1129)", s[0]);
        // The ignored E did not count as an undo.
        Assert.Contains("\"UNDOES_USED\":0", Prefs(play));
    }
}
