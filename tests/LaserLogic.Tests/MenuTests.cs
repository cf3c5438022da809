/*
 * Drives the main menu through scripted key presses and checks which screen each entry opens and
 * how the help, tutorial and options screens answer keys. Each test sets the static trial flag
 * before run, because the same entry can open a different screen in trial and in the full game.
 * Every script first reaches the main menu through toMainMenu. In the script, a yielded string is
 * a key, a Func<bool> is waited on until it is true, and a number gives frames to pass.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;
using static LaserLogic.Tests.GameScript;

namespace LaserLogic.Tests
{
    public class MenuTests
    {
        [Fact]
        public void playReachesPuzzleSelection()
        {
            Guide.SimulateTrialMode = true;
            run(game => entry(game, 0, "ScreenPuzzleSelection"));
        }

        [Fact]
        public void versusReachesPlayerSelection()
        {
            Guide.SimulateTrialMode = true;
            run(game => entry(game, 1, "ScreenPuzzleSelectionMulti"));
        }

        [Fact]
        public void creditsReachesCredits()
        {
            Guide.SimulateTrialMode = true;
            run(game => entry(game, 4, "ScreenCredits"));
        }

        [Fact]
        public void exitInTrialReachesTheExitScreen()
        {
            Guide.SimulateTrialMode = true;
            run(game => entry(game, 5, "ScreenExitTrial"));
        }

        /// <summary>
        /// Opens the entry downs rows below the top, checks the screen, then returns with B; for
        /// credits that is 4 Down presses and then A. The wait accepts any named screen other than
        /// the main menu, so a wrong entry fails on Assert.Equal rather than by waiting forever.
        /// </summary>
        static IEnumerable<object> entry(LaserLogicGame game, int downs, string expected)
        {
            foreach (object step in toMainMenu(game)) { yield return step; }
            for (int i = 0; i < downs; i++) { yield return "Down"; }
            yield return "a";
            yield return (Func<bool>)(() => screen(game) != null && screen(game) != "ScreenMainMenu");
            Assert.Equal(expected, screen(game));
            // Two frames pass before dialogs are looked for, and every dialog the screen shows is
            // dismissed with A, so that B reaches the screen itself and not a dialog.
            yield return 2;
            while (dialog(game) != null) { yield return "a"; }
            yield return "b";
            yield return (Func<bool>)(() => screen(game) == "ScreenMainMenu");
        }

        [Fact]
        public void helpPagesTurnWithAAndXAndBReturns()
        {
            Guide.SimulateTrialMode = true;
            run(game => help(game));
        }

        static IEnumerable<object> help(LaserLogicGame game)
        {
            foreach (object step in toMainMenu(game)) { yield return step; }
            // The fourth entry and then A opens help; the tutorial script below uses X in place of
            // the second A.
            foreach (string key in new[] { "Down", "Down", "Down", "a", "a" }) { yield return key; }
            yield return (Func<bool>)(() => screen(game) == "ScreenHelp");
            // currentPage is a static field of ScreenHelp; six A presses leave it at 6, and X
            // turns back one page to 5.
            for (int i = 0; i < 6; i++) { yield return "a"; }
            Assert.Equal(6, field(typeof(ScreenHelp), "currentPage"));
            yield return "x";
            Assert.Equal(5, field(typeof(ScreenHelp), "currentPage"));
            yield return "b";
            yield return (Func<bool>)(() => screen(game) == "ScreenMainMenu");
        }

        [Fact]
        public void theTutorialPlaysItsStepsAndAAdvances()
        {
            Guide.SimulateTrialMode = true;
            run(game => tutorial(game));
        }

        static IEnumerable<object> tutorial(LaserLogicGame game)
        {
            foreach (object step in toMainMenu(game)) { yield return step; }
            foreach (string key in new[] { "Down", "Down", "Down", "a", "x" }) { yield return key; }
            yield return (Func<bool>)(() => screen(game) == "ScreenTutorial");
            object tutorial = field(game, "screenTutorial");
            int page = (int)field(tutorial, "currentPage");
            // A is pressed only once the tutorial has no steps queued, so that the press turns the
            // page and the page read before can be compared with one more.
            yield return (Func<bool>)(() => ((System.Collections.ICollection)field(tutorial, "tutorialSteps")).Count == 0);
            yield return "a";
            Assert.Equal(page + 1, field(tutorial, "currentPage"));
            yield return "b";
            yield return (Func<bool>)(() => screen(game) == "ScreenMainMenu");
        }

        [Fact]
        public void optionsChangeWithArrowsAndTrialRefusesTheirSave()
        {
            Guide.SimulateTrialMode = true;
            run(game => options(game));
        }

        static IEnumerable<object> options(LaserLogicGame game)
        {
            foreach (object step in toMainMenu(game)) { yield return step; }
            foreach (string key in new[] { "Down", "Down", "a" }) { yield return key; }
            yield return (Func<bool>)(() => screen(game) == "ScreenOptions");
            // Left lowers music by one, Down moves to the sound effects row and Right raises that
            // by one; the asserts need music above its lowest and sound effects below their
            // highest at the start.
            int music = game.SavedData.musicLevel, sfx = game.SavedData.soundEffectsLevel;
            yield return "Left";
            yield return "Down";
            yield return "Right";
            Assert.Equal(music - 1, game.SavedData.musicLevel);
            Assert.Equal(sfx + 1, game.SavedData.soundEffectsLevel);
            // X asks to save, the trial refuses with a dialog, A dismisses it and B leaves.
            yield return "x";
            Assert.Equal("Cannot save options in trial mode", text(dialog(game)));
            yield return "a";
            yield return "b";
            yield return (Func<bool>)(() => screen(game) == "ScreenMainMenu");
        }

        [Fact]
        public void exitQuitsTheFullGame()
        {
            Guide.SimulateTrialMode = false;
            run(game => exit(game));
        }

        static IEnumerable<object> exit(LaserLogicGame game)
        {
            foreach (object step in toMainMenu(game)) { yield return step; }
            // The same five Down presses that reach ScreenExitTrial in trial mode end the game
            // when the trial flag is off.
            for (int i = 0; i < 5; i++) { yield return "Down"; }
            yield return "a";
            yield return gameEnds;
        }
    }
}
