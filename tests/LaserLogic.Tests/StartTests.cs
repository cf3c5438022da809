/*
 * Starts the game and checks that it opens on the splash screen. Once the main menu is reached, it
 * checks the loaded content, a viewport 1280 wide, and player one created as Guest 1 on the first
 * pad.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;
using static LaserLogic.Tests.GameScript;

namespace LaserLogic.Tests
{
    public class StartTests
    {
        [Fact]
        public void theGameLoadsItsContentShowsTheSplashAndStartCreatesPlayerOne()
        {
            Guide.SimulateTrialMode = true;
            run(game => start(game));
        }

        static IEnumerable<object> start(LaserLogicGame game)
        {
            // The splash is checked before any step runs, since toMainMenu moves past it.
            Assert.Equal("ScreenSplash", screen(game));
            foreach (object step in toMainMenu(game)) { yield return step; }
            Assert.NotNull(game.T2DButtonA);
            Assert.NotNull(game.Font);
            Assert.Equal(1280, game.ViewportWidth);
            Assert.Equal("Guest 1", game.Player.GamerTag);
            Assert.Equal(InputStates.PAD_INDEX_PLAYER_1, game.Player.PadIndex);
        }
    }
}
