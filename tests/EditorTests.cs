using Xunit;

/// <summary>The level editor, scene 1, driven through the example.</summary>
public class EditorTests
{
    // On the editor's first 8 x 8 board, cell (row r, column c) is at screen (540 + 120 (4.5 - c), 960 + 120 (4.5 - r)).

    [Fact]
    public void ToolsPlaceWhatTheyMayAndTheBoardGrowsAtItsEdge()
    {
        using var play = new Play();
        string[] screens = play.Run(1,
            "tap PlayerActorButton; click 720 1140; screen; " +
            "tap BasicBlockButton; click 720 1140; screen; " +
            "click 1080 1500; tap PlayerActorButton; click 660 1080; screen; " +
            "tap DeleteButton; click 660 1080; screen; click 660 1080; screen").Split("--- end ---");

        Assert.Contains("PlayerActorButton [button] RGBA(0.5, 0.5, 0.5, 1)", screens[0]);
        Assert.Contains("Highlighter at (720, 1140) LevelEditor/highlighter RGBA(1, 0.1, 0.1, 0.4)", screens[0]);
        Assert.DoesNotContain("LevelEditor/player", screens[0]);

        Assert.Contains("BoardCell(Clone) at (720, 1140) LevelEditor/simple", screens[1]);
        Assert.Contains("Highlighter at (720, 1140) LevelEditor/highlighter RGBA(0.1, 1, 0.1, 0.4)", screens[1]);
        Assert.DoesNotContain("PlayerActorButton [button] RGBA", screens[1]);

        // A block at the corner adds a row and a column: both blocks now stand one cell further in.
        Assert.Contains("BoardCell(Clone) at (1020, 1440) LevelEditor/simple", screens[2]);
        Assert.Contains("BoardCell(Clone) at (660, 1080) LevelEditor/simple", screens[2]);
        Assert.Contains("BoardCell(Clone)(Actor) at (660, 1080) LevelEditor/player", screens[2]);

        // Delete takes the actor first, then the block.
        Assert.Contains("BoardCell(Clone) at (660, 1080) LevelEditor/simple", screens[3]);
        Assert.DoesNotContain("LevelEditor/player", screens[3]);
        Assert.Contains("BoardCell(Clone) at (660, 1080) LevelEditor/cell", screens[4]);
    }

    [Fact]
    public void TrimCenterArrowsAndCameraKeysArrangeTheView()
    {
        using var play = new Play();
        string[] screens = play.Run(1,
            "click 720 1140; tap TrimButton; screen; key RightArrow; screen; hold RightArrow 0.5; screen; tap CenterButton; key Q; key M; key M; key N; screen").Split("--- end ---");

        // Trimmed to the one block with a free border: 3 x 3 cells, the block in the middle.
        Assert.Equal(9, screens[0].Split("BoardCell(Clone) at").Length - 1);
        Assert.Contains("BoardCell(Clone) at (660, 1080) LevelEditor/simple", screens[0]);
        Assert.Contains("BoardCell(Clone) at (668, 1080) LevelEditor/simple", screens[1]);
        // Held, the arrow goes on moving the board.
        Assert.Contains("BoardCell(Clone) at (908, 1080) LevelEditor/simple", screens[2]);

        Assert.Contains("CameraZoom \"Camera Size: 7 (Q/E)\"", screens[3]);
        Assert.Contains("HorzDisp \"Horz Disp: 0.25 (N/M)\"", screens[3]);
        Assert.Contains("size 7 ---", screens[3]);
        // Recentred: the block is back one unit right and up of the centre, 960 / 7 px a unit.
        Assert.Contains("BoardCell(Clone) at (677, 1097) LevelEditor/simple", screens[3]);
    }

    [Fact]
    public void PlayTestingABoardReturnsToTheEditorWhenWon()
    {
        using var play = new Play();
        string output = play.Run(1,
            "click 840 1140; click 720 1140; tap HoleBlockButton; click 600 1140; " +
            "tap PlayerActorButton; click 840 1140; tap BlockActorButton; click 720 1140; " +
            "key P; wait 0.1; screen; key S; wait 1; screen");
        string[] screens = output.Split("--- end ---");

        Assert.Contains("Entering debug mode...", output);
        Assert.Contains("--- screen: scene 0", screens[0]);
        Assert.Contains("Movable(Clone)", screens[0]);
        Assert.Contains("Debug mode ended.", output);
        // Back in the editor, trimmed to the row and given a border: 3 rows of 5 cells.
        Assert.Contains("--- screen: scene 1", screens[1]);
        Assert.Equal(15, screens[1].Split("BoardCell(Clone) at").Length - 1);
        Assert.Contains("BoardCell(Clone)(Actor) at (780, 1080) LevelEditor/player", screens[1]);
        Assert.Contains("BoardCell(Clone)(Actor) at (660, 1080) LevelEditor/movable", screens[1]);
        Assert.Contains("BoardCell(Clone) at (540, 1080) LevelEditor/hole", screens[1]);
    }
}
