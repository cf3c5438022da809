using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;
using static LaserLogic.Tests.GameScript;

namespace LaserLogic.Tests
{
    public class HintTests
    {
        // A solvable 5x5 puzzle (clue and its laser lengths left, right, up, down):
        //   . . C . .    A(1,1)=5: 0 3 0 2   B(0,3)=4: 0 0 3 1   C(2,0)=3: 1 2 0 0
        //   . A . . .    D(4,3)=2: 2 0 0 0   E(2,2)=2: 0 2 0 0   F(3,4)=3: 2 1 0 0
        //   . . E . .
        //   B . . . D    Only C's right laser reaches (3,0) and (4,0): one hint, to the far one.
        //   . . . F .
        static readonly int[] ONE_SQUARE = {
            5, 5, 0, 1, 1, 5, 0, 3, 0, 2, 0, 3, 4, 0, 0, 3, 1, 3, 4, 3, 2, 1, 0, 0,
            4, 3, 2, 2, 0, 0, 0, 2, 2, 2, 0, 2, 0, 0, 2, 0, 3, 1, 2, 0, 0 };

        // A solvable 5x5 puzzle:
        //   C . . . E    A(1,3)=5: 0 3 2 0   B(0,4)=3: 0 0 3 0   C(0,0)=3: 0 3 0 0   D(4,4)=3: 3 0 0 0
        //   . . . F .    E(4,0)=2: 0 0 0 2   F(3,1)=1: 1 0 0 0   G(3,2)=1: 1 0 0 0
        //   . . . G .
        //   . A . . .    Only F's left laser reaches (2,1), only G's (2,2), only A's right one (2,3) and only
        //   B . . . D    A's up one (1,2) and (1,1): four hints, A's up one to the far square.
        static readonly int[] SEVERAL_SQUARES = {
            5, 5, 0, 1, 3, 5, 0, 3, 2, 0, 0, 4, 3, 0, 0, 3, 0, 4, 4, 3, 3, 0, 0, 0, 0, 0, 3, 0, 3, 0, 0,
            4, 0, 2, 0, 0, 0, 2, 3, 1, 1, 1, 0, 0, 0, 3, 2, 1, 1, 0, 0, 0 };

        [Fact]
        public void aSquareOnlyOneLaserCanReachGivesThatHintAndUsingItExtendsThatLaser()
        {
            // The child process runs this same test method, so trial mode is set there too before
            // the game is made.
            Guide.SimulateTrialMode = true;
            run(game => oneSquare(game));
        }

        static IEnumerable<object> oneSquare(LaserLogicGame game)
        {
            // The script runs inside Game.Run; puzzles are built from the game only after loading
            // ends.
            yield return (Func<bool>)(() => !game.IsLoadingContent);
            Puzzle puzzle = ScreenPlay.createHardCodedPuzzle(ONE_SQUARE, game);
            HintSingleSquareOnlyOneReachable hint = Assert.IsType<HintSingleSquareOnlyOneReachable>(puzzle.findHint(false));
            // describe gives "clue col,row, direction, extension length, at col,row": C's right
            // laser grows by 2 to reach (4,0).
            Assert.Equal("2,0 RightLine 2 at 4,0", describe(hint));
            Assert.Null(hint.useHint(puzzle));
            // Using the hint changes the clue itself: its right length becomes 2, and 2 squares
            // are lit in all.
            Assert.Equal(2, hint.NumberClue.RightLength);
            Assert.Equal(2, lit(puzzle));
            Assert.Contains(new ColRow(4, 0), new HashSet<ColRow> { new ColRow(4, 0) });
        }

        [Fact]
        public void severalSuchSquaresGiveTheMultipleHintWithOneHintPerLaser()
        {
            Guide.SimulateTrialMode = true;
            run(game => severalSquares(game));
        }

        static IEnumerable<object> severalSquares(LaserLogicGame game)
        {
            yield return (Func<bool>)(() => !game.IsLoadingContent);
            Puzzle puzzle = ScreenPlay.createHardCodedPuzzle(SEVERAL_SQUARES, game);
            Hint hint = Assert.IsType<HintMultipleSquaresOnlyOneReachable>(puzzle.findHint(false));
            List<Hint> hints = (List<Hint>)field(hint, "hints");
            // The descriptions are sorted, so the test does not depend on the order findHint lists
            // the hints in.
            Assert.Equal(new[] { "1,3 RightLine 1 at 2,3", "1,3 UpLine 2 at 1,1", "3,1 LeftLine 1 at 2,1", "3,2 LeftLine 1 at 2,2" },
                hints.Select(h => describe((HintSingleSquareOnlyOneReachable)h)).OrderBy(s => s));
        }

        [Fact]
        public void theGeneratorMakesACompletePuzzleTheHintsSolveAndAbortStopsIt()
        {
            Guide.SimulateTrialMode = true;
            run(game => generator(game));
        }

