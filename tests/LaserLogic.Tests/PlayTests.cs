/*
 * Plays puzzles through scripted key presses. The tests cover choosing a puzzle under the trial
 * limits, solving the first puzzle laser by laser, pausing, resetting and aborting it, and a
 * versus game against a computer player. The helpers build key sequences: toFirstPuzzle gets past
 * the menus and help dialogs, moveCursor walks a cursor to a clue, extend holds A while an arrow
 * draws a laser, and on waits for a screen and one more frame. The lasers are drawn from each
 * clue's solution lengths read from the loaded puzzle, so the scripts follow whatever puzzle is
 * loaded.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;
using static LaserLogic.Tests.GameScript;

namespace LaserLogic.Tests
{
    public class PlayTests
    {
        [Fact]
        public void puzzleSelectionInTrialSaysSoAndOpensOnlyTheFirstFourSixAndEightPuzzles()
        {
            Guide.SimulateTrialMode = true;
            run(game => puzzleSelection(game));
        }

        static IEnumerable<object> puzzleSelection(LaserLogicGame game)
        {
            foreach (object step in toMainMenu(game)) { yield return step; }
            yield return "a";
            // The trial notice is shown over the selection screen, so the wait is for both the
            // screen and the dialog, and A dismisses the notice before any cursor key.
            yield return (Func<bool>)(() => screen(game) == "ScreenPuzzleSelection" && dialog(game) != null);
            Assert.Equal("Only eight puzzles are available in trial mode", text(dialog(game)));
            yield return "a";
            // puzzle 5 and the generated one are locked, and so are the 10x10 puzzles
            for (int i = 0; i < 5; i++) { yield return "Right"; }
            yield return "Down";
            yield return "Down";
            // After five Right and two Down presses the cursor is expected on index 3 of the 8x8
            // row, and A then opens that same puzzle in ScreenPlay.
            object selection = field(game, "screenPuzzleSelection");
            Assert.Equal(3, field(selection, "cursorI"));
            Assert.Equal(Puzzle.PSI_8X8, field(selection, "cursorJ"));
            yield return "a";
            yield return (Func<bool>)(() => screen(game) == "ScreenPlay");
            object play = field(game, "screenPlay");
            Assert.Equal(Puzzle.PSI_8X8, field(play, "puzzleSizeIndex"));
            Assert.Equal(3, field(play, "puzzleIndex"));
        }

        [Fact]
        public void theFirstPuzzleIsSolvedWithKeysThenBReturnsToTheSelection()
        {
            Guide.SimulateTrialMode = true;
            run(game => solve(game));
        }

        static IEnumerable<object> solve(LaserLogicGame game)
        {
            foreach (object step in toFirstPuzzle(game)) { yield return step; }
            object play = field(game, "screenPlay");
            Puzzle puzzle = (Puzzle)field(play, "puzzle");
            // Each clue gets all four lasers drawn to their solution lengths, and extend skips any
            // direction whose length is 0; the puzzle must be complete once every clue is done.
            foreach (NumberClue nc in (List<NumberClue>)field(puzzle, "clues"))
            {
                foreach (object step in extend(puzzle, nc, "Up", nc.UpSolutionLength)) { yield return step; }
                foreach (object step in extend(puzzle, nc, "Down", nc.DownSolutionLength)) { yield return step; }
                foreach (object step in extend(puzzle, nc, "Left", nc.LeftSolutionLength)) { yield return step; }
                foreach (object step in extend(puzzle, nc, "Right", nc.RightSolutionLength)) { yield return step; }
            }
            Assert.True(puzzle.isComplete());
            Assert.NotNull(dialog(game));
            Assert.Equal("Well Done", text(dialog(game)));
            yield return "a";
            // A dismisses the Well Done dialog, and the play state is then CompletedPuzzle; B
            // leaves to the selection.
            Assert.Equal(StatePlay.CompletedPuzzle, field(play, "playState"));
            yield return "b";
            yield return (Func<bool>)(() => screen(game) == "ScreenPuzzleSelection");
        }

        [Fact]
        public void pauseResumesResetsTheLasersAndAbortsToTheSelection()
        {
            Guide.SimulateTrialMode = true;
            run(game => pause(game));
        }

        static IEnumerable<object> pause(LaserLogicGame game)
        {
            foreach (object step in toFirstPuzzle(game)) { yield return step; }
            Puzzle puzzle = (Puzzle)field(field(game, "screenPlay"), "puzzle");
            NumberClue nc = ((List<NumberClue>)field(puzzle, "clues"))[0];
            foreach (object step in extend(puzzle, nc, "Up", nc.UpSolutionLength)) { yield return step; }
            // Escape pauses and B resumes without touching the drawn laser, which keeps its full
            // up length.
            yield return "Escape";
            Assert.Equal("Puzzle Paused", text(dialog(game)));
            yield return "b";
            Assert.Null(dialog(game));
            Assert.Equal(nc.UpSolutionLength, nc.UpLength);
            // S then Y asks to reset; accepting it clears the laser back to 0 while the same
            // puzzle stays on screen.
            yield return "s";
            yield return "y";
            Assert.Equal("to reset this puzzle?", field(dialog(game), "line2"));
            yield return "a";
            Assert.Equal(0, nc.UpLength);
            Assert.Equal("ScreenPlay", screen(game));
            // The first Escape pauses again, and the second, given on the pause dialog, asks to
            // abort; A accepts and the game returns to the selection.
            yield return "Escape";
            yield return "Escape";
            Assert.Equal("to abort this puzzle?", field(dialog(game), "line2"));
            yield return "a";
            yield return (Func<bool>)(() => screen(game) == "ScreenPuzzleSelection");
        }

        [Fact]
        public void versusAgainstTheComputerEndsWithTheWinnersRankedAndBGoesBackToTheMenu()
        {
            Guide.SimulateTrialMode = true;
            run(game => versus(game));
        }

        static IEnumerable<object> versus(LaserLogicGame game)
        {
            foreach (object step in toMainMenu(game)) { yield return step; }
            yield return "Down";
            yield return "a";
            foreach (object step in on(game, "ScreenPuzzleSelectionMulti")) { yield return step; }
            yield return "a";
            yield return "a";
            foreach (object step in on(game, "ScreenPlayMulti")) { yield return step; }
            object multi = field(game, "screenPlayMulti");
            Player[] players = (Player[])field(multi, "players");
            // A joins player one into slot 0 and X puts a computer player into slot 1; two Right
            // presses set its level, which is checked by its gamer tag.
            yield return "a";
            Assert.Same(game.Player, players[0]);
            Assert.Null(players[1]);
            yield return "x";
            Assert.True(players[1].IsAI);
            yield return "Right";
            yield return "Right";   // Expert: quick to finish, yet not before the hold below is over
            Assert.Equal("A. I. Expert", players[1].GamerTag);
            // S starts the game, which first shows two help dialogs in turn, each dismissed with
            // A.
            yield return "s";
            yield return (Func<bool>)(() => dialog(game) != null);
            Assert.Equal("What Do I Do?", text(dialog(game)));
            yield return "a";
            yield return (Func<bool>)(() => dialog(game) != null);
            Assert.Equal("Versus: Competitive Play", text(dialog(game)));
            yield return "a";

            // each legal move scores 1, holding the clue on past the hold length loses 1; the whole laser is
            // drawn, as the computer player cannot reach the end of a laser under an idle cursor to draw it on
            Player human = players[0];
            Puzzle puzzle = (Puzzle)field(multi, "puzzle");
            // The human's cursor moves to the nearest unstarted laser that is two or more long,
            // and A stays held so the clue stays selected while the arrows draw the laser.
            NumberClue nc = nearestClueToExtend(puzzle, human, players[1]);
            foreach (object step in moveCursor(human.Cursor, nc.Col, nc.Row)) { yield return step; }
            yield return "+a";
            Assert.Same(nc, human.SelectedNumberClue);
            (string arrow, int length) = laserToExtend(nc);
            for (int i = 0; i < length; i++) { yield return arrow; }
            // Each arrow press draws one legal step, so the energy level equals the laser length;
            // a laser of 3 leaves it at 3.
            Assert.Equal(length, human.EnergyGauge.EnergyLevel);
            // Past half the hold time the level is still unchanged. Once it changes, it has
            // dropped by exactly one, the clue is still held, and the time to the next move has
            // started again near HUMAN_HOLD_LENGTH_MS.
            yield return (Func<bool>)(() => human.TimeToNextMoveMS < Player.HUMAN_HOLD_LENGTH_MS / 2);
            Assert.Equal(length, human.EnergyGauge.EnergyLevel);
            yield return (Func<bool>)(() => human.EnergyGauge.EnergyLevel != length);
            Assert.Equal(length - 1, human.EnergyGauge.EnergyLevel);
            Assert.Same(nc, human.SelectedNumberClue);
            Assert.True(human.TimeToNextMoveMS > Player.HUMAN_HOLD_LENGTH_MS - 50);
            yield return "-a";

            // After A is let go, the script waits for the versus state to reach CompletedPuzzle,
            // checks the ranking array as a whole and returns to the menu with B.
            yield return (Func<bool>)(() => field(multi, "playStateMulti").Equals(StatePlayMulti.CompletedPuzzle));
            Assert.True(puzzle.isComplete());
            Assert.Equal(new[] { 2, 1, 0, 0 }, (int[])field(multi, "winners"));
            yield return "b";
            yield return (Func<bool>)(() => screen(game) == "ScreenMainMenu");
        }

        // main menu, Play, the trial dialog, the first 6x6 puzzle and its quick help dialogs
        static IEnumerable<object> toFirstPuzzle(LaserLogicGame game)
        {
            foreach (object step in toMainMenu(game)) { yield return step; }
            // The first A picks Play, the second dismisses the trial notice and the third opens
            // the first puzzle, whose two help dialogs each need A.
            yield return "a";
            yield return (Func<bool>)(() => screen(game) == "ScreenPuzzleSelection" && dialog(game) != null);
            yield return "a";
            yield return "a";
            yield return (Func<bool>)(() => screen(game) == "ScreenPlay" && dialog(game) != null);
            Assert.Equal("What Do I Do?", text(dialog(game)));
            yield return "a";
            yield return (Func<bool>)(() => dialog(game) != null);
            Assert.Equal("The Hint System", text(dialog(game)));
            yield return "a";
        }

        // the cursor to the clue, A held while the arrow extends its laser, A let go
        static IEnumerable<object> extend(Puzzle puzzle, NumberClue nc, string arrow, int length)
        {
            // For a length of 0 no steps are yielded at all, so the cursor is not moved and A is
            // not pressed.
            if (length == 0) { yield break; }
            foreach (object step in moveCursor(puzzle.Cursor, nc.Col, nc.Row)) { yield return step; }
            yield return "+a";
            for (int i = 0; i < length; i++) { yield return arrow; }
            // The clue stays selected while A is held, unless this laser completed the puzzle, in
            // which case the selection is not checked.
            Assert.True(puzzle.isComplete() || puzzle.SelectedNumberClue == nc);
            yield return "-a";
            Assert.False(puzzle.IsClueSelected);
        }

        // the screen on show, and a frame for the game to read the keys again (it does not while a screen slides)
        internal static IEnumerable<object> on(LaserLogicGame game, string name)
        {
            yield return (Func<bool>)(() => screen(game) == name);
            yield return 1;
        }

        /// <summary>
        /// Moves along columns first, then along rows. Each loop reads the cursor again after its
        /// key, so going from column 1 to column 4 yields Right three times.
        /// </summary>
        static IEnumerable<object> moveCursor(ColRow cursor, int col, int row)
        {
            while (cursor.Col < col) { yield return "Right"; }
            while (cursor.Col > col) { yield return "Left"; }
            while (cursor.Row < row) { yield return "Down"; }
            while (cursor.Row > row) { yield return "Up"; }
        }

        // the clue nearest the player's cursor with such a laser, and not held by the computer player
        static NumberClue nearestClueToExtend(Puzzle puzzle, Player human, Player ai)
        {
            NumberClue nearest = null;
            int distance = int.MaxValue;
            foreach (NumberClue nc in (List<NumberClue>)field(puzzle, "clues"))
            {
                // Distance counts grid steps, columns plus rows: a cursor at (1,1) and a clue at
                // (3,4) are 5 apart. Only a strictly smaller distance replaces the nearest, so a
                // tie keeps the clue that comes first in the list.
                int d = Math.Abs(nc.Col - human.Cursor.Col) + Math.Abs(nc.Row - human.Cursor.Row);
                if (laserToExtend(nc).Item1 != null && nc != ai.SelectedNumberClue && d < distance) { nearest = nc; distance = d; }
            }
            return nearest;
        }

        // a laser of the clue not yet started and two or more long in the solution (a score of 1 would hide
        // a penalty of more, as scores stop at 0), and its length
        static (string, int) laserToExtend(NumberClue nc)
        {
            // Directions are tried in the order Up, Down, Left, Right, and the first unstarted one
            // at least 2 long is returned with its length; (null, 0) means the clue has no such
            // laser.
            if (nc.UpLength == 0 && nc.UpSolutionLength > 1) { return ("Up", nc.UpSolutionLength); }
            if (nc.DownLength == 0 && nc.DownSolutionLength > 1) { return ("Down", nc.DownSolutionLength); }
            if (nc.LeftLength == 0 && nc.LeftSolutionLength > 1) { return ("Left", nc.LeftSolutionLength); }
            if (nc.RightLength == 0 && nc.RightSolutionLength > 1) { return ("Right", nc.RightSolutionLength); }
            return (null, 0);
        }
    }
}
