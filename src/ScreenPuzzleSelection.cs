/*
 * Puzzle-selection menu laid out as a grid. Each row is a board size (cursorJ, PSI_6X6 to
 * PSI_12X12) and each column a puzzle index (cursorI); the last column, PI_GENERATE_RANDOM, is a
 * random-puzzle box, and a cursorI of -1 stands for the Back button. update turns controller input
 * into cursor moves guided by the player's unlocked puzzles, opens a per-size teleport dialog for
 * the random column, and starts puzzles through initAndMoveToPuzzle. draw renders the same cursor
 * and dialog state. loadContent must run before draw, and resetScreen sets both cursors to -1 so
 * the next update places the cursor afresh.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace LaserLogic
{
    class ScreenPuzzleSelection : ScreenBaseClass
    {
        // offsets to match images better (horiztonaly) - fonts drawn in middle
        // of character
        private static int V_GAP = 116;
        private static int H_GAP = 56;
        private static int X_START = 262;
        private static int Y_START = 48;

        private LaserLogicGame game;

        private Texture2D t2dLevel6x6;
        private Texture2D t2dLevel8x8;
        private Texture2D t2dLevel10x10;
        private Texture2D t2dLevel12x12;
        private Texture2D t2dBack;
        private Texture2D t2dBackSelected;
        private Texture2D t2dPuzzleRandom;
        private Texture2D t2dPuzzleRandomSelected;
        private Texture2D t2dPuzzleLocked;
        private Texture2D[] t2dPuzzleBox;
        private Texture2D[] t2dPuzzleBoxSelected;
        private Texture2D t2dSinglePlayer;

        private DialogMessage trialDialog = null;
        /// <summary>
        /// Once true, the trial notice is not queued again; the write-only property allows it to be
        /// reset from outside.
        /// </summary>
        private bool trialDialogShown = false;

        /// <summary>
        /// When cursorJ is also -1, the screen has just been entered; otherwise -1 selects the Back
        /// button.
        /// </summary>
        private int cursorI = -1;
        private int cursorJ = -1;

        /// <summary>
        /// -1 when no teleport dialog is open; otherwise the size row whose dialog takes all input
        /// in update and is drawn in place of the cursor.
        /// </summary>
        private int teleportDialogIndex = -1;

        public ScreenPuzzleSelection(LaserLogicGame g)
        {
            game = g;
        }

        public bool TrialDialogShown
        {
            set { trialDialogShown = value; }
        }

        public int CursorI
        {
            get { return cursorI; }
            set { cursorI = value; }
        }
        public int CursorJ
        {
            get { return cursorJ; }
            set { cursorJ = value; }
        }

        public Texture2D T2DLevel6x6
        {
            get { return t2dLevel6x6; }
        }
        public Texture2D T2DLevel8x8
        {
            get { return t2dLevel8x8; }
        }
        public Texture2D T2DLevel10x10
        {
            get { return t2dLevel10x10; }
        }
        public Texture2D T2DLevel12x12
        {
            get { return t2dLevel12x12; }
        }

        public Texture2D T2DPuzzleRandom
        {
            get { return t2dPuzzleRandom; }
        }

        public Texture2D[] T2DPuzzleBox
        {
            get { return t2dPuzzleBox; }
        }

        public void loadContent(ContentManager Content)
        {
            t2dLevel6x6 = Content.Load<Texture2D>("board\\level-6x6");
            t2dLevel8x8 = Content.Load<Texture2D>("board\\level-8x8");
            t2dLevel10x10 = Content.Load<Texture2D>("board\\level-10x10");
            t2dLevel12x12 = Content.Load<Texture2D>("board\\level-12x12");

            t2dBack = Content.Load<Texture2D>("board\\menu-back");
            t2dBackSelected = Content.Load<Texture2D>("board\\menu-back-selected");

            t2dPuzzleRandom = Content.Load<Texture2D>("board\\puzzle-rnd");
            t2dPuzzleRandomSelected = Content.Load<Texture2D>("board\\puzzle-rnd-selected");
            t2dPuzzleLocked = Content.Load<Texture2D>("board\\puzzle-locked");

            // Box images indexed by puzzle number; draw picks them by column for every column left
            // of the random box.
            t2dPuzzleBox = new Texture2D[8];
            t2dPuzzleBox[0] = Content.Load<Texture2D>("board\\puzzle-1");
            t2dPuzzleBox[1] = Content.Load<Texture2D>("board\\puzzle-2");
            t2dPuzzleBox[2] = Content.Load<Texture2D>("board\\puzzle-3");
            t2dPuzzleBox[3] = Content.Load<Texture2D>("board\\puzzle-4");
            t2dPuzzleBox[4] = Content.Load<Texture2D>("board\\puzzle-5");
            t2dPuzzleBox[5] = Content.Load<Texture2D>("board\\puzzle-6");
            t2dPuzzleBox[6] = Content.Load<Texture2D>("board\\puzzle-7");
            t2dPuzzleBox[7] = Content.Load<Texture2D>("board\\puzzle-8");

            t2dPuzzleBoxSelected = new Texture2D[8];
            t2dPuzzleBoxSelected[0] = Content.Load<Texture2D>("board\\puzzle-1-selected");
            t2dPuzzleBoxSelected[1] = Content.Load<Texture2D>("board\\puzzle-2-selected");
            t2dPuzzleBoxSelected[2] = Content.Load<Texture2D>("board\\puzzle-3-selected");
            t2dPuzzleBoxSelected[3] = Content.Load<Texture2D>("board\\puzzle-4-selected");
            t2dPuzzleBoxSelected[4] = Content.Load<Texture2D>("board\\puzzle-5-selected");
            t2dPuzzleBoxSelected[5] = Content.Load<Texture2D>("board\\puzzle-6-selected");
            t2dPuzzleBoxSelected[6] = Content.Load<Texture2D>("board\\puzzle-7-selected");
            t2dPuzzleBoxSelected[7] = Content.Load<Texture2D>("board\\puzzle-8-selected");

            t2dSinglePlayer = Content.Load<Texture2D>("orts\\singleplayer");
        }

        public override void update(GameTime gameTime, InputStates iss)
        {
            // Both are -1 after construction or resetScreen, so the cursor is placed here before
            // any input is read.
            if (cursorI == -1 && cursorJ == -1)
            {
                // just entered this screen
                if (Guide.IsTrialMode)
                {
                    // Trial mode always starts on the first puzzle of the smallest size.
                    cursorI = 0;
                    cursorJ = 0;
                }
                else
                {
                    // find greatest unlocked puzzle
                    for (int j = Puzzle.PSI_12X12; j >= Puzzle.PSI_6X6 && cursorJ == -1; --j)
                    {
                        // cursorI and cursorJ are set together, so both loop conditions stop at
                        // the first unlocked puzzle found, scanning sizes from largest down and
                        // indexes from the random column down. If nothing is unlocked, both stay
                        // -1 and this scan runs again next frame.
                        for (int i = Puzzle.PI_GENERATE_RANDOM; i >= 0 && cursorI == -1; --i)
                        {
                            if (game.Player.isPuzzleUnlocked(j, i))
                            {
                                cursorI = i;
                                cursorJ = j;
                            }
                        }
                    }
                }
            }

            // The trial notice is queued once, and returning here skips input handling for this
            // frame.
            if (Guide.IsTrialMode && !trialDialogShown)
            {
                trialDialog = game.DialogMessages.addMessageAtStart("Only eight puzzles are available in trial mode",
                    "Buy the full version to unlock everything", DialogType.Continue);
                trialDialogShown = true;
                return;
            }

            if (teleportDialogIndex != -1)
            {
                // While a teleport dialog is open, A starts a random puzzle of this size with the
                // dialog's teleport count, B closes the dialog, Y opens the marketplace, and any
                // other input goes to the dialog.
                TeleportDialog dlg = game.getTeleportDialog(teleportDialogIndex);
                if (iss.wasA())
                {
                    initAndMoveToPuzzle(cursorJ, cursorI, dlg.nTeleports);
                }
                else if (iss.wasB())
                {
                    teleportDialogIndex = -1;
                    SoundManager.playHideShowSound();
                }
                else if (iss.wasY())
                {
                    game.showMarketPlace();
                }
                else
                {
                    dlg.update(gameTime, iss);
                }
            }
            else if (iss.wasUpKDLR(gameTime))
            {
                // Up keeps the column and moves to the next smaller size; nothing moves on the top
                // row or on Back.
                if (cursorJ == Puzzle.PSI_6X6 || cursorI == -1)
                {
                    // this should never happen, but let's be safe
                    SoundManager.playNotAllowedSound();
                }
                else
                {
                    --cursorJ;
                    SoundManager.playCursorMoveSound();
                }
            }
            else if (iss.wasDownKDLR(gameTime))
            {
                if (cursorJ == Puzzle.PSI_12X12 || cursorI == -1)
                {
                    // this should never happen, but let's be safe
                    SoundManager.playNotAllowedSound();
                }
                else if (game.Player.isPuzzleUnlocked(cursorJ + 1, cursorI))
                {
                    ++cursorJ;
                    SoundManager.playCursorMoveSound();
                }
                else
                {
                    // The same column is locked in the next size, so the cursor jumps to that
                    // size's greatest unlocked index instead. For example, moving from index 6 to
                    // a size unlocked only up to index 2 lands on 2. A result of -1 means nothing
                    // there is unlocked, and the cursor stays put.
                    int pi = game.Player.greatestUnlockedPuzzle(cursorJ + 1);
                    if (pi != -1)
                    {
                        ++cursorJ;
                        cursorI = pi;
                    }
                    else
                    {
                        SoundManager.playNotAllowedSound();
                    }
                }
            }
            else if (iss.wasLeftKDLR(gameTime))
            {
                if (cursorI == -1)
                {
                    // this should never happen, but let's be safe
                    SoundManager.playNotAllowedSound();
                }
                else
                {
                    // From index 0 this reaches -1, selecting Back. From the random column it may
                    // land on a locked index, so it is clamped to the row's greatest unlocked
                    // index.
                    --cursorI;
                    int pi = game.Player.greatestUnlockedPuzzle(cursorJ);
                    if (pi < cursorI)
                    {
                        cursorI = pi;
                    }
                    SoundManager.playCursorMoveSound();
                }
            }
            else if (iss.wasRightKDLR(gameTime))
            {
                if (cursorI == Puzzle.PI_GENERATE_RANDOM)
                {
                    // right most
                    SoundManager.playNotAllowedSound();
                }
                else if (game.Player.isPuzzleUnlocked(cursorJ, cursorI + 1))
                {
                    ++cursorI;
                    SoundManager.playCursorMoveSound();
                }
                else if (game.Player.isPuzzleUnlocked(cursorJ, 4))
                {
                    // The next index is locked, but if index 4 of this row is unlocked (the same
                    // test draw uses to show the random box), the cursor skips straight to the
                    // random column.
                    cursorI = Puzzle.PI_GENERATE_RANDOM;
                    SoundManager.playCursorMoveSound();
                }
                else if (cursorI == -1)
                {
                    // this should never happen, but let's be safe
                    cursorI = 0;
                    // With cursorI still -1 here, neither index 0 nor index 4 of the row was
                    // unlocked, so the cursor resets to the first puzzle of the smallest size.
                    cursorJ = 0;
                    SoundManager.playCursorMoveSound();
                }
                else
                {
                    SoundManager.playNotAllowedSound();
                }
            }
            else if (iss.wasA())
            {
                if (cursorI == -1)
                {
                    // A on Back returns to the main menu, as B does from anywhere on the grid.
                    game.moveToScreen("MainMenu");
                }
                else if (cursorI == Puzzle.PI_GENERATE_RANDOM)
                {
                    // The random column opens the teleport dialog for this size instead of
                    // starting a puzzle.
                    teleportDialogIndex = cursorJ;
                    SoundManager.playHideShowSound();
                }
                else if (game.Player.isPuzzleUnlocked(cursorJ, cursorI))
                {
                    // Regular puzzles start with zero teleports; in this screen only the dialog
                    // path supplies a count.
                    initAndMoveToPuzzle(cursorJ, cursorI, 0);
                }
                else
                {
                    SoundManager.playNotAllowedSound();
                }
            }
            else if (iss.wasB())
            {                
                game.moveToScreen("MainMenu");
            }
            else if (iss.wasY())
            {
                game.showMarketPlace();
            }
        }

        public override void draw(GameTime gameTime, SpriteBatch spriteBatch, int offset)
        {
            game.drawTrialLogoIfTrial(gameTime, offset);

            // The offset shifts the whole screen horizontally; every x position below is measured
            // from cx.
            int cx = game.CentreX + offset;

            int startY = LaserLogicGame.SAFE_Y + 110;

            if (game.Player != null)
            {
                game.Player.draw(spriteBatch, game.GamerFont, cx + Player.PLAYER_FROM_CENTRE_X, Player.PLAYER_Y);
            }

            spriteBatch.Draw(t2dSinglePlayer, new Vector2(cx - t2dSinglePlayer.Width / 2, startY -
                23 - t2dSinglePlayer.Height), Color.White);

            DrawHelper.drawBorderSquares(spriteBatch, cx - 288, startY - 18,
                36, 31, Background.T2DBackground);

            // Size labels are stacked V_GAP (116) pixels apart, lining up with the box rows drawn
            // below.
            spriteBatch.Draw(t2dLevel6x6, new Vector2(cx - t2dLevel6x6.Width / 2, startY), Color.White);
            spriteBatch.Draw(t2dLevel8x8, new Vector2(cx - t2dLevel8x8.Width / 2, startY + V_GAP), Color.White);
            spriteBatch.Draw(t2dLevel10x10, new Vector2(cx - t2dLevel10x10.Width / 2, startY + 2 * V_GAP), Color.White);
            spriteBatch.Draw(t2dLevel12x12, new Vector2(cx - t2dLevel12x12.Width / 2, startY + 3 * V_GAP), Color.White);

            Texture2D t2dP;

            Texture2D t2dBeamH = game.T2DBeamHorizontal;
            int beamHeight = t2dBeamH.Height;
            int beamHeightHalf = beamHeight / 2;
            int puzzleHeightHalf = t2dPuzzleBox[0].Height / 2;
            int greatestUnlocked;
            for (int y = Puzzle.PSI_6X6; y <= Puzzle.PSI_12X12; ++y)
            {
                greatestUnlocked = 0;
                if (game.Player != null)
                {
                    greatestUnlocked = game.Player.greatestUnlockedPuzzle(y);
                }
                // A horizontal beam runs through the vertical middle of each box row and spans
                // greatestUnlocked * H_GAP pixels, so 3 gives 168 and the beam grows with
                // progress. Without a player it has zero width.
                spriteBatch.Draw(t2dBeamH,
                    new Rectangle(cx - X_START + 50, startY + Y_START + y * V_GAP + puzzleHeightHalf - beamHeightHalf, greatestUnlocked * H_GAP, beamHeight),
                    Color.White);


                for (int x = 0; x < Puzzle.PI_GENERATE_RANDOM; ++x)
                {
                    // Shows the locked image unless the player has unlocked this index, and the
                    // selected variant when the cursor is on it.
                    t2dP = t2dPuzzleLocked;
                    if (game.Player != null && game.Player.isPuzzleUnlocked(y, x))
                    {
                        if (cursorI == x && cursorJ == y)
                        {
                            t2dP = t2dPuzzleBoxSelected[x];
                        }
                        else
                        {
                            t2dP = t2dPuzzleBox[x];
                        }
                    }
                    spriteBatch.Draw(t2dP, new Vector2(cx - X_START + H_GAP * x,
                        startY + Y_START + V_GAP * y), Color.White);
                }
                t2dP = t2dPuzzleLocked;
                // The random box needs index 4 of the row unlocked and always shows as locked in
                // trial mode. It sits 10 pixels further right than the regular spacing.
                if (game.Player != null && !Guide.IsTrialMode && game.Player.isPuzzleUnlocked(y, 4))
                {
                    if (cursorI == Puzzle.PI_GENERATE_RANDOM && cursorJ == y)
                    {
                        t2dP = t2dPuzzleRandomSelected;
                    }
                    else
                    {
                        t2dP = t2dPuzzleRandom;
                    }
                }
                spriteBatch.Draw(t2dP, new Vector2(cx - X_START + H_GAP * Puzzle.PI_GENERATE_RANDOM + 10,
                    startY + Y_START + V_GAP * y), Color.White);
            }

            t2dP = t2dBack;
            if (cursorI == -1)
            {
                t2dP = t2dBackSelected;
            }
            // Back sits 38 pixels left of the grid, level with the 12x12 row.
            int backX = cx - X_START - 38 - t2dP.Width;
            int backY = startY + Y_START + 3 * V_GAP - 5;
            spriteBatch.Draw(t2dP, new Vector2(backX, backY), Color.White);

            if (teleportDialogIndex != -1)
            {
                // The dialog is positioned from the top row: 6x6 uses -V_GAP / 2 = -58, 8x8 uses
                // 0, and 10x10 and 12x12 both use +58.
                int yOffset = -V_GAP / 2;
                if (teleportDialogIndex == Puzzle.PSI_8X8)
                {
                    yOffset = 0;
                }
                if (teleportDialogIndex == Puzzle.PSI_10X10)
                {
                    yOffset = V_GAP / 2;
                }
                if (teleportDialogIndex == Puzzle.PSI_12X12)
                {
                    yOffset = V_GAP / 2;
                }
                game.getTeleportDialog(teleportDialogIndex).draw(spriteBatch, cx - X_START + H_GAP * Puzzle.PI_GENERATE_RANDOM + 10,
                    startY + Y_START + yOffset, game);
            }
            else
            {
                // draw cursor

                int curX = cx - X_START + cursorI * H_GAP + 30;
                // The cursor point sits inside the selected box; for example, index 2 on row 1 is
                // drawn at cx - 120 and startY + 184.
                int curY = startY + Y_START + cursorJ * V_GAP + 20;

                if (cursorI == Puzzle.PI_GENERATE_RANDOM)
                {
                    // Matches the extra 10 pixels the random box is drawn with.
                    curX += 10;
                }
                else if (cursorI == -1)
                {
                    // On Back, the cursor is positioned from the Back image's width and the 12x12
                    // row instead of the grid spacing.
                    curX = cx - X_START - t2dBack.Width / 2;
                    curY = startY + Y_START + 3 * V_GAP + 18;
                }

                spriteBatch.Draw(game.T2DCursorPoint[0], new Vector2(curX, curY), Color.White);
            }
        }

        public override void resetScreen()
        {
            // Clearing both cursors makes the next update treat the screen as freshly entered and
            // place the cursor again.
            teleportDialogIndex = -1;

            cursorI = -1;
            cursorJ = -1;
        }

        private void initAndMoveToPuzzle(int psi, int pi, int nTP)
        {
            // The dialog index is cleared before leaving, so the screen comes back without a
            // teleport dialog open.
            game.initNewPuzzle(psi, pi, nTP);
            game.setLevelPuzzleGraphics(psi, pi);
            teleportDialogIndex = -1;
            game.moveToScreen("Play");
        }
        

    }
}