        static IEnumerable<object> generator(LaserLogicGame game)
        {
            yield return (Func<bool>)(() => !game.IsLoadingContent);
            for (int n = 0; n < 4; n++)  // a few: the generator's dice decide what it has to throw away
            {
                PuzzleGenerator generator = new PuzzleGenerator(Puzzle.PSI_6X6, 6, 1, game);
                // The generator works on a thread of its own; the script waits across frames until
                // it is ready.
                yield return (Func<bool>)(() => generator.PuzzleIsReady);
                Puzzle puzzle = generator.NewPuzzle;
                Assert.Equal(6, puzzle.Cols);
                Assert.Equal(6, puzzle.Rows);
                Assert.Equal(2, puzzle.NumberOfTeleportPairs);
                Assert.Equal(0, puzzle.numberOfZeroClues());
                Assert.Equal(0, lit(puzzle));
                // At most 100 hints, so a puzzle the hints cannot finish fails the assert below
                // instead of looping. Each hint must be one of the two kinds tried here; any other
                // kind fails IsType.
                for (int i = 0; i < 100 && !puzzle.isComplete(); i++)
                {
                    Hint hint = puzzle.findHint(true);
                    if (hint is HintSingleLineMustExtend) { ((HintSingleLineMustExtend)hint).useHint(puzzle); }
                    else { Assert.IsType<HintSingleSquareOnlyOneReachable>(hint).useHint(puzzle); }
                }
                Assert.True(puzzle.isComplete());
            }

            // a zero clue in a corner between a clue and the edge has no laser to move along: it stays put
            Puzzle hemmed = ScreenPlay.createHardCodedPuzzle(new[] {
                4, 4, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 3, 0, 3, 0, 0, 3, 0, 2, 2, 0, 0, 0 }, game);
            // The private method is found by name, so a rename breaks this line.
            typeof(Puzzle).GetMethod("adjustToPreventBlocking", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(hemmed, null);
            Assert.Equal(0, ((List<NumberClue>)field(hemmed, "clues")).Single(nc => nc.Col == 0 && nc.Row == 0).Number);

            // a 1x1 board only ever gets a zero clue, which the generator throws away: only abort ends it
            PuzzleGenerator endless = new PuzzleGenerator(Puzzle.PSI_6X6, 1, 0, game);
            // The thread is taken before waiting so that afterwards the test can check it has
            // ended.
            Thread thread = (Thread)field(endless, "generateThread");
            yield return 10;
            Assert.True(endless.DiscardCount > 0);
            endless.abort();
            int frames = 0;
            // The counter counts calls of the condition, one per update while waiting, so abort
            // gets about 30 updates to end the thread.
            yield return (Func<bool>)(() => !thread.IsAlive || ++frames > 30);
            Assert.False(thread.IsAlive);
            Assert.False(endless.PuzzleIsReady);
        }

        [Fact]
        public void aLaserEnteringATeleportLeavesFromItsPartner()
        {
            Guide.SimulateTrialMode = true;
            run(game => teleport(game));
        }

        // 4x4, a vertical teleport pair on the right edges of (1,0) and (1,2); A(0,0) fires 3 right,
        // B(3,0) 2 left: both into the teleport at (1,0), from either side
        static IEnumerable<object> teleport(LaserLogicGame game)
        {
            yield return (Func<bool>)(() => !game.IsLoadingContent);
            Puzzle puzzle = ScreenPlay.createHardCodedPuzzle(new[] {
                4, 4, 1, 1, 0, 1, 2, (int)TeleportOrientation.VERTICAL,
                0, 0, 3, 0, 3, 0, 0, 3, 0, 2, 2, 0, 0, 0 }, game);
            // Right from (0,0): onto (1,0), through the teleport and out of its partner (1,2) onto
            // (2,2), then (3,2).
            Assert.Equal("1,0 2,2 3,2", extend(puzzle, 0, 0, 3, puzzle.buttonMoveSelectedRight));
            Assert.Equal("2,0 1,2", extend(puzzle, 3, 0, 2, puzzle.buttonMoveSelectedLeft));
            // (2,2), reached only through the teleport, counts as taken by a clue's laser.
            Assert.True(puzzle.isSquareTakenByClue(2, 2));
        }

        // the cursor on a clue, A, then the direction n times as the player does: where the cursor went
        static string extend(Puzzle puzzle, int col, int row, int n, Action move)
        {
            puzzle.Cursor.Col = col;
            puzzle.Cursor.Row = row;
            // A has to select a clue, so (col, row) must hold one.
            Assert.True(puzzle.buttonSelectClue());
            List<string> path = new List<string>();
            for (int i = 0; i < n; i++)
            {
                move();
                path.Add(puzzle.Cursor.Col + "," + puzzle.Cursor.Row);
            }
            // The clue is unselected so the next extend starts with none selected.
            puzzle.unselectClue();
            return string.Join(" ", path);
        }

        [Fact]
        public void xAsksForAHintThatATakesStepByStepToAnExtendedLaserForEnergy()
        {
            Guide.SimulateTrialMode = true;
            run(game => hintPanel(game));
        }

        static IEnumerable<object> hintPanel(LaserLogicGame game)
        {
            foreach (object step in toMainMenu(game)) { yield return step; }
            // In trial mode A first shows the trial dialog, which A dismisses.
            yield return "a";
            yield return (Func<bool>)(() => dialog(game) != null);
            Assert.Equal("Only eight puzzles are available in trial mode", text(dialog(game)));
            yield return "a";
            yield return (Func<bool>)(() => screen(game) == "ScreenPuzzleSelection" && dialog(game) == null);
            yield return "Right";  // the second 6x6 puzzle: hints on the first cost no energy
            yield return "a";
            // The play screen opens with the two quick-help dialogs in this order, each dismissed
            // with A.
            foreach (DialogType help in new[] { DialogType.QuickHelp1, DialogType.QuickHelp2 })
            {
                yield return (Func<bool>)(() => screen(game) == "ScreenPlay" && dialog(game) != null);
                Assert.Equal(help, dialog(game).DialogType);
                yield return "a";
            }
            object play = field(game, "screenPlay");
            Puzzle puzzle = (Puzzle)field(play, "puzzle");
            EnergyGauge energy = game.Player.EnergyGauge;
            Assert.Equal(100, energy.EnergyLevel);

            yield return "x";
            Assert.IsType<HintMultipleLineMustExtend>(field(play, "hint"));
            yield return "b";
            Assert.Null(field(play, "hint"));
            yield return "x";
            yield return "x";  // show all the clues
            int steps = 0;
            // A steps through the hint until it is gone, at most 5 times.
            while (field(play, "hint") != null && steps < 5)
            {
                yield return "a";
                steps++;
            }
            Assert.Null(field(play, "hint"));
            Assert.True(lit(puzzle) > 0);
            // Three X presses: two ask for a hint (COST_ASK_HINT each) and one shows all the clues
            // (COST_SELECT_X); each A costs COST_SELECT_A and B costs nothing.
            Assert.Equal(100 - 2 * Hint.COST_ASK_HINT - Hint.COST_SELECT_X - steps * Hint.COST_SELECT_A, energy.EnergyLevel);

            // With no energy, X shows the no-energy dialog and gives no hint.
            energy.setGaugeEnergyLevel(0, true);
            yield return "x";
            Assert.NotNull(dialog(game));
            Assert.Equal("You have no energy", text(dialog(game)));
            Assert.Null(field(play, "hint"));
        }

        [Fact]
        public void theQuestionBoxGeneratesAPuzzleWithTheChosenTeleportsAndXAbortsGenerating()
        {
            Guide.SimulateTrialMode = false;
            run(game => generated(game));
        }

        static IEnumerable<object> generated(LaserLogicGame game)
        {
            foreach (object step in toMainMenu(game)) { yield return step; }
            // The unlock waits until the saved data has loaded.
            yield return (Func<bool>)(() => game.IsInitSavedDataLoadComplete);
            game.Player.unlockPuzzle(Puzzle.PSI_6X6, 4);  // as on solving the fourth 6x6 puzzle: opens its '?' box
            yield return "a";
            yield return (Func<bool>)(() => screen(game) == "ScreenPuzzleSelection");
            ScreenPuzzleSelection selection = (ScreenPuzzleSelection)field(game, "screenPuzzleSelection");
            // The loops stop after 4 and 9 presses, so a changed layout fails an assert later
            // instead of pressing on.
            for (int i = 0; i < 4 && selection.CursorJ != Puzzle.PSI_6X6; i++) { yield return "Up"; }
            for (int i = 0; i < 9 && selection.CursorI != Puzzle.PI_GENERATE_RANDOM; i++) { yield return "Right"; }
            yield return "a";
            yield return "Down";  // one teleport pair each way
            yield return "a";
            yield return "+x";    // held through the slide: X is the first thing GENERATING... sees
            yield return (Func<bool>)(() => screen(game) == "ScreenPuzzleSelection");
            // Back on the selection screen with the state still CreatingPuzzle: X stopped
            // generating before a puzzle was made.
            yield return "-x";
            object play = field(game, "screenPlay");
            Assert.Equal(StatePlay.CreatingPuzzle, field(play, "playState"));

            yield return "a";
            yield return "a";
            // The state comes back boxed as object, so it is compared with Equals; == would
            // compare references.
            yield return (Func<bool>)(() => StatePlay.PlayingPuzzle.Equals(field(play, "playState")));
            Puzzle puzzle = (Puzzle)field(play, "puzzle");
            Assert.Equal(6, puzzle.Cols);
            Assert.Equal(2, puzzle.NumberOfTeleportPairs);
            Assert.False(puzzle.isComplete());
        }

        static string describe(HintSingleSquareOnlyOneReachable hint)
        {
            return hint.NumberClue.Col + "," + hint.NumberClue.Row + " " + hint.Direction + " "
                + hint.ExtensionLength + " at " + hint.Col + "," + hint.Row;
        }

        // squares covered by lasers
        static int lit(Puzzle puzzle)
        {
            // Adds up every clue's four laser lengths, so a square is counted once for each laser
            // covering it.
            return ((List<NumberClue>)field(puzzle, "clues")).Sum(nc => nc.UpLength + nc.DownLength + nc.LeftLength + nc.RightLength);
        }
    }
}
