/*
 * Runs the main menu: each update moves a selection through six options with wrap-around, and
 * pressing A either switches screens by name through game.moveToScreen or opens a help/tutorial
 * dialog. That dialog is not answered at once; its result is polled on later updates and then
 * leads to the Help or Tutorial screen. draw lists the options and picks the highlighted row by
 * comparing the integer value of mainMenuOption with each OPTION_NAMES index, so the enum's order
 * must follow the array. resetScreen puts the selection back on Play and drops any pending dialog.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace LaserLogic
{
    class ScreenMainMenu : ScreenBaseClass
    {
        /// <summary>
        /// Pixel spacing between option rows: six rows span 360 pixels downward from the first.
        /// </summary>
        private static int Y_GAP = 60;
        /// <summary>
        /// Row i shows the name at index i, and the selection is matched to it by enum value, so
        /// this order must follow MainMenuOption.
        /// </summary>
        private static string[] OPTION_NAMES = { "Play", "Versus", "Options", "Help", "Credits", "Exit" };

        LaserLogicGame game;

        MainMenuOption mainMenuOption;
        DialogMessage tutorialOrHelpDialog;
        /// <summary>
        /// Set on the first update so the load request below is raised only once; clearing it
        /// through the property raises the request again on the next update.
        /// </summary>
        bool initialLoadAttempted;

        public ScreenMainMenu(LaserLogicGame g)
        {
            game = g;
        }

        public void loadContent(ContentManager Content)
        {
        }

        public bool InitialLoadAttempted
        {
            get { return initialLoadAttempted; }
            set { initialLoadAttempted = value; }
        }

        public override void update(GameTime gameTime, InputStates iss)
        {
            // on first access, load the saved data once the game is known not to be in trial

            if (!initialLoadAttempted)
            {
                initialLoadAttempted = true;
                // The screen only sets this flag on the game; it does no loading itself.
                game.DoLoadIfNotTrial = true;
            }

            // result of the help or tutorial dialog

            if (tutorialOrHelpDialog != null && tutorialOrHelpDialog.DialogResult != DialogResult.AwaitingInput)
            {
                DialogResult result = tutorialOrHelpDialog.DialogResult;
                // The reference is cleared before acting, so a result is handled once; any result
                // other than Help or Tutorial closes the dialog and falls through to normal menu
                // input in this same update.
                tutorialOrHelpDialog = null;
                if (result == DialogResult.Help)
                {
                    // The help screen's static fields are set before switching, since moveToScreen
                    // takes only a screen name.
                    ScreenHelp.BackScreen = "MainMenu";
                    ScreenHelp.PadIndexes = null;
                    game.moveToScreen("Help");
                    // Returning skips menu input for this frame after the screen change.
                    return;
                }
                if (result == DialogResult.Tutorial)
                {
                    game.moveToScreen("Tutorial");
                    return;
                }
            }

            // The else-if chain handles at most one of up, down, A or Y per update.
            if (iss.wasUpKDLR(gameTime))
            {
                if (mainMenuOption != MainMenuOption.Play)
                {
                    // Stepping by one relies on the enum values being consecutive; pressing up on
                    // Play wraps to Exit, and pressing down on Exit wraps to Play.
                    mainMenuOption--;
                }
                else
                {
                    mainMenuOption = MainMenuOption.Exit;
                }
                SoundManager.playCursorMoveSound();
            }
            else if (iss.wasDownKDLR(gameTime))
            {
                if (mainMenuOption != MainMenuOption.Exit)
                {
                    mainMenuOption++;
                }
                else
                {
                    mainMenuOption = MainMenuOption.Play;
                }
                SoundManager.playCursorMoveSound();
            }
            else if (iss.wasA())
            {
                SoundManager.playSelectSound();
                if (mainMenuOption == MainMenuOption.Play)
                {
                    game.moveToScreen("PuzzleSelection");
                }
                else if (mainMenuOption == MainMenuOption.Versus)
                {
                    game.moveToScreen("PuzzleSelectionMulti");
                }
                else if (mainMenuOption == MainMenuOption.Options)
                {
                    game.moveToScreen("Options");
                }
                else if (mainMenuOption == MainMenuOption.Help)
                {
                    // The dialog's result is read on later updates by the block at the top of
                    // update.
                    tutorialOrHelpDialog = game.DialogMessages.addMessageAtStart(
                        "Help", null, DialogType.TutorialOrHelp);
                }
                else if (mainMenuOption == MainMenuOption.Credits)
                {
                    game.moveToScreen("Credits");
                }
                else if (mainMenuOption == MainMenuOption.Exit)
                {
                    // In trial mode, Exit leads to the ExitTrial screen instead of closing the
                    // game.
                    if (Guide.IsTrialMode)
                    {
                        game.moveToScreen("ExitTrial");
                    }
                    else
                    {
                        game.Exit();
                    }
                }
            }
            else if (iss.wasY())
            {
                game.showMarketPlace();
            }
        }

        public override void draw(GameTime gameTime, SpriteBatch spriteBatch, int offset)
        {
            // offset shifts every element horizontally by the same amount.
            int cx = game.CentreX + offset;
            game.drawLogo(cx, LaserLogicGame.SAFE_Y - 15);

            game.drawTrialLogoIfTrial(gameTime, offset);

            if (game.Player != null)
            {
                game.Player.draw(spriteBatch, game.GamerFont, cx + Player.PLAYER_FROM_CENTRE_X, Player.PLAYER_Y);
            }

            // For example, row i is centred at guiX + 110 and SAFE_Y + 170 + 60 × i, and the
            // cursor sits 56 pixels to the right of that centre.
            int guiX = LaserLogicGame.SAFE_X + 209 + offset;
            int guiY = LaserLogicGame.SAFE_Y + 150;

            // The border is drawn first so the option text sits on top of it.
            DrawHelper.drawBorderSquares(spriteBatch, guiX - 51,
                                         guiY - 36, 20, 24,
                                         Background.T2DBackground);
            for (int i = 0; i < OPTION_NAMES.Length; i++)
            {
                Color c = Color.White;
                if ((int)mainMenuOption == i)
                {
                    c = Color.Gold;
                    spriteBatch.Draw(game.T2DCursorPoint[0], new Vector2(guiX + 166, guiY - 10), Color.White);
                }
                DrawHelper.drawStringCentreXY(spriteBatch, game.Font, OPTION_NAMES[i], guiX + 110, guiY + 20, c);
                guiY += Y_GAP;
            }

            guiX = game.InfoAreaLeftX + offset;
            guiY = LaserLogicGame.SAFE_Y + 140;
            DrawHelper.drawButtonString(spriteBatch, game.Font, game.T2DButtonA, "Select", guiX, guiY, Color.White);
            guiY += 50;
            // The Y hint appears only in trial mode, although update reacts to Y in either mode.
            if (Guide.IsTrialMode)
            {
                DrawHelper.drawButtonString(spriteBatch, game.Font, game.T2DButtonY, "Unlock Full Game", guiX, guiY, Color.White);
            }
        }

        public override void resetScreen()
        {
            mainMenuOption = MainMenuOption.Play;
            tutorialOrHelpDialog = null;
        }
    }
}
