/*
 * Each test runs the built example as its own dotnet process, sends it commands on standard input
 * and checks what it printed. Play turns the ';' separators into newlines and closes the input, so
 * the example's read loop ends by itself. It then splits the output at "State: ": part i starts
 * with the i-th show's listing and holds everything printed until the next show. Each test
 * instance has its own empty temp folder, handed over as PERSISTENT_DATA_PATH, which the stub's
 * Application.persistentDataPath reads; saved PNGs therefore land only there. The optional mask
 * names an image beside the test binaries that replaces blank.png.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Each test plays the example, as a user does: its scene, its typed commands, what it prints.
public class GameTests
{
    private const string Painting = "GameManager.StartGame; wait 2.5; "; // the belt takes 2 s to carry the piece in
    /// <summary>
    /// xUnit builds a new class instance for every test, so each test gets a fresh folder.
    /// </summary>
    private readonly string _data = Directory.CreateTempSubdirectory().FullName;

    // Commands are separated by ';'. Returns what the program printed, split at each 'show': [0] comes before the first.
    private string[] Play(string commands, string mask = null)
    {
        var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
        start.ArgumentList.Add(Path.Combine(System.AppContext.BaseDirectory, "example.dll"));
        if (mask != null) start.ArgumentList.Add(Path.Combine(System.AppContext.BaseDirectory, mask));
        start.Environment["PERSISTENT_DATA_PATH"] = _data;
        using Process game = Process.Start(start);
        game.StandardInput.Write(commands.Replace(';', '\n'));
        // Closing the input makes ReadLine return null after the last command, so the example
        // exits. Without it, ReadToEnd would wait for ever.
        game.StandardInput.Close();
        // Output is read to its end before WaitForExit, so a full output pipe cannot leave both
        // processes waiting.
        string output = game.StandardOutput.ReadToEnd();
        game.WaitForExit();
        return output.Split("State: ");
    }

    /// <summary>
    /// The first line of a part is its show's state and Time.time, so equal first lines mean the
    /// state held and no game time passed.
    /// </summary>
    private static string FirstLine(string show) => show.Split('\n')[0];

    [Fact]
    public void MenuShowsWithMusicAndTimeStill_CreditsAndTutorialShowOneAtATime()
    {
        string[] shows = Play("show; wait 1; show; GameManager.ToggleCredits; show; GameManager.ToggleTutorial; show; GameManager.ToggleCredits; show");
        Assert.Contains("MusicSource plays MenuMusic", shows[0]);
        Assert.StartsWith("MainMenu", shows[1]);
        // A second of waiting in the main menu leaves both state and time unchanged.
        Assert.Equal(FirstLine(shows[1]), FirstLine(shows[2]));
        // "\nCredits (" matches only a listed line for the Credits object itself, which Show
        // prints only while it is active.
        Assert.Contains("\nCredits (", shows[3]);
        Assert.DoesNotContain("\nTutorial (", shows[3]);
        Assert.Contains("\nTutorial (", shows[4]);
        Assert.DoesNotContain("\nCredits (", shows[4]);
        Assert.DoesNotContain("\nTutorial (", shows[5]);
    }

    [Fact]
    public void StartGameCarriesAMaskPieceInWithFactoryMusic()
    {
        string[] shows = Play("GameManager.StartGame; wait 1; show; wait 1.5; show");
        Assert.Contains("MusicSource plays FactoryMusic", shows[0]);
        Assert.StartsWith("AnimateIn", shows[1]);
        // One second into AnimateIn the piece is halfway from the left dock, at x -6. By 2.5 s it
        // has reached the centre, and the state is Painting.
        Assert.Contains("blank(Clone) (-6.00, 0.00, 0.00)", shows[1]);
        Assert.Contains("ScoreText (0.00, 0.00, 0.00) \"0\"", shows[1]);
        Assert.StartsWith("Painting", shows[2]);
        Assert.Contains("blank(Clone) (0.00, 0.00, 0.00)", shows[2]);
    }

    [Fact]
    public void ClickSpraysThePieceOnlyWhilePaintingAndUntilReleased()
    {
        // The first press comes before any game, so it must neither hiss nor blit. Part [1] holds
        // that first show and then the spray's output.
        string[] shows = Play("Point 400 300; Click 1; wait 0.5; Click 0; show; " + Painting + "Click 1; wait 0.5; Click 0; wait 0.1; show; wait 0.5; show");
        Assert.DoesNotContain("SprayHiss", shows[0]);
        Assert.Contains("blits: 0 ", shows[1]);
        // The splat position is the hit point as texture UV in x and y, with 1 and 0 after them.
        Match spray = Regex.Match(shows[2], @"blits: (\d+) _SplatPos: \((\S+), (\S+), 1\.00, 0\.00\)");
        Assert.True(int.Parse(spray.Groups[1].Value) > 5, shows[2]);
        Assert.All(new[] { spray.Groups[2].Value, spray.Groups[3].Value }, uv => Assert.InRange(float.Parse(uv), 0.04f, 0.96f)); // within the brush
        // The same count and position half a second later show that spraying stopped with the
        // release.
        Assert.Contains(spray.Value, shows[3]);
        Assert.Contains("SprayLoopSource plays SprayHiss", shows[1]);
        Assert.Contains("SprayLoopSource stops SprayHiss", shows[1]);
    }

    [Fact]
    public void ColourButtonSetsThePaintColourWithoutSpraying()
    {
        // The first press lands on the red button and the second on the piece. The count of 5 is
        // what one press on the piece gives in the other tests too, so the button press added no
        // blits.
        string[] shows = Play(Painting + "Point 100 60; Click 1; Click 0; Point 400 300; Click 1; Click 0; show");
        Assert.Contains("blits: 5 ", shows[1]);
        Assert.Contains("_PaintColor: RGBA(1.000, 0.000, 0.000, 1.000)", shows[1]);
    }

    [Fact]
    public void StencilSpawnsSwapsIconsShieldsMovesAndTurns()
    {
        string[] shows = Play(Painting + "Point 400 60; Click 1; Click 0; Point 490 60; Click 1; Click 0; show; Point 400 300; Click 1; Click 0; show; "
            + "MoveStencil 1 0; wait 3; MoveStencil 0 0; RotateStencilCCW 1; wait 5.5; Click 1; Click 0; show");
        // Two stencil presses leave one StencilShape clone. It is at the ActiveStencil with the
        // Big template's scale 3, and SmallIcon has replaced BigIcon.
        Assert.Single(Regex.Matches(shows[1], "StencilShape"));
        Assert.Contains("StencilShape(Clone) (0.00, 0.00, -2.50) scale (3.00, 3.00, 3.00)", shows[1]);
        Assert.Contains("SmallIcon", shows[1]);
        Assert.DoesNotContain("BigIcon", shows[1]);
        // With the stencil over the piece, a press on it gives no blits.
        Assert.Contains("blits: 0 ", shows[2]);
        // Moving right for 3 s puts the stencil at x 6, and a counter-clockwise turn leaves it at
        // 90 degrees. Once it is off the centre, a press gives the usual 5 blits.
        Assert.Contains("ActiveStencil (6.00, 0.00, -2.50) rotation (0.00, 0.00, 90.00)", shows[3]);
        Assert.Contains("blits: 5 ", shows[3]);
    }

    [Fact]
    public void SecondTurnDuringATurnIsIgnored()
    {
        string[] shows = Play(Painting + "RotateStencilCW 1; RotateStencilCCW 1; wait 5.5; show; RotateStencilCW 1; wait 5.5; show");
        // Clockwise then counter-clockwise at once gives 270, one clockwise quarter turn, so the
        // second turn was dropped. A later clockwise turn reaches 180.
        Assert.Contains("ActiveStencil (0.00, 0.00, -2.50) rotation (0.00, 0.00, 270.00)", shows[1]);
        Assert.Contains("ActiveStencil (0.00, 0.00, -2.50) rotation (0.00, 0.00, 180.00)", shows[2]);
    }

    [Fact]
    public void NextScoresAgainstTheMaskSavesThePngAndBringsANewPiece()
    {
        // half.png replaces blank.png, so the score compares the paint with that mask. The point
        // (700, 60) lands on the Next button.
        string[] shows = Play(Painting + "Point 700 60; Click 1; Click 0; show; wait 4.5; show", "half.png");
        Assert.Contains("NextPiece", shows[0]);
        Assert.StartsWith("AnimateOut", shows[1]);
        Assert.Contains("ScoreText (0.00, 0.00, 0.00) \"1\"", shows[1]); // half black on white: (1 - 0.5)^3 * 10 rounds to 1
        byte[] png = File.ReadAllBytes(Assert.Single(Directory.GetFiles(_data, "SaveData_*.png")));
        // The first four bytes of the PNG signature.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[..4]);
        Assert.StartsWith("Painting", shows[2]);
        Assert.Contains("half(Clone) (0.00, 0.00, 0.00)", shows[2]);
    }

    [Fact]
    public void NextDoesNothingUnlessPainting()
    {
        // The press on Next during AnimateIn prints no NextPiece, keeps the state and saves no
        // file.
        string[] shows = Play("GameManager.StartGame; Point 700 60; Click 1; Click 0; show");
        Assert.DoesNotContain("NextPiece", shows[0]);
        Assert.StartsWith("AnimateIn", shows[1]);
        Assert.Empty(Directory.GetFiles(_data));
    }

    [Fact]
    public void ClockTurnsWithTimeAndTheScoreScreenShowsWhenItRunsOut()
    {
        string[] shows = Play("GameManager.StartGame; wait 15; show; wait 20; show; GameManager.StartGame; show");
        // The capture is the first number after "rotation (", taken 15 s into the 30 s game.
        float hand = float.Parse(Regex.Match(shows[1], @"ClockHand \S+ \S+ \S+ rotation \(([\d.]+),").Groups[1].Value);
        Assert.InRange(hand, 89, 91); // half the game gone: -0.5 * 360 - 90
        Assert.StartsWith("ScoreScreen", shows[2]);
        // After 35 s the 30 s game is over and the score screen shows.
        Assert.Contains("ScoreScreenText (0.00, 0.00, 0.00) \"Your score is: 10\"", shows[2]);
        Assert.Contains("ScoreText (0.00, 0.00, 0.00) \"0\"", shows[3]); // a new game starts from 0
    }

    [Fact]
    public void CancelPausesOnlyWhilePlaying_TimeStands_ResumeOnlyLeavesThePause()
    {
        // Cancel in the main menu, and ResumeGame while painting, each leave the state as it was.
        // Cancel while the button is held pauses the game, the release arrives during the pause,
        // and a second of waiting keeps time still.
        string[] shows = Play("Cancel 1; show; " + Painting + "GameManager.ResumeGame; show; Point 400 300; Click 1; Cancel 1; Click 0; show; wait 1; show; GameManager.ResumeGame; wait 0.5; show");
        Assert.StartsWith("MainMenu", shows[1]);
        Assert.StartsWith("Painting", shows[2]);
        Assert.StartsWith("GamePaused", shows[3]);
        Assert.Contains("\nPauseMenu (", shows[3]);
        Assert.Equal(FirstLine(shows[3]), FirstLine(shows[4]));
        Assert.StartsWith("Painting", shows[5]);
        Assert.Contains("blits: 5 ", shows[5]); // the release in the pause stopped the spray
    }

    [Fact]
    public void QuitGoesToTheMenu_FolderOpens_ExitEndsTheProgram()
    {
        string[] shows = Play("GameManager.StartGame; wait 1; Cancel 1; GameManager.QuitGame; show; GameManager.StartGame; wait 1.1; show; "
            + "GameManager.OpenScreenShotFolder; GameManager.ExitGame; show");
        // Three parts mean the last show never printed, because reading stopped after ExitGame.
        Assert.Equal(3, shows.Length);
        Assert.StartsWith("MainMenu", shows[1]);
        // 1.1 s into the second game the piece is still riding in.
        Assert.StartsWith("AnimateIn", shows[2]); // the quit game's belt does not end the new game's ride
        Assert.Contains("OpenURL " + _data, shows[2]);
        Assert.Contains("ExitGame", shows[2]);
    }

    [Fact]
    public void CursorFollowsPoint_HoverColoursAndScalesItsText()
    {
        string[] shows = Play("Point 123 45; wait 0.1; TextHoverEffect.OnHover; show; TextHoverEffect.OnHoverExit; show");
        // Point's pixel coordinates become the cursor's position. Hovering scales the start text
        // by 1.1 and tints it yellow, and leaving returns it to white at scale one, so no scale is
        // printed.
        Assert.Contains("Cursor (123.00, 45.00, 0.00)", shows[1]);
        Assert.Contains("StartText (0.00, 0.00, 0.00) scale (1.10, 1.10, 1.10) \"Start\" RGBA(1.000, 0.920, 0.016, 1.000)", shows[1]);
        Assert.Contains("StartText (0.00, 0.00, 0.00) \"Start\" RGBA(1.000, 1.000, 1.000, 1.000)", shows[2]);
    }

    [Fact]
    public void PlaySfxPlaysALibraryClipAndWarnsOfAnUnknownOne()
    {
        string output = Play("AudioManager.PlaySFX SprayHiss; AudioManager.PlaySFX Nope")[0];
        Assert.Contains("SfxSource plays SprayHiss once", output);
        // The "Warning: " prefix comes from the stub's Debug.LogWarning.
        Assert.Contains("Warning: Audio clip 'Nope' not found in library!", output);
    }
}
