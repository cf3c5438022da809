/*
 * Shows a six-page help screen and moves between the pages on controller input. All of its state
 * is static (the current page, the screen to return to, the game and the pad indexes), so it is
 * shared by every instance and outlives each visit to the screen; resetScreen does not touch it.
 * The constructor stores the game that update and draw use, and PadIndexes is the pad list passed
 * to the A, B and X checks, so both are set before update runs. Each frame, update changes the
 * page or leaves the screen, and draw renders the border, the text of the current page, then the
 * button prompts.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LaserLogic
{
    /// <summary>
    /// Help screen, 6 pages explaining the aim of a puzzle
    /// </summary>
    class ScreenHelp : ScreenBaseClass
    {
        /// <summary>
        /// One-based page number, from 1 to NUMBER_PAGES. Because resetScreen leaves it alone, a
        /// later visit opens on the last page viewed unless CurrentPage is set first.
        /// </summary>
        private static int currentPage = 1;
        /// <summary>
        /// Upper page bound used by update and by the Next Page prompt; it matches the six page
        /// branches in draw.
        /// </summary>
        private static int NUMBER_PAGES = 6;

        /// <summary>
        /// Screen name handed to moveToScreen when B is pressed; the value "Play" also changes the
        /// B prompt to "Resume Puzzle".
        /// </summary>
        private static string backScreen = "MainMenu";
        /// <summary>
        /// Static, so building a new ScreenHelp replaces the game used by every instance.
        /// </summary>
        private static LaserLogicGame game;
        // indexes of who can change pages
        private static int[] padIndexes;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="g">LaserLogicGame</param>
        public ScreenHelp(LaserLogicGame g)
        {
            // Writes the shared static field, not per-instance state.
            game = g;
        }

        /// <summary>
        /// set up CurrentPage
        /// </summary>
        public int CurrentPage
        {
            // Write-only; it lets a caller choose the page shown on the next draw.
            set { currentPage = value; }
        }

        /// <summary>
        /// Set up the name of the screen to go to on exit
        /// </summary>
        public static string BackScreen
        {
            // Static, so it can be set without an instance, before moving to this screen.
            set { backScreen = value; }
        }

        /// <summary>
        /// set up pad indexes
        /// </summary>
        public static int[] PadIndexes
        {
            set { padIndexes = value; }
        }

        /// <summary>
        /// Load content for screen
        /// </summary>
        /// <param name="Content">manager</param>
        public void loadContent(ContentManager Content)
        {
        }

        /// <summary>
        /// Update logic for screen
        /// </summary>
        /// <param name="gameTime">time</param>
        /// <param name="iss">input information</param>
        public override void update(GameTime gameTime, InputStates iss)
        {
            // The else-if chain handles at most one button per update, checked in the order A, B,
            // X, Y.
            if (iss.wasA(padIndexes))
            {
                // Pages do not wrap: on the last page A does nothing and plays no sound.
                if (currentPage != NUMBER_PAGES)
                {
                    currentPage++;
                    // The sound plays only when the page actually changes.
                    SoundManager.playChangeOptionSound();
                }
            }
            else if (iss.wasB(padIndexes))
            {
                // Leaves without changing currentPage, so the page is kept for the next visit.
                game.moveToScreen(backScreen);
            }
            else if (iss.wasX(padIndexes))
            {
                // Lower bound of the page range; X on page 1 is silently ignored.
                if (currentPage != 1)
                {
                    currentPage--;
                    SoundManager.playChangeOptionSound();
                }
            }
            else if (iss.wasY())
            {
                // Unlike the other buttons, Y is checked without the pad index list.
                game.showMarketPlace();
            }
        }

        /// <summary>
        /// Draw logic for screen
        /// </summary>
        /// <param name="gameTime">time</param>
        /// <param name="spriteBatch">spritebatch</param>
        /// <param name="offset">x offset for draw</param>
        public override void draw(GameTime gameTime, SpriteBatch spriteBatch, int offset)
        {
            // offset shifts the whole screen horizontally; the button column adds it as well, so
            // everything moves together.
            int x = LaserLogicGame.SAFE_X + offset;
            int y = LaserLogicGame.SAFE_Y;
            // gap positions each page title: its centre sits 24 pixels below the current y.
            int gap = 24;
            // ySmallGap separates lines within one paragraph and yLongGap separates paragraphs.
            int ySmallGap = 44;
            int yLongGap = 66;

            // The background is 64 by 36 border squares drawn from the safe-area corner.
            DrawHelper.drawBorderSquares(spriteBatch, x, y, 64, 36, Background.T2DBackground);
            game.drawTrialLogoIfTrial(gameTime, offset);

            // Text starts 24 pixels inside the border in both directions. For example, the title
            // centre is at SAFE_Y + 48 and the first body line at SAFE_Y + 24 + 66 = SAFE_Y + 90.
            x += 24;
            y += 24;
            // Pages 1 and 2 indent their body text a further 6 pixels; pages 3 to 6 do not.
            if (currentPage == 1)
            {
                x += 6;
                // The title is centred on the game's centre line plus offset, so it ignores the x
                // indent.
                DrawHelper.drawStringCentreXY(spriteBatch, game.Font, "Help Page 1 - The Aim",
                    game.CentreX + offset, y + gap, Color.Gold);
                y += yLongGap;
                spriteBatch.DrawString(game.Font, "Aim: extend the lasers to occupy every square of the board.", 
                    new Vector2(x, y), Color.White);
                y += yLongGap;
                spriteBatch.DrawString(game.Font, "Each clue number indicates how many squares its lasers still",
                    new Vector2(x, y), Color.White);
                y += ySmallGap;
                spriteBatch.DrawString(game.Font, "have to extend and decreases each time a laser is extended.",
                    new Vector2(x, y), Color.White);
                y += yLongGap;
                spriteBatch.DrawString(game.Font, "You get no indication if you have made a wrong move.",
                    new Vector2(x, y), Color.White);
                y += ySmallGap;
                spriteBatch.DrawString(game.Font, "Wrong moves mean the puzzle cannot be completed until",
                    new Vector2(x, y), Color.White);
                y += ySmallGap;
                spriteBatch.DrawString(game.Font, "you find and correct your mistake.  ",
                    new Vector2(x, y), Color.White);
                y += yLongGap;
                spriteBatch.DrawString(game.Font, "Each puzzle only has one solution.",
                    new Vector2(x, y), Color.White);
                y += ySmallGap;
            }
            else if (currentPage == 2)
            {
                x += 6;
                DrawHelper.drawStringCentreXY(spriteBatch, game.Font, "Help Page 2 - Extending Lasers",
                    game.CentreX + offset, y + gap, Color.Gold);
                y += yLongGap;
                spriteBatch.DrawString(game.Font, "To extend a laser, use the A button to first select either the",
                    new Vector2(x, y), Color.White);
                y += ySmallGap;
                spriteBatch.DrawString(game.Font, "laser if it exists, or the clue if the laser has not yet started.",
                    new Vector2(x, y), Color.White);
                y += yLongGap;
                spriteBatch.DrawString(game.Font, "Then, keeping the A button down, move in the direction",
                    new Vector2(x, y), Color.White);
                y += ySmallGap;
                spriteBatch.DrawString(game.Font, "you wish the laser line to extend using the left thumbstick.",
                    new Vector2(x, y), Color.White);
                y += ySmallGap;
                spriteBatch.DrawString(game.Font, "or the D-Pad.",
                    new Vector2(x, y), Color.White);
                y += yLongGap;
                spriteBatch.DrawString(game.Font, "Using the right thumbstick achieves the same effect.",
                    new Vector2(x, y), Color.White);
                y += yLongGap;
                spriteBatch.DrawString(game.Font, "Guide arrows appear to indicate the",
                    new Vector2(x, y), Color.White);
                y += ySmallGap;
                spriteBatch.DrawString(game.Font, "possible directions.",
                    new Vector2(x, y), Color.White);
                y += ySmallGap;
            }
            else if (currentPage == 3)
            {
                DrawHelper.drawStringCentreXY(spriteBatch, game.Font, "Help Page 3 - The Hint System",
                    game.CentreX + offset, y + gap, Color.Gold);
                y += yLongGap;
                spriteBatch.DrawString(game.Font, "There is a hint system. Beginners should use the X button",
                    new Vector2(x, y), Color.White);
                y += ySmallGap;
                spriteBatch.DrawString(game.Font, "and follow the hints that are presented to understand how to",
                    new Vector2(x, y), Color.White);
                y += ySmallGap;
                spriteBatch.DrawString(game.Font, "solve Laser Logic puzzles.  Hints cost energy.",
                    new Vector2(x, y), Color.White);
                y += yLongGap;
                spriteBatch.DrawString(game.Font, "The first puzzle of each size has an infinite amount of",
                    new Vector2(x, y), Color.White);
                y += ySmallGap;
                spriteBatch.DrawString(game.Font, "energy available. But after that each level has to be solved",
                    new Vector2(x, y), Color.White);
                y += ySmallGap;
                spriteBatch.DrawString(game.Font, "using less and less energy.",
                    new Vector2(x, y), Color.White);
                y += yLongGap;
                spriteBatch.DrawString(game.Font, "Experts will be able to solve puzzles",
                    new Vector2(x, y), Color.White);
                y += ySmallGap;
                spriteBatch.DrawString(game.Font, "without using the hint system.",
                    new Vector2(x, y), Color.White);
                y += ySmallGap;
            }
            else if (currentPage == 4)
            {
                DrawHelper.drawStringCentreXY(spriteBatch, game.Font, "Help Page 4 - Teleports",
                    game.CentreX + offset, y + gap, Color.Gold);
                y += yLongGap;
                spriteBatch.DrawString(game.Font, "Level 3 introduces teleports.",
                    new Vector2(x, y), Color.White);
                y += yLongGap;
                spriteBatch.DrawString(game.Font, "Extending a laser through a teleport makes it come out of",
                    new Vector2(x, y), Color.White);
                y += ySmallGap;
                spriteBatch.DrawString(game.Font, "that teleport's twin. The more teleports in a puzzle the harder",
                    new Vector2(x, y), Color.White);
                y += ySmallGap;
                spriteBatch.DrawString(game.Font, "that puzzle is to solve.",
                    new Vector2(x, y), Color.White);
                y += yLongGap;
                spriteBatch.DrawString(game.Font, "To help spot the pairing of teleports, the pair of a teleport",
                    new Vector2(x, y), Color.White);
                y += ySmallGap;
                spriteBatch.DrawString(game.Font, "that is next to the cursor will pulse.",
                    new Vector2(x, y), Color.White);
                y += ySmallGap;
            }
            else if (currentPage == 5)
            {
                DrawHelper.drawStringCentreXY(spriteBatch, game.Font, "Help Page 5 - Generated Puzzles",
                    game.CentreX + offset, y + gap, Color.Gold);
                y += yLongGap;
                spriteBatch.DrawString(game.Font, "Completing a puzzle unlocks the next puzzle.  Once all",
                    new Vector2(x, y), Color.White);
                y += ySmallGap;
                spriteBatch.DrawString(game.Font, "puzzles of a level are unlocked the game will generate an",
                    new Vector2(x, y), Color.White);
                y += ySmallGap;
                spriteBatch.DrawString(game.Font, "unlimited number of new puzzles for you to enjoy.",
                    new Vector2(x, y), Color.White);
                y += yLongGap;
                spriteBatch.DrawString(game.Font, "You decide how many teleports are to be included in a",
                    new Vector2(x, y), Color.White);
                y += ySmallGap;
                spriteBatch.DrawString(game.Font, "generated puzzle. Use the options screen to decide how",
                    new Vector2(x, y), Color.White);
                y += ySmallGap;
                spriteBatch.DrawString(game.Font, "much hint energy will be available for generated puzzle.",
                    new Vector2(x, y), Color.White);
                y += yLongGap;
                spriteBatch.DrawString(game.Font, "Generating the big puzzles can take some",
                    new Vector2(x, y), Color.White);
                y += ySmallGap;
                spriteBatch.DrawString(game.Font, "time. Please be patient :-)",
                    new Vector2(x, y), Color.White);
                y += ySmallGap;
            }
            else if (currentPage == 6)
            {
                DrawHelper.drawStringCentreXY(spriteBatch, game.Font, "Help Page 6 - Versus Game",
                    game.CentreX + offset, y + gap, Color.Gold);
                y += yLongGap;
                spriteBatch.DrawString(game.Font, "The Versus game allows up to 4 players to play together to",
                    new Vector2(x, y), Color.White);
                y += ySmallGap;
                spriteBatch.DrawString(game.Font, "see who is the best. Here the energy bar keeps score: +1 for a",
                    new Vector2(x, y), Color.White);
                y += ySmallGap;
                spriteBatch.DrawString(game.Font, "legal move and -5 for an attempted illegal move.",
                    new Vector2(x, y), Color.White);
                y += yLongGap;
                spriteBatch.DrawString(game.Font, "The Versus game prevents illegal moves so the puzzle is",
                    new Vector2(x, y), Color.White);
                y += ySmallGap;
                spriteBatch.DrawString(game.Font, "never in an incorrect state.",
                    new Vector2(x, y), Color.White);
                y += yLongGap;
                spriteBatch.DrawString(game.Font, "One of the players can be an A.I. using levels 'Easy', 'Medium'",
                    new Vector2(x, y), Color.White);
                y += ySmallGap;
                spriteBatch.DrawString(game.Font, "'Hard', 'Expert' or 'Extreme'. The only difference is how",
                    new Vector2(x, y), Color.White);
                y += ySmallGap;
                spriteBatch.DrawString(game.Font, "quickly the A.I. makes its moves.",
                    new Vector2(x, y), Color.White);
                y += ySmallGap;
            }

            // Buttons
            x = game.InfoAreaLeftX + 100 + offset;
            // The button prompts use fixed rows at SAFE_Y + 408, + 458 and + 508 for A, X and B.
            y = LaserLogicGame.SAFE_Y + 408;

            // A: next page
            if (currentPage != NUMBER_PAGES)
            {
                // Hidden on the last page, matching the bound in update.
                DrawHelper.drawButtonString(spriteBatch, game.Font, game.T2DButtonA, "Next Page", x, y, Color.White);
            }
            // y advances even when the A prompt is hidden, so the X and B prompts keep their rows
            // on every page.
            y += 50;

            // X: prev page
            if (currentPage != 1)
            {
                // Hidden on page 1, matching the bound in update.
                DrawHelper.drawButtonString(spriteBatch, game.Font, game.T2DButtonX, "Previous Page", x, y, Color.White);
            }
            y += 50;

            // B: main menu
            string str = "Main Menu";
            // The label follows backScreen, so it names where B will actually go.
            if (backScreen.Equals("Play"))
            {
                str = "Resume Puzzle";
            }
            // The B prompt is always drawn, because B leaves the screen from every page.
            DrawHelper.drawButtonString(spriteBatch, game.Font, game.T2DButtonB, str, x, y, Color.White);
        }

        /// <summary>
        /// method to reset screen data on exit from screen
        /// </summary>
        public override void resetScreen()
        {
        }
    }
}
