/*
 * Runs a scripted, paged tutorial over one hard-coded 4x4 puzzle, drawing the board, hint markers,
 * button prompts and a block of explanatory text. Each press of A runs the branch of
 * moveToNextPage for the current page, which sets hints and text right away and queues
 * TutorialStep objects for the scripted demo moves. update runs the step at the front of that
 * queue each call and drops it once it reports it has finished. Next can't be pressed while steps
 * are queued, so each page's demo always finishes before the next page's script is queued. The
 * cursor is only reset on page 4, so each later demo starts wherever the one before left it.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace LaserLogic
{
    /// <summary>
    /// A game screen whose state is the puzzle, the hint markers, the page counter and the step
    /// queue; resetTutorial rebuilds all of it and moveToNextPage changes it one page at a time.
    /// </summary>
    public class ScreenTutorial : ScreenBaseClass
    {
        /// <summary>
        /// The owning game, used for box size, fonts, button textures, clue graphics and to switch
        /// screens.
        /// </summary>
        private LaserLogicGame game;

        /// <summary>
        /// Static, so one texture is shared by every instance; loadContent must set it before draw
        /// renders a puzzle, because each grid line is this texture stretched to a 1-pixel-wide
        /// rectangle.
        /// </summary>
        private static Texture2D t2dWhite;

        /// <summary>
        /// Null until the first update or resetScreen; draw skips the board while it is null, and
        /// update builds it on demand.
        /// </summary>
        private Puzzle puzzle;
        /// <summary>
        /// The five clues of the tutorial puzzle, built with their solution lengths in
        /// resetTutorial.
        /// </summary>
        private NumberClue nc1;
        private NumberClue nc2;
        private NumberClue nc3;
        private NumberClue nc4;
        private NumberClue nc5;

        /// <summary>
        /// Square the hint ring is drawn on, or null for no ring; each page branch either sets it
        /// or clears it, and a page that does neither keeps the one before.
        /// </summary>
        private ColRow hintRingPosition;
        /// <summary>
        /// Direction and squares for the hint line, or null for none; it is set and cleared in step
        /// with hintRingPosition.
        /// </summary>
        private DirectionAndSquares hintLineDandS;

        /// <summary>
        /// Passed to TutorialStepWait between the fast demo moves on page 1; 60 * 2 = 120.
        /// </summary>
        private int WAIT_QUICK = 60 * 2;
        /// <summary>
        /// Passed to TutorialStepWait between the slower demo moves of pages 4 onward; 60 * 7 + 30
        /// = 450, nearly four times WAIT_QUICK.
        /// </summary>
        private int WAIT_NORMAL = 60 * 7 + 30;
        /// <summary>
        /// Number of the next branch moveToNextPage will run, and the number shown in the page
        /// label; it runs from 1 after a reset up to NUMBER_PAGES.
        /// </summary>
        private int currentPage;
        /// <summary>
        /// The last page; once currentPage reaches 22 the Next prompt is hidden and A does nothing,
        /// so no branch numbered 22 is ever run.
        /// </summary>
        private static int NUMBER_PAGES = 22;
        /// <summary>
        /// FIFO queue of scripted actions; only element 0 is run, and it is removed once its doStep
        /// returns true.
        /// </summary>
        private List<TutorialStep> tutorialSteps;

        /// <summary>
        /// Only stores the game and makes an empty queue; the puzzle and page state are built later
        /// by resetTutorial.
        /// </summary>
        public ScreenTutorial(LaserLogicGame g)
        {
            game = g;

            tutorialSteps = new List<TutorialStep>();

            emptyText = new string[0];
        }

        /// <summary>
        /// Keeps the white texture used for the grid lines.
        /// </summary>
        public void loadContent(ContentManager Content, Texture2D w)
        {
            t2dWhite = w;

        }

        /// <summary>
        /// Read-only access to the tutorial puzzle, for code that is given this screen, such as the
        /// steps that update passes it to.
        /// </summary>
        public Puzzle Puzzle
        {
            get { return puzzle; }
        }

        private string[] text;
        /// <summary>
        /// Write-only so code holding this screen can swap the lines drawn under the page label;
        /// draw skips the block while it is null.
        /// </summary>
        public string[] Text
        {
            set { text = value; }
        }

        private bool showCursor;
        /// <summary>
        /// Write-only flag passed to puzzle.draw to show or hide the cursor; resetTutorial starts
        /// it false.
        /// </summary>
        public bool ShowCursor
        {
            set { showCursor = value; }
        }


        private string[] emptyText;


        /// <summary>
        /// Runs at most one queued step per call, then handles input; the steps run before input is
        /// read, so on the call where the last step finishes A can already advance.
        /// </summary>
        public override void update(GameTime gameTime, InputStates iss)
        {
            // Builds the puzzle on the first update, in case resetScreen has not run yet.
            if (puzzle == null)
            {
                resetTutorial();
            }

            // A step that finishes at once still uses one update; a script of N such steps takes
            // at least N calls to drain.
            if (tutorialSteps.Count > 0)
            {
                TutorialStep ts = tutorialSteps[0];
                bool finishedTutorialStep = ts.doStep(gameTime, this);
                if (finishedTutorialStep)
                {
                    // Removing only after doStep returns true lets a step such as a wait run over
                    // many updates.
                    this.tutorialSteps.RemoveAt(0);
                }
            }


            // A, B and Y are checked in that order, and only the first that was pressed is handled
            // in a call.
            if (iss.wasA())
            {
                // The same test draw uses to show the Next prompt, so A only works when the prompt
                // is shown; it stops a new page from being queued on top of a running demo.
                if (currentPage != NUMBER_PAGES && this.tutorialSteps.Count == 0)
                {
                    moveToNextPage();
                    SoundManager.playChangeOptionSound();
                }
            }
            else if (iss.wasB())
            {
                // Leaves without resetting, so any queued steps and the current page are kept
                // until resetScreen or a new puzzle build.
                game.moveToScreen("MainMenu");
            }
            else if (iss.wasY())
            {
                // Available on every page, even while a demo is running.
                game.showMarketPlace();
            }
        }

        /// <summary>
        /// Draws the board and hints on the left, the Next and Main Menu prompts under them, and
        /// the page label and text on the right; offset moves everything sideways and is also
        /// handed to puzzle.draw and the hint helpers so they shift with it.
        /// </summary>
        public override void draw(GameTime gameTime, SpriteBatch spriteBatch, int offset)
        {
            int x = LaserLogicGame.SAFE_X + offset;
            int y = LaserLogicGame.SAFE_Y;

            if (puzzle!=null)
            {
                // Side of the grid in pixels, four boxes wide; with a BoxSize of 64 it is 256.
                int dim = game.BoxSize * 4;
                // The 64-box example gives border = 2 + 256 / 16 = 18, passed as both of the last
                // two arguments so the backing is square, drawn 16 pixels up and left of the grid.
                int border = 2 + (dim / 16);
                DrawHelper.drawBorderSquares(spriteBatch, x - 16, y - 16, border, border, Background.T2DBackground);

                Color gridCol = Color.Gray;
                // The <= draws Cols + 1 vertical lines so both outer edges get one; a 4-column
                // grid gets 5 lines, at 0, BoxSize, ..., 4 * BoxSize.
                for (int col = 0; col <= puzzle.Cols; col++)
                {
                    spriteBatch.Draw(t2dWhite, new Rectangle(x + game.BoxSize * col, y, 1, dim), gridCol);
                }
                // As with the columns, Rows + 1 horizontal lines, each dim pixels long.
                for (int row = 0; row <= puzzle.Rows; row++)
                {
                    spriteBatch.Draw(t2dWhite, new Rectangle(x, y + game.BoxSize * row, dim, 1), gridCol);
                }


                // The clue graphic is chosen by the puzzle's size index, not by its column and row
                // counts.
                Texture2D t2dClues = game.getClueGraphic(puzzle.PuzzleSizeIndex);
                puzzle.draw(spriteBatch, gameTime, t2dClues, offset, showCursor);

            }

            // Drawn after the puzzle so the ring sits on top of the board.
            if (hintRingPosition != null)
            {
                HintRing.draw(spriteBatch, game, hintRingPosition.Col, hintRingPosition.Row, offset);
            }
            // Gets gameTime as well, unlike the ring.
            if (hintLineDandS != null)
            {
                HintLine.drawHintLine(spriteBatch, game, gameTime, hintLineDandS.Direction, hintLineDandS.Squares, offset);
            }

            // Moves below the board area to the button prompts, 430 pixels under SAFE_Y.
            y += 430;
            int indentX = 20;

            // Shown only when A would work in update; hidden while a demo runs and on the last
            // page.
            if (currentPage != NUMBER_PAGES && this.tutorialSteps.Count == 0)
            {
                DrawHelper.drawButtonString(spriteBatch, game.Font, game.T2DButtonA, "Next", x + indentX, y, Color.White);
            }
            y += 50;
            // Always drawn, 50 pixels under the Next slot even when Next is hidden, so it never
            // moves.
            DrawHelper.drawButtonString(spriteBatch, game.Font, game.T2DButtonB, "Main Menu", x + indentX, y, Color.White);

            // The right-hand column starts 420 pixels from SAFE_X; the label is drawn 150 further
            // right, and the text block starts 66 pixels under the label.
            int xPageInfo = 420;
            x = LaserLogicGame.SAFE_X + xPageInfo + offset;
            y = LaserLogicGame.SAFE_Y + 20;
            // currentPage has already been incremented past the branch just run, so pressing A on
            // the welcome page runs branch 1 and the label reads "Tutorial Step 2 of 22".
            spriteBatch.DrawString(game.Font, "Tutorial Step " + currentPage + " of " + NUMBER_PAGES, new Vector2(x + 150, y), Color.Gold);
            y += 66;

            if (text != null)
            {
                for (int line = 0; line < text.Length; line++)
                {
                    spriteBatch.DrawString(game.Font, text[line], new Vector2(x, y), Color.White);
                    y += 44;
                }
            }
        }

        /// <summary>
        /// Restarts the tutorial from the welcome page each time it is called.
        /// </summary>
        public override void resetScreen()
        {
            resetTutorial();
        }

        /// <summary>
        /// Rebuilds the puzzle and clues, rewinds to page 1, clears the hints and drops any queued
        /// steps, so a reset during a demo stops it.
        /// </summary>
        private void resetTutorial()
        {
            // The tutorial text calls this a 4x4 puzzle; the size index only picks the clue
            // graphic in draw.
            puzzle = new Puzzle(Puzzle.PSI_6X6, 4, 4, game);
            // Clues are given as (col, row), as the ColRow hints use, and each direction gets its
            // solution length: (1,0) totals 1, (3,0) totals 2, (0,1) and (0,2) total 3, (2,3)
            // totals 2. The 11 added together equal the 16 − 5 squares not holding a clue, and the
            // MoveSelected steps of pages 4 to 21 make exactly these 11 single-square moves. A
            // length changed here means the scripts and texts must change too.
            nc1 = new NumberClue(NumberClueCreationMethod.cmHardCoded, 1, 0, puzzle);
            nc1.addSolutionLengthAndExtend(NumberClueSelection.LeftLine, 0, puzzle);
            nc1.addSolutionLengthAndExtend(NumberClueSelection.RightLine, 1, puzzle);
            nc1.addSolutionLengthAndExtend(NumberClueSelection.UpLine, 0, puzzle);
            nc1.addSolutionLengthAndExtend(NumberClueSelection.DownLine, 0, puzzle);
            nc2 = new NumberClue(NumberClueCreationMethod.cmHardCoded, 3, 0, puzzle);
            nc2.addSolutionLengthAndExtend(NumberClueSelection.LeftLine, 0, puzzle);
            nc2.addSolutionLengthAndExtend(NumberClueSelection.RightLine, 0, puzzle);
            nc2.addSolutionLengthAndExtend(NumberClueSelection.UpLine, 0, puzzle);
            nc2.addSolutionLengthAndExtend(NumberClueSelection.DownLine, 2, puzzle);
            nc3 = new NumberClue(NumberClueCreationMethod.cmHardCoded, 0, 1, puzzle);
            nc3.addSolutionLengthAndExtend(NumberClueSelection.LeftLine, 0, puzzle);
            nc3.addSolutionLengthAndExtend(NumberClueSelection.RightLine, 2, puzzle);
            nc3.addSolutionLengthAndExtend(NumberClueSelection.UpLine, 1, puzzle);
            nc3.addSolutionLengthAndExtend(NumberClueSelection.DownLine, 0, puzzle);
            nc4 = new NumberClue(NumberClueCreationMethod.cmHardCoded, 0, 2, puzzle);
            nc4.addSolutionLengthAndExtend(NumberClueSelection.LeftLine, 0, puzzle);
            nc4.addSolutionLengthAndExtend(NumberClueSelection.RightLine, 2, puzzle);
            nc4.addSolutionLengthAndExtend(NumberClueSelection.UpLine, 0, puzzle);
            nc4.addSolutionLengthAndExtend(NumberClueSelection.DownLine, 1, puzzle);
            nc5 = new NumberClue(NumberClueCreationMethod.cmHardCoded, 2, 3, puzzle);
            nc5.addSolutionLengthAndExtend(NumberClueSelection.LeftLine, 1, puzzle);
            nc5.addSolutionLengthAndExtend(NumberClueSelection.RightLine, 1, puzzle);
            nc5.addSolutionLengthAndExtend(NumberClueSelection.UpLine, 0, puzzle);
            nc5.addSolutionLengthAndExtend(NumberClueSelection.DownLine, 0, puzzle);

            // Runs after all five clues are built, so every one is returned to its starting state
            // before play; page 2 calls it again to undo the page-1 demo.
            puzzle.retractAllClues();

            // Page 1 is the welcome text set below; the first A press runs the page-1 branch.
            currentPage = 1;
            hintRingPosition = null;
            hintLineDandS = null;

            // A new list, not a cleared one, so no queued step survives the reset.
            tutorialSteps = new List<TutorialStep>();
            // Shown straight away, before any step has run.
            text = new string[]{  "Welcome!",
                "",
                "A puzzle is made up of clues. Each",                
                "clue has a number which indicates the",
                "sum of the length of the lasers that",
                "come out of that clue.",
                "",
                "The aim is to fully extend all lasers.",
                "",
               "Each puzzle has a single unique",
            "solution."
            };

            // Hidden until a script turns it on with TutorialStepSetCursorVisibility.
            showCursor = false;

        }

        /// <summary>
        /// Runs the branch for currentPage, then increments it. Branches that show a demo put the
        /// "now makes that move" text up at once, queue cursor moves with waits between them, hide
        /// the cursor, and end with a TutorialStepReplaceText so the closing text appears only
        /// after the last move. Branches that only explain set hints and text and queue nothing.
        /// </summary>
        private void moveToNextPage()
        {
            // A fast demo of the whole solution using WAIT_QUICK; it makes the same 11
            // single-square moves as the slower pages after it, and page 2 undoes them with
            // retractAllClues.
            if (currentPage == 1)
            {
                string[] t1 = new string[] {
                "Here is this 4x4 puzzle being solved",
                "at high speed..." };
                // Queued rather than assigned, so the welcome text stays until this step runs on
                // the next update.
                this.tutorialSteps.Add(new TutorialStepReplaceText(t1));
                this.tutorialSteps.Add(new TutorialStepSetCursorVisibility(true));
                // The one long wait in this demo, giving time to read the new text before the
                // moves start.
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));
                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.RightLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.RightLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.DownLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.DownLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.DownLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepMoveSelected(NumberClueSelection.LeftLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepUnSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.RightLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepMoveSelected(NumberClueSelection.RightLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepUnSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.UpLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.UpLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.UpLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepMoveSelected(NumberClueSelection.DownLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepUnSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.LeftLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.LeftLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.LeftLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepMoveSelected(NumberClueSelection.UpLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepUnSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.DownLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepMoveSelected(NumberClueSelection.RightLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepMoveSelected(NumberClueSelection.RightLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepUnSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.UpLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.LeftLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepMoveSelected(NumberClueSelection.RightLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepUnSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.RightLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.DownLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepMoveSelected(NumberClueSelection.DownLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepUnSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.LeftLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.LeftLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.LeftLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepMoveSelected(NumberClueSelection.DownLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepUnSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.UpLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepMoveSelected(NumberClueSelection.RightLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepMoveSelected(NumberClueSelection.RightLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));

                this.tutorialSteps.Add(new TutorialStepUnSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_QUICK));
                // The cursor is hidden before the closing text, so the board is shown without it
                // while the player reads.
                this.tutorialSteps.Add(new TutorialStepSetCursorVisibility(false));

                string[] t2 = new string[] {
                "Don't worry. You weren't expected to",
                "follow that.",
                "",
                "Instead, it is worth seeing a completed",
                "puzzle, to see what you are aiming at." };
                this.tutorialSteps.Add(new TutorialStepReplaceText(t2));
            }
            else if (currentPage == 2)
            {
                // Undoes the page-1 demo; the cursor is not moved here, and page 4 resets it
                // before its script.
                puzzle.retractAllClues();
                text = new string[] {
                "The puzzle is back to its initial state",
                "",
                "Let's consider the first of the two",
                "basic deductions that are needed to",
                "solve Laser Logic puzzles.",
                "",
                "The first deduction is where a square",
                "is only reachable by one laser." };
            }

            else if (currentPage == 3)
            {
                // Ring on (1,3); the line runs from the clue at (2,3) one square left into it.
                this.hintRingPosition = new ColRow(1, 3);
                List<ColRow> squares1 = new List<ColRow>();
                squares1.Add(new ColRow(2, 3));
                squares1.Add(new ColRow(1, 3));
                this.hintLineDandS = new DirectionAndSquares(NumberClueSelection.LeftLine, squares1);


                text = new string[] {
                "The highlighted square is only",
                "reachable by one clue, as shown by",
                "the arrows.",
                "",
                "So you would extend the laser from",
                "that clue to that square.",
                "",
                "This is done by selecting the clue and",
                "moving left with the left thumbstick",
                "or D-Pad. Use the right thumbstick to",
                "select and move in a single action." };
            }

            else if (currentPage == 4)
            {
                // The page-1 demo left the cursor elsewhere, so it is put back at (0,0) for this
                // script: right twice, down three times reaches the clue at (2,3). Every later
                // demo starts from where the one before it stopped.
                this.puzzle.Cursor.Col = 0;
                this.puzzle.Cursor.Row = 0;

                this.hintRingPosition = null;
                this.hintLineDandS = null;
                text = new string[] {
                "The tutorial now makes that move..." };

                this.tutorialSteps.Add(new TutorialStepSetCursorVisibility(true));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.RightLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.RightLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.DownLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.DownLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.DownLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepMoveSelected(NumberClueSelection.LeftLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepUnSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));
                this.tutorialSteps.Add(new TutorialStepSetCursorVisibility(false));

                // The clue at (2,3) started at 2 (1 left + 1 right); after the one move left it
                // shows 1.
                string[] t4 = new string[]{  "Notice how the number of the clue",                
                "has gone from 2 to 1. The laser",
                "extended by 1, so the clue has 1",
                "less extension available now."
                };
                this.tutorialSteps.Add(new TutorialStepReplaceText(t4));
            }


            else if (currentPage == 5)
            {
                // Ring on (3,3); the line runs from the same clue at (2,3) one square right.
                this.hintRingPosition = new ColRow(3, 3);
                List<ColRow> squares1 = new List<ColRow>();
                squares1.Add(new ColRow(2, 3));
                squares1.Add(new ColRow(3, 3));
                this.hintLineDandS = new DirectionAndSquares(NumberClueSelection.RightLine, squares1);


                text = new string[]{  "Using the same deductive process we",                
                "see that the highlighted square is only",
                "reachable by one clue, as shown by",
                "the arrows.",
                "",
                "The tutorial will now extend the laser",
                "from that clue to that square."
                };
            }

            else if (currentPage == 6)
            {
                this.hintRingPosition = null;
                this.hintLineDandS = null;
                text = new string[] {
                "The tutorial now makes that move..." };
                // No cursor reset: this script starts where page 4 left the cursor.
                this.tutorialSteps.Add(new TutorialStepSetCursorVisibility(true));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));
                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.RightLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepMoveSelected(NumberClueSelection.RightLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepUnSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));
                this.tutorialSteps.Add(new TutorialStepSetCursorVisibility(false));

                // After this page's move the clue at (2,3) has used both of its 2 squares.
                string[] t6 = new string[] {
                "This clue is used up and so its lasers",
                "cannot extend any further.",
                "",
                "We now introduce the second of the",
                "two basic deductions.",
                "",
                "The in-game hint system refers to",
                "this deduction as \"a laser must extend\"" };
                this.tutorialSteps.Add(new TutorialStepReplaceText(t6));
            }

            else if (currentPage == 7)
            {
                // Ring on the clue at (3,0), which totals 2. Worked through: up and right give 0
                // on the board's edge, left gives at most 1 because (1,0) holds a clue, so 2 − 1 =
                // 1 must go down.
                this.hintRingPosition = new ColRow(3, 0);
                List<ColRow> squares1 = new List<ColRow>();
                squares1.Add(new ColRow(3, 0));
                squares1.Add(new ColRow(3, 1));
                this.hintLineDandS = new DirectionAndSquares(NumberClueSelection.DownLine, squares1);


                text = new string[]{  "The highlighted clue must extend its",                
                "lasers exactly 2 squares in total.",
                "",
                "However, as it cannot extend up or",
                "right, and as it can extend left by at",
                "most 1 square, then we can deduce",
                "that is must extend at least 1 square",
                "down."
                };
            }

            else if (currentPage == 8)
            {
                // Only the text changes; the ring and line from page 7 stay up.
                text = new string[] {
                "To state this deduction in a more",
                "general way:",
                "",
                "If extending the lasers as far as possible",
                "in three directions does not fully use",
                "a clue's length then the laser must",
                "extend in the fourth direction by the",
                "remaining amount.",
                "",
                "You may need to think about that",
                "before it comes clear." };
            }

            else if (currentPage == 9)
            {
                // Clears the page-7 hints, which page 8 kept, before the demo.
                this.hintRingPosition = null;
                this.hintLineDandS = null;
                text = new string[] {
                "The tutorial now makes that move..." };
                this.tutorialSteps.Add(new TutorialStepSetCursorVisibility(true));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.UpLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.UpLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.UpLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepMoveSelected(NumberClueSelection.DownLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepUnSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));
                this.tutorialSteps.Add(new TutorialStepSetCursorVisibility(false));

                string[] t9 = new string[] {
                "The rest of the puzzle can be solved",
                "by using these two deductions." };
                this.tutorialSteps.Add(new TutorialStepReplaceText(t9));
            }


            else if (currentPage == 10)
            {
                // Ring on the clue at (0,1), which totals 3 (1 up + 2 right); the line runs up to
                // (0,0).
                this.hintRingPosition = new ColRow(0, 1);
                List<ColRow> squares1 = new List<ColRow>();
                squares1.Add(new ColRow(0, 1));
                squares1.Add(new ColRow(0, 0));
                this.hintLineDandS = new DirectionAndSquares(NumberClueSelection.UpLine, squares1);

                text = new string[] {
                "This laser must extend here."};
                
            }

            else if (currentPage == 11)
            {
                this.hintRingPosition = null;
                this.hintLineDandS = null;
                text = new string[] {
                "The tutorial now makes that move..." };
                this.tutorialSteps.Add(new TutorialStepSetCursorVisibility(true));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.LeftLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.LeftLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.LeftLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepMoveSelected(NumberClueSelection.UpLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepUnSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));
                this.tutorialSteps.Add(new TutorialStepSetCursorVisibility(false));

                string[] t11 = new string[] {
                "Press A for the next step." };
                this.tutorialSteps.Add(new TutorialStepReplaceText(t11));
            }

            else if (currentPage == 12)
            {
                // Same clue at (0,1), now with 2 left of its 3; the line runs right through (1,1)
                // to (2,1), matching its 2 right.
                this.hintRingPosition = new ColRow(0, 1);
                List<ColRow> squares1 = new List<ColRow>();
                squares1.Add(new ColRow(0, 1));
                squares1.Add(new ColRow(1, 1));
                squares1.Add(new ColRow(2, 1));
                this.hintLineDandS = new DirectionAndSquares(NumberClueSelection.RightLine, squares1);

                text = new string[] {
                "This laser must extend here (and that",
                "square is only reachable by this laser)."};
            }
            else if (currentPage == 13)
            {
                this.hintRingPosition = null;
                this.hintLineDandS = null;
                text = new string[] {
                "The tutorial now makes that move..." };
                this.tutorialSteps.Add(new TutorialStepSetCursorVisibility(true));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.DownLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepMoveSelected(NumberClueSelection.RightLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepMoveSelected(NumberClueSelection.RightLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepUnSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));
                this.tutorialSteps.Add(new TutorialStepSetCursorVisibility(false));

                string[] t13 = new string[] {
                "Press A for the next step." };
                this.tutorialSteps.Add(new TutorialStepReplaceText(t13));
            }



            else if (currentPage == 14)
            {
                // Ring on the clue at (1,0), total 1; the line runs right into (2,0).
                this.hintRingPosition = new ColRow(1, 0);
                List<ColRow> squares1 = new List<ColRow>();
                squares1.Add(new ColRow(1, 0));
                squares1.Add(new ColRow(2, 0));
                this.hintLineDandS = new DirectionAndSquares(NumberClueSelection.RightLine, squares1);

                text = new string[] {
                "This laser must extend here."};
            }


            else if (currentPage == 15)
            {
                this.hintRingPosition = null;
                this.hintLineDandS = null;
                text = new string[] {
                "The tutorial now makes that move..." };
                this.tutorialSteps.Add(new TutorialStepSetCursorVisibility(true));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.UpLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.LeftLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepMoveSelected(NumberClueSelection.RightLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepUnSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));
                this.tutorialSteps.Add(new TutorialStepSetCursorVisibility(false));

                string[] t15 = new string[] {
                "Press A for the next step." };
                this.tutorialSteps.Add(new TutorialStepReplaceText(t15));
            }



            else if (currentPage == 16)
            {
                // Ring on (3,1), the square reached by the laser from (3,0) on page 9, not the
                // clue; the line runs down to (3,2), the last 1 of that clue's 2.
                this.hintRingPosition = new ColRow(3, 1);
                List<ColRow> squares1 = new List<ColRow>();
                squares1.Add(new ColRow(3, 1));
                squares1.Add(new ColRow(3, 2));
                this.hintLineDandS = new DirectionAndSquares(NumberClueSelection.DownLine, squares1);

                text = new string[] {
                "This laser must extend here."};
            }

            else if (currentPage == 17)
            {
                this.hintRingPosition = null;
                this.hintLineDandS = null;
                text = new string[] {
                "The tutorial now makes that move..." };
                this.tutorialSteps.Add(new TutorialStepSetCursorVisibility(true));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.RightLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.DownLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepMoveSelected(NumberClueSelection.DownLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepUnSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));
                this.tutorialSteps.Add(new TutorialStepSetCursorVisibility(false));

                string[] t17 = new string[] {
                "Press A for the next step." };
                this.tutorialSteps.Add(new TutorialStepReplaceText(t17));
            }


            else if (currentPage == 18)
            {
                // Ring on the clue at (0,2), which totals 3; the line runs down to (0,3), its 1
                // down.
                this.hintRingPosition = new ColRow(0, 2);
                List<ColRow> squares1 = new List<ColRow>();
                squares1.Add(new ColRow(0, 2));
                squares1.Add(new ColRow(0, 3));
                this.hintLineDandS = new DirectionAndSquares(NumberClueSelection.DownLine, squares1);

                text = new string[] {
                "This laser must extend here (and that" ,
                "square is only reachable by this laser)."};
            }

            else if (currentPage == 19)
            {
                this.hintRingPosition = null;
                this.hintLineDandS = null;
                text = new string[] {
                "The tutorial now makes that move..." };
                this.tutorialSteps.Add(new TutorialStepSetCursorVisibility(true));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.LeftLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.LeftLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.LeftLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepMoveSelected(NumberClueSelection.DownLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepUnSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));
                this.tutorialSteps.Add(new TutorialStepSetCursorVisibility(false));

                string[] t19 = new string[] {
                "Press A for the next step." };
                this.tutorialSteps.Add(new TutorialStepReplaceText(t19));
            }

            else if (currentPage == 20)
            {
                // Same clue at (0,2); the line runs right through (1,2) to (2,2), its remaining 2.
                this.hintRingPosition = new ColRow(0, 2);
                List<ColRow> squares1 = new List<ColRow>();
                squares1.Add(new ColRow(0, 2));
                squares1.Add(new ColRow(1, 2));
                squares1.Add(new ColRow(2, 2));
                this.hintLineDandS = new DirectionAndSquares(NumberClueSelection.RightLine, squares1);

                text = new string[] {
                "This laser must extend here (and that" ,
                "square is only reachable by this laser)."};
            }

            else if (currentPage == 21)
            {
                this.hintRingPosition = null;
                this.hintLineDandS = null;
                text = new string[] {
                "The tutorial now makes that move..." };
                // The last script; once it drains, currentPage is already 22, so no Next prompt
                // appears and only B and Y respond.
                this.tutorialSteps.Add(new TutorialStepSetCursorVisibility(true));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepMoveCursor(NumberClueSelection.UpLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepMoveSelected(NumberClueSelection.RightLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepMoveSelected(NumberClueSelection.RightLine));
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));

                this.tutorialSteps.Add(new TutorialStepUnSelectClue());
                this.tutorialSteps.Add(new TutorialStepWait(WAIT_NORMAL));
                this.tutorialSteps.Add(new TutorialStepSetCursorVisibility(false));

                string[] t21 = new string[] {
                "And that is how it is done.",
                "",
                "You are on your own now.",
                "",
                "Good Luck!" };
                this.tutorialSteps.Add(new TutorialStepReplaceText(t21));

            }



            // Runs after every branch, so the label and the next A press both move on even for
            // pages whose demo is still queued.
            currentPage++;
        }


    }


}
