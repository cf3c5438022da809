/*
 * Runs the puzzle-playing screen as a state machine driven by playState, where update sends each
 * frame to one handler for the current state and draw picks its layers from the same state.
 * initNewPuzzle takes a built-in puzzle from the hard-coded tables when one exists for the size
 * and index, and otherwise starts a PuzzleGenerator that updateCreatingPuzzle polls until a puzzle
 * is ready. While playing, a fixed priority chain handles queued dialogs, paid hints and pausing
 * before input reaches the puzzle itself. Energy is spent on hints and is restored from a
 * per-index table whenever a puzzle starts or is reset. Two development states either build clues
 * by hand or run a worker thread that generates and auto-solves puzzles, and that thread shares
 * the puzzle, hint and counter fields with the draw code.
 */
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

// This is the screen where the player solves Laser Logic puzzles.

namespace LaserLogic
{
    /// <summary>
    /// One instance serves every puzzle. initNewPuzzle must run before update or draw, because both
    /// use puzzle, playState and puzzleSizeIndex without null checks in the playing states.
    /// </summary>
    internal class ScreenPlay : ScreenBaseClass
    {
        /// <summary>
        /// Length of one timed development run. The deadline is game time at the first update plus
        /// this value times 60 seconds, so 5 gives 300 seconds.
        /// </summary>
        private static int DEV_TIME_MINUTES = 5;
        /// <summary>
        /// Counts iterations of the worker loop, not puzzles. Each iteration does one step: create
        /// a puzzle, add one clue, or apply one hint. A full puzzle therefore uses many iterations.
        /// </summary>
        private static int DEV_HOW_MANY_SOLVABLE_LOOPS = -1;  // -1 = run forever, otherwise stop after so many loops
        /// <summary>
        /// When not -1, every development puzzle gets this many teleport pairs, and the statistics
        /// display stays on this index instead of rotating.
        /// </summary>
        private static int DEV_FIND_TELEPORTS = 0;

        //
        // Needed from the game.
        //
        private LaserLogicGame game;
        /// <summary>
        /// Its CursorI is moved to a newly unlocked puzzle, so the selection screen points at it
        /// when the player returns.
        /// </summary>
        private ScreenPuzzleSelection puzzleSelectionScreen;

        //
        // Data to create puzzles.
        //
        private StatePlay playState;  // creating, playing or completed puzzle, or one of the development modes
        /// <summary>
        /// Null while a puzzle is being generated. In the solvability run the worker thread
        /// replaces it with a new puzzle or sets it to null between puzzles.
        /// </summary>
        private Puzzle puzzle;
        //
        // Dialog messages.
        //
        private DialogMessage pauseDialog;
        /// <summary>
        /// Each dialog field is non-null only while that dialog waits for an answer.
        /// updatePlayingPuzzle reads its DialogResult and clears the field once the result is no
        /// longer AwaitingInput.
        /// </summary>
        private DialogMessage resetConfirmDialog;
        private DialogMessage abortConfirmDialog;
        private DialogMessage noHintEnergyDialog;
        /// <summary>
        /// While set, this blocks every later branch of updatePlayingPuzzle, including puzzle
        /// input, so only one quick help message is handled at a time.
        /// </summary>
        private DialogMessage quickHelpDialog;
        //
        // Hint at which we are looking.
        //
        private Hint hint;
        //
        // Data to create puzzles.
        //
        private int puzzleSize;
        /// <summary>
        /// Volatile because the worker thread increments these totals while draw reads them on the
        /// game thread.
        /// </summary>
        private volatile int nPuzzlesTotal;
        private volatile int nSolvableTotal;
        //
        // Temporary arrays for development use only.
        //
        private int[] nPuzzles;
        /// <summary>
        /// Statistics arrays indexed by the number of teleport pairs, from 0 up to
        /// maxNTeleportPairs. Each holds puzzleSize + 1 entries.
        /// </summary>
        private int[] nSolvable;
        private int[] nClues;
        private int[] nZeroClues;
        /// <summary>
        /// diffSum, diffCount, diffMin and diffMax collect the average difficulty of solved
        /// puzzles. Only puzzles without zero clues are counted here.
        /// </summary>
        private double[] diffSum;
        private int[] diffCount;
        private double[] diffMin;
        private double[] diffMax;
        private bool[] puzzleWritten;
        /// <summary>
        /// Index of the teleport-pair count whose statistics draw shows. It advances when
        /// countToShowLoop passes 180 frames.
        /// </summary>
        private int countToShowIndex;
        private int countToShowLoop;
        /// <summary>
        /// Pair count for the current development puzzle. It is incremented before use, so the
        /// first puzzle gets 1 pair, the count rises to maxNTeleportPairs and then wraps to 0,
        /// unless DEV_FIND_TELEPORTS pins it.
        /// </summary>
        private int nVHTeleportPairs;
        private int maxNTeleportPairs;
        /// <summary>
        /// Running totals for one auto-solved puzzle. The sum adds how many deductions were
        /// available at each hint step, and the count is the number of steps. Their ratio is the
        /// puzzle's difficulty.
        /// </summary>
        private int diffSumForThisPuzzle;
        private int diffCountForThisPuzzle;
        // Temporary variables used only by development code.
        private bool devFindHowManySolvable_CreatingClues;
        /// <summary>
        /// Set by the worker before it stops its loop. From then on draw shows this text in place
        /// of the statistics.
        /// </summary>
        private string devFindHowManySolvable_Error;
        private Thread devFindHowManySolvableRunThread;
        /// <summary>
        /// Deadline in total game seconds. devNumberOfPuzzlesAtTime stays 0 until the first frame
        /// after the deadline, which copies nPuzzlesTotal into it.
        /// </summary>
        private double devTimeLookingFor;
        private bool devTimeLookingForSet;
        private int devNumberOfPuzzlesAtTime;
        // 
        // Level and puzzle information sent from the puzzle selection screen.
        //
        private int puzzleSizeIndex;
        private int puzzleIndex;
        private int nTeleportsToCreate;
        /// <summary>
        /// What the last completion unlocked. It picks the completed-screen label and decides
        /// whether A moves on to the next puzzle or replays this one.
        /// </summary>
        private UnlockResult whatWasUnlocked;
        private Texture2D t2dLevel;
        private Texture2D t2dPuzzleNumber;
        //
        // Puzzle generation while creating is done in a separate thread.
        //
        private PuzzleGenerator puzzleGenerator;
        private AnimateWord animateGenerating;
        /// <summary>
        /// Cached width of the animated word, used to centre the word and its border box in draw.
        /// </summary>
        private int animateGeneratingWidth;

        /// <summary>
        /// Only stores references. Puzzle state is set up later by initNewPuzzle.
        /// </summary>
        public ScreenPlay(LaserLogicGame g, ScreenPuzzleSelection psp)
        {
            game = g;
            puzzleSelectionScreen = psp;
        }

        /// <summary>
        /// Load graphics Content for the game.
        /// </summary>
        public void loadContent(ContentManager Content)
        {
        }

        public void initNewPuzzle(int psi, int pi, int nTP)
        {
            // puzzleIndex has to be set before resetEnergyLevel runs below, because
            // puzzleIndex2EnergyValue reads it to choose the starting energy.
            this.puzzleSizeIndex = psi;
            this.puzzleIndex = pi;
            this.nTeleportsToCreate = nTP;
            this.puzzleSize = game.psiToPuzzleSize(psi);
            // Box size comes from the grid size and is set before the board or any puzzle is
            // drawn.
            game.setBoxSize(this.puzzleSize);
            this.resetEnergyLevel();
            //
            // Generate a puzzle and get ready to play!
            //
            this.playState = StatePlay.CreatingPuzzle;
            // playState has just been set to CreatingPuzzle, so this branch runs and the
            // development branches below run only if that assignment is changed to a development
            // state.
            if (this.playState == StatePlay.CreatingPuzzle)
            {
                // Indices that have a table entry get a fixed puzzle and go straight to play. Any
                // other index returns null and falls through to generation.
                this.puzzle = createHardCodedPuzzle(psi, pi);
                if (this.puzzle != null)
                {
                    playState = StatePlay.PlayingPuzzle;
                }
                else
                {
                    // Generation runs in the background while playState stays CreatingPuzzle. The
                    // animated word is created only here because draw uses it only in that state.
                    puzzleGenerator = new PuzzleGenerator(puzzleSizeIndex, puzzleSize, nTeleportsToCreate, game);
                    this.animateGenerating = new AnimateWord(AnimateWordWord.GENERATING, 1.8);
                    this.animateGeneratingWidth = this.animateGenerating.Width;
                }
            }
            if (this.playState == StatePlay.DevFindHowManySolvable)
            {
                // Starting with a null puzzle makes the worker's first iteration build a new
                // puzzle.
                this.puzzle = null;
                this.nVHTeleportPairs = 0;
                this.maxNTeleportPairs = this.puzzleSize;
                this.nPuzzlesTotal = 0;
                this.nSolvableTotal = 0;
                // Each array gets maxNTeleportPairs + 1 entries, so indices 0 through puzzleSize
                // are valid. For an 8x8 grid that is 9 entries, for 0 to 8 pairs.
                this.nPuzzles = new int[this.maxNTeleportPairs+1];
                this.nSolvable = new int[this.maxNTeleportPairs+1];
                this.nClues = new int[this.maxNTeleportPairs+1];
                this.nZeroClues = new int[this.maxNTeleportPairs+1];
                this.diffSum = new double[this.maxNTeleportPairs+1];
                this.diffCount = new int[this.maxNTeleportPairs+1];
                this.diffMin = new double[this.maxNTeleportPairs + 1];
                // Seeding the minimum with 10000 lets the first recorded average, which is far
                // smaller, replace it.
                for (int j = 0; j < this.diffMin.Length; j++) this.diffMin[j] = 10000;
                this.diffMax = new double[this.maxNTeleportPairs+1];
                this.puzzleWritten = new bool[this.maxNTeleportPairs + 1];
                if (DEV_FIND_TELEPORTS != -1) this.countToShowIndex = DEV_FIND_TELEPORTS;
                // Clearing this flag makes the next updateDevFindHowManySolvable call set a new
                // deadline from the current game time.
                this.devTimeLookingForSet = false;
                this.devNumberOfPuzzlesAtTime = 0;
                // The worker reads and writes puzzle, hint and the statistics fields with no
                // locking, while draw reads them on the game thread.
                this.devFindHowManySolvableRunThread = new Thread(this.devFindHowManySolvableRun);
                this.devFindHowManySolvableRunThread.Start();
            }
            if (this.playState == StatePlay.DevManuallyCreatingPuzzle)
            {
                // Starts an empty square grid with 5 teleport pairs. Clues are then added one per
                // A press in updateDevManuallyCreatingPuzzle.
                this.puzzle = new Puzzle(psi, puzzleSize, puzzleSize, game);
                this.puzzle.generateTeleportPairs(5);
            }
        }

        public void setLevelPuzzleGraphics(Texture2D dg, Texture2D pg)
        {
             // draw shows the level and puzzle-number header only while t2dLevel is non-null.
             this.t2dLevel = dg;
             this.t2dPuzzleNumber = pg;            
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public static Puzzle createHardCodedPuzzle(int[] nums, LaserLogicGame g)
        {
            int nc = nums[0];
            int nr = nums[1];
            // The size index depends only on the column count. 8, 10 and 12 map to their sizes,
            // and any other count gets the 6x6 index.
            int psi = Puzzle.PSI_6X6;
            if (nc == 8) psi = Puzzle.PSI_8X8;
            if (nc == 10) psi = Puzzle.PSI_10X10;
            if (nc == 12) psi = Puzzle.PSI_12X12;
            Puzzle resultPuzzle = new Puzzle(psi, nc, nr, g);
            //
            // Teleports.
            //
            int nextI = 2;
            // nextI moves through the array in one pass, so the teleport block must come before
            // the clues.
            int ntp = nums[nextI++];
            for (int j = ntp; j > 0; j--)
            {
                // C# evaluates arguments left to right, so the first nums[nextI++] is the
                // teleport's first coordinate and the second is its next.
                Teleport t1 = new Teleport(nums[nextI++], nums[nextI++]);
                Teleport t2 = new Teleport(nums[nextI++], nums[nextI++]);
                // The fifth int of each pair is cast to TeleportOrientation. The colour index
                // below is then drawn from the sequence for that orientation.
                TeleportOrientation to = (TeleportOrientation)nums[nextI++];
                TeleportPair tp = new TeleportPair(t1, t2, to);
                tp.TeleportColourIndex = Puzzle.nextTeleportColourIndex(to);
                resultPuzzle.addTeleportPair(tp);
            }
            //
            // Clues.
            //
            while (nextI < nums.Length)
            {
                // A clue group is its two coordinates, one ignored value, then left, right, up and
                // down lengths. Each length is added with addSolutionLengthAndExtend in that fixed
                // order.
                NumberClue nc1 = new NumberClue(NumberClueCreationMethod.cmHardCoded, nums[nextI++], nums[nextI++], resultPuzzle);
                nextI++;  // skip over the solution length, as we're about to overwrite it.
                nc1.addSolutionLengthAndExtend(NumberClueSelection.LeftLine, nums[nextI++], resultPuzzle);
                nc1.addSolutionLengthAndExtend(NumberClueSelection.RightLine, nums[nextI++], resultPuzzle);
                nc1.addSolutionLengthAndExtend(NumberClueSelection.UpLine, nums[nextI++], resultPuzzle);
                nc1.addSolutionLengthAndExtend(NumberClueSelection.DownLine, nums[nextI++], resultPuzzle);
            }
            // Lines are extended to their full lengths and then retracted. This is the same call a
            // confirmed reset makes, so the puzzle starts in its reset state.
            resultPuzzle.retractAllClues();
            return resultPuzzle;
        }

        public override void update(GameTime gameTime, InputStates iss)
        {
            // The hint computer is updated every frame, whatever the state, before the state
            // handler runs.
            HintComputer.update();
            // Only one handler runs per frame. A playState matching none of these five values does
            // nothing.
            if (this.playState == StatePlay.CreatingPuzzle)
            {
                this.updateCreatingPuzzle(gameTime, iss);
                return;
            }
            if (this.playState == StatePlay.PlayingPuzzle)
            {
                this.updatePlayingPuzzle(gameTime, iss);
                return;
            }
            if (this.playState == StatePlay.CompletedPuzzle)
            {
                this.updateCompletedPuzzle(gameTime, iss);
                return;
            }
            if (this.playState == StatePlay.DevManuallyCreatingPuzzle)
            {
                this.updateDevManuallyCreatingPuzzle(gameTime, iss);
                return;
            }
            if (this.playState == StatePlay.DevFindHowManySolvable)
            {
                this.updateDevFindHowManySolvable(gameTime, iss);
                return;
            }
        }

        public void updateCreatingPuzzle(GameTime gameTime, InputStates iss)
        {
            // X takes priority over a finished puzzle. Aborting the generator and leaving happen
            // in the same frame.
            if (iss.wasX())
            {
                this.puzzleGenerator.abort();
                this.exitToPuzzleSelection();
            }
            else if (this.puzzleGenerator.PuzzleIsReady)
            {
                this.playState = StatePlay.PlayingPuzzle;
                this.puzzle = this.puzzleGenerator.NewPuzzle;
            }
            else
            {
                // The animation restarts when it finishes, so the word loops for as long as
                // generation takes.
                if (animateGenerating.Complete) animateGenerating.resetAnimation();
                animateGenerating.update(gameTime);
                LoadingRing.update(gameTime);
            }
            // Y is checked separately from the chain above, so it opens the marketplace in any
            // branch.
            if (iss.wasY())
            {
                game.showMarketPlace();
            }
        }

        /// <summary>
        /// An if/else chain with a fixed priority, so one input path runs per frame: the open quick
        /// help, unseen quick help, pause, abort, reset, no-energy dialogs, hint controls, pause or
        /// hint request, marketplace, and finally puzzle input.
        /// </summary>
        public void updatePlayingPuzzle(GameTime gameTime, InputStates iss)
        {
            // Only show one annoying message at a time...
            if (this.quickHelpDialog != null)
            {
                if (this.quickHelpDialog.DialogResult != DialogResult.AwaitingInput)
                {
                    this.quickHelpDialog = null;
                }
            }
            // 1. Quick help messages.
            else if (!this.game.Player.QuickHelp1Shown)
            {
                // Each flag is set as soon as its message is queued, so each quick help appears
                // once per player, in the order 1, 2, then 4. Message 4 waits for a puzzle with
                // teleports.
                this.quickHelpDialog = this.game.DialogMessages.addMessageAtStart("What Do I Do?", null, DialogType.QuickHelp1, Sound.Chime);
                this.game.Player.QuickHelp1Shown = true;
            }
            else if (!this.game.Player.QuickHelp2Shown)
            {
                this.quickHelpDialog = this.game.DialogMessages.addMessageAtStart("The Hint System", null, DialogType.QuickHelp2, Sound.Chime);
                this.game.Player.QuickHelp2Shown = true;
            }
            else if (!this.game.Player.QuickHelp4Shown && this.puzzle.NumberOfTeleportPairs > 0)
            {
                this.quickHelpDialog = this.game.DialogMessages.addMessageAtStart("Getting Harder: Teleports", null, DialogType.QuickHelp4, Sound.Chime);
                this.game.Player.QuickHelp4Shown = true;
            }
            // 2. Dealing with dialog boxes, in queue-like order.
            else if (this.pauseDialog != null)
            {
                if (this.pauseDialog.DialogResult != DialogResult.AwaitingInput)
                {
                    // The pause result only queues a confirmation dialog. Abort and reset take
                    // effect later, in their own branches, after the player answers Yes.
                    if (this.pauseDialog.DialogResult == DialogResult.AbortPuzzle)
                    {
                        this.abortConfirmDialog = this.game.DialogMessages.addMessageAtStart("Do you really want", "to abort this puzzle?", DialogType.YesNo, Sound.Chime);
                    }
                    else if (this.pauseDialog.DialogResult == DialogResult.ResetPuzzle)
                    {
                        this.resetConfirmDialog = this.game.DialogMessages.addMessageAtStart("Do you really want", "to reset this puzzle?", DialogType.YesNo, Sound.Chime);
                    }
                    else if (this.pauseDialog.DialogResult == DialogResult.HelpScreens)
                    {
                        // Tells the help screen to return to "Play" when it closes. The puzzle and
                        // state here are kept, so play resumes where it stopped.
                        ScreenHelp.BackScreen = "Play";
                        ScreenHelp.PadIndexes = null;
                        game.moveToScreen("Help");
                    }
                    this.pauseDialog = null;
                }
            }
            else if (this.abortConfirmDialog != null)
            {
                if (this.abortConfirmDialog.DialogResult != DialogResult.AwaitingInput)
                {
                    if (abortConfirmDialog.DialogResult == DialogResult.Yes)
                    {
                        exitToPuzzleSelection();
                    }
                    this.abortConfirmDialog = null;
                }
            }
            else if (this.resetConfirmDialog != null)
            {
                if (this.resetConfirmDialog.DialogResult != DialogResult.AwaitingInput)
                {
                    if (resetConfirmDialog.DialogResult == DialogResult.Yes)
                    {
                        // A confirmed reset retracts every clue, removes the current hint and
                        // restores the puzzle's starting energy from puzzleIndex2EnergyValue.
                        puzzle.retractAllClues();
                        this.hint = null;
                        HintDialog.setNextHint(this.hint);
                        this.resetEnergyLevel();
                    }
                    this.resetConfirmDialog = null;
                }
            }
            else if (this.noHintEnergyDialog != null)
            {
                if (this.noHintEnergyDialog.DialogResult != DialogResult.AwaitingInput)
                {
                    this.noHintEnergyDialog = null;
                }
            }
            // 3. Typical playing puzzle case: hint is not null
            else if (this.hint != null)
            {
                // With a hint on screen, Start is refused, so pausing works only after B hides the
                // hint.
                if (iss.wasStart())
                {
                    SoundManager.playNotAllowedSound();  // ignore
                }
                else if (iss.wasA())
                {
                    // A hint action runs when energy covers its cost or the gauge is infinite, and
                    // infinite energy is never reduced. Without enough energy the press does
                    // nothing.
                    if (this.game.Player.EnergyGauge.EnergyLevel >= Hint.COST_SELECT_A
                        || this.game.Player.EnergyGauge.EnergyLevel == SavedData.ENERGY_LEVEL_INFINITY)
                    {
                        HintComputer.startWipeDown();
                        if (this.game.Player.EnergyGauge.EnergyLevel != SavedData.ENERGY_LEVEL_INFINITY)
                        {
                            this.game.Player.EnergyGauge.setGaugeEnergyLevel(this.game.Player.EnergyGauge.EnergyLevel - Hint.COST_SELECT_A, false);
                        }
                        // The hint returns its follow-up hint, which replaces the current one and
                        // is passed to HintDialog.
                        this.hint = this.hint.handleA(puzzle);
                        HintDialog.setNextHint(this.hint);
                    }
                }
                else if (iss.wasB())
                {
                    // Hiding a hint costs no energy. A null hint lets the next frame reach the
                    // pause and hint-request branches.
                    this.hint = null;
                    HintDialog.setNextHint(this.hint);
                    SoundManager.playHideShowSound();  // let player know that it is now hidden
                }
                else if (iss.wasX())
                {
                    // Don't allow user to pay for help if no help available.
                    if (this.hint.xHelpString() == null)
                    {
                        SoundManager.playNotAllowedSound();
                    }
                    else if (this.game.Player.EnergyGauge.EnergyLevel >= Hint.COST_SELECT_X
                        || this.game.Player.EnergyGauge.EnergyLevel == SavedData.ENERGY_LEVEL_INFINITY)
                    {
                        HintComputer.startWipeDown();
                        if (this.game.Player.EnergyGauge.EnergyLevel != SavedData.ENERGY_LEVEL_INFINITY)
                        {
                            this.game.Player.EnergyGauge.setGaugeEnergyLevel(this.game.Player.EnergyGauge.EnergyLevel - Hint.COST_SELECT_X, false);
                        }
                        this.hint = this.hint.handleX(puzzle);
                        HintDialog.setNextHint(this.hint);
                    }
                }
                else if (iss.wasY())
                {
                    game.showMarketPlace();
                }
            }
            // 4. Get a hint or pause the game?
            else if (iss.wasStart() || iss.wasBack() || !game.IsActive)
            {
                this.pauseDialog = this.game.DialogMessages.addMessageAtStart("Puzzle Paused", null, DialogType.PuzzlePause, Sound.Chime);
            }
            else if (iss.wasX())
            {
                // Asking for a new hint costs COST_ASK_HINT. Without enough energy, a dialog
                // explains why instead of doing nothing.
                if (this.game.Player.EnergyGauge.EnergyLevel >= Hint.COST_ASK_HINT
                    || this.game.Player.EnergyGauge.EnergyLevel == SavedData.ENERGY_LEVEL_INFINITY)
                {
                    HintComputer.startWipeDown();
                    if (this.game.Player.EnergyGauge.EnergyLevel != SavedData.ENERGY_LEVEL_INFINITY)
                    {
                        this.game.Player.EnergyGauge.setGaugeEnergyLevel(this.game.Player.EnergyGauge.EnergyLevel - Hint.COST_ASK_HINT, false);
                    }
                    // The argument false is the same value the solvability run names
                    // presentHintWithNoAnwer. The selected clue is cleared so the hint display
                    // does not compete with it.
                    this.hint = puzzle.findHint(false);
                    HintDialog.setNextHint(this.hint);
                    puzzle.unselectClue();
                }
                else
                {
                    this.noHintEnergyDialog = this.game.DialogMessages.addMessageAtStart("You have no energy", "left for a hint!", DialogType.Continue, Sound.WrongGuess);                    
                }
            }
            else if (iss.wasY())
            {
                game.showMarketPlace();
            }
            // 5. No other user action explained what they wanted to do, so try to update the puzzle.
            else
            {
                // The puzzle gets input only when no earlier branch used this frame's buttons.
                // Completion is checked right after each such update.
                puzzle.update(gameTime, iss);
                if (puzzle.isComplete())
                {
                    this.playState = StatePlay.CompletedPuzzle;
                    this.whatWasUnlocked = UnlockResult.Nothing;
                    // Only indices below PI_GENERATE_RANDOM unlock anything, and they unlock
                    // puzzleIndex + 1 in the same size row.
                    if (this.puzzleIndex < Puzzle.PI_GENERATE_RANDOM)
                    {
                        this.whatWasUnlocked = this.game.Player.unlockPuzzle(this.puzzleSizeIndex, this.puzzleIndex + 1);
                        if (whatWasUnlocked != UnlockResult.Nothing)
                        {
                            // Saved data is written only when something was unlocked.
                            this.game.saveSavedData();
                            string s = "You have unlocked the next puzzle";
                            // NextRow picks a message naming the next grid size. For 12x12 it says
                            // everything is unlocked. Other results keep the plain next-puzzle
                            // text.
                            if (this.whatWasUnlocked == UnlockResult.NextRow)
                            {
                                if (this.puzzleSizeIndex == Puzzle.PSI_6X6)
                                {
                                    s = "You have unlocked the next puzzle and the 8x8 puzzles";
                                }
                                else if (this.puzzleSizeIndex == Puzzle.PSI_8X8)
                                {
                                    s = "You have unlocked the next puzzle and the 10x10 puzzles";
                                }
                                else if (this.puzzleSizeIndex == Puzzle.PSI_10X10)
                                {
                                    s = "You have unlocked the next puzzle and the 12x12 puzzles";
                                }
                                else if (this.puzzleSizeIndex == Puzzle.PSI_12X12)
                                {
                                    s = "You have unlocked all the puzzles";
                                }
                            }
                            this.game.DialogMessages.addMessageAtStart("Congratulations", s, DialogType.Continue, Sound.CorrectGuess);
                        }
                    }
                    this.puzzle.unselectClue();
                    // Both dialogs are queued in the same frame as the switch to CompletedPuzzle,
                    // and "Well Done" is queued after "Congratulations".
                    this.game.DialogMessages.addMessageAtStart("Well Done", "Puzzle Complete", DialogType.Continue, Sound.Chime);
                }
            }
            //
            // Wipedown animation handling.
            //
            if (this.hint == null)
            {
                HintComputer.stopAnimation();
            }
            else
            {
                HintComputer.startAnimation();
            }

        }
        
        public void updateCompletedPuzzle(GameTime gameTime, InputStates iss)
        {
            //
            // Play Again button.
            //
            if (iss.wasA())
            {
                // Move on to the puzzle that was just unlocked.
                if (this.whatWasUnlocked != UnlockResult.Nothing)
                {
                    int newPi = puzzleIndex + 1;
                    // Moving the selection cursor and setting the level graphics keeps the
                    // selection screen and header in step with the new index.
                    this.puzzleSelectionScreen.CursorI = newPi;
                    this.initNewPuzzle(this.puzzleSizeIndex, newPi, 0);
                    game.setLevelPuzzleGraphics(puzzleSizeIndex, newPi);
                }
                // Otherwise play the same puzzle again.
                else
                {
                    // For an index with no table entry, initNewPuzzle starts the generator again,
                    // so "Play Again" yields a new generated puzzle.
                    initNewPuzzle(this.puzzleSizeIndex, this.puzzleIndex, this.nTeleportsToCreate);
                }
                SoundManager.playSelectSound();
                return;
            }
            //
            // Select Puzzle button.
            if (iss.wasB())
            {
                // B returns to puzzle selection through exitToPuzzleSelection, which also resets
                // the energy gauge display.
                this.exitToPuzzleSelection();
                return;
            }
            if (iss.wasY())
            {
                game.showMarketPlace();
            }
        }
        
        // Called only in development mode.
        public void updateDevManuallyCreatingPuzzle(GameTime gameTime, InputStates iss)
        {
            if (iss.wasA())
            {
                // Each A press adds one clue. Once the puzzle is complete, the next press retracts
                // the lines and switches to normal play, so the result can be tested.
                if (!this.puzzle.isComplete())
                {
                    this.puzzle.createClue();
                }
                else
                {
                    this.puzzle.retractAllClues();
                    this.playState = StatePlay.PlayingPuzzle;
                }
            }
            else if (iss.wasB())
            {
                game.moveToScreen("MainMenu");
            }
            //
            // Contract the lines of the selected number clue
            if (iss.wasUpKDLR(gameTime))
            {
                // Without a selected clue, or with that line already at length 0, the key only
                // plays the refusal sound and the method returns.
                if (!this.puzzle.IsClueSelected)
                {
                    SoundManager.playNotAllowedSound();
                    return;
                }
                NumberClue nc = this.puzzle.SelectedNumberClue;
                if (nc.DownLength == 0)
                {
                    SoundManager.playNotAllowedSound();
                    return;
                }
                nc.subtractSolutionLengthRetract(NumberClueSelection.DownLine, 1, this.puzzle);
                SoundManager.playCursorMoveSound();
            }
            else if (iss.wasDownKDLR(gameTime))
            {
                if (!this.puzzle.IsClueSelected)
                {
                    SoundManager.playNotAllowedSound();
                    return;
                }
                NumberClue nc = this.puzzle.SelectedNumberClue;
                if (nc.UpLength == 0)
                {
                    SoundManager.playNotAllowedSound();
                    return;
                }
                nc.subtractSolutionLengthRetract(NumberClueSelection.UpLine, 1, this.puzzle);
                SoundManager.playCursorMoveSound();
            }
            else if (iss.wasLeftKDLR(gameTime))
            {
                if (!this.puzzle.IsClueSelected)
                {
                    SoundManager.playNotAllowedSound();
                    return;
                }
                NumberClue nc = this.puzzle.SelectedNumberClue;
                if (nc.RightLength == 0)
                {
                    SoundManager.playNotAllowedSound();
                    return;
                }
                nc.subtractSolutionLengthRetract(NumberClueSelection.RightLine, 1, this.puzzle);
                SoundManager.playCursorMoveSound();
            }
            else if (iss.wasRightKDLR(gameTime))
            {
                if (!this.puzzle.IsClueSelected)
                {
                    SoundManager.playNotAllowedSound();
                    return;
                }
                NumberClue nc = this.puzzle.SelectedNumberClue;
                if (nc.LeftLength == 0)
                {
                    SoundManager.playNotAllowedSound();
                    return;
                }
                nc.subtractSolutionLengthRetract(NumberClueSelection.LeftLine, 1, this.puzzle);
                SoundManager.playCursorMoveSound();
            }
        }

        /// <summary>
        /// Development code creating puzzles with 0 teleport pairs, then 1 pair, then 2, etc.
        /// </summary>
        public void updateDevFindHowManySolvable(GameTime gameTime, InputStates iss)
        {
            //
            // Fixed amount of time taken for one round.
            //
            if (!this.devTimeLookingForSet)
            {
                // The first frame sets the deadline. With DEV_TIME_MINUTES at 5 and game time at
                // 12 seconds, the deadline is 312 seconds.
                this.devTimeLookingFor = gameTime.TotalGameTime.TotalSeconds + (DEV_TIME_MINUTES*60);
                this.devTimeLookingForSet = true;
            }
            else if (this.devNumberOfPuzzlesAtTime == 0)
            {
                // The puzzle total is copied once, on the first frame after the deadline. If it is
                // still 0 then, the check repeats on later frames.
                if (gameTime.TotalGameTime.TotalSeconds > this.devTimeLookingFor)
                {
                    this.devNumberOfPuzzlesAtTime = this.nPuzzlesTotal;
                }
            }
            //
            // Change to a new category for teleports every so often (number = 60 per second).
            //
            this.countToShowLoop++;
            // The display moves to the next teleport-pair index every 181 frames, about three
            // seconds at 60 frames per second, and wraps at the array length.
            if (this.countToShowLoop > 180)
            {
                this.countToShowLoop = 0;
                this.countToShowIndex++;
                if (this.countToShowIndex >= this.diffCount.Length) this.countToShowIndex = 0;
                if (DEV_FIND_TELEPORTS != -1) this.countToShowIndex = DEV_FIND_TELEPORTS;
            }
            //
            // Abort the run.
            //
            if (iss.wasB())
            {
                if (this.devFindHowManySolvableRunThread != null)
                {
                    // The worker thread is stopped before leaving, so it no longer changes shared
                    // fields once this screen is gone.
                    this.devFindHowManySolvableRunThread.Abort();
                    this.devFindHowManySolvableRunThread = null;
                }
                this.game.moveToScreen("PuzzleSelection");
            }
        }
        
        /// <summary>
        /// offset is added to every x position, so the whole screen can be drawn shifted sideways.
        /// Layers are drawn in order: header, player and hint computer, board, state content, then
        /// the instruction lines.
        /// </summary>
        public override void draw(GameTime gameTime, SpriteBatch spriteBatch, int offset)
        {
            if (this.t2dLevel != null)
            {
                this.game.drawLevelInfo(this.t2dLevel, this.t2dPuzzleNumber, offset);
            }
            // Player, energy gauge and hint computer are hidden in both development states.
            if (this.playState != StatePlay.DevManuallyCreatingPuzzle && playState != StatePlay.DevFindHowManySolvable)
            {
                int playerX = game.CentreX + Player.PLAYER_FROM_CENTRE_X + offset;
                int playerY = Player.PLAYER_Y;
                if (game.Player != null)
                {
                    game.Player.draw(spriteBatch, game.GamerFont, playerX, playerY);
                    game.Player.EnergyGauge.draw(spriteBatch, playerX + EnergyGauge.PLAYER_TO_ENERGY_GAUGE_X, playerY + EnergyGauge.PLAYER_TO_ENERGY_GAUGE_Y,false, game);
                }
                //
                // Hint computer, and the cost of asking for a hint.
                //
                int hintX = playerX + HintComputer.PLAYER_TO_COMPUTER_X;
                int hintY = playerY + HintComputer.PLAYER_TO_COMPUTER_Y;
                HintComputer.draw(spriteBatch, hintX, hintY);
                // The hint cost icon shows only while playing with no hint open and with positive,
                // finite energy. An infinite gauge has nothing to pay.
                if (this.hint == null && this.game.Player != null
                    && this.game.Player.EnergyGauge.EnergyLevel > 0 && this.playState == StatePlay.PlayingPuzzle)
                {
                    if (this.game.Player != null && this.game.Player.EnergyGauge.EnergyLevel != SavedData.ENERGY_LEVEL_INFINITY)
                    {
                        int hintAskX = hintX + 88;
                        int hintAskY = hintY + 35;
                        spriteBatch.Draw(this.game.T2DButtonX, new Rectangle(hintAskX, hintAskY, 50, 50), Color.White);
                        spriteBatch.Draw(EnergyGauge.energyGaugeDigit(Hint.COST_ASK_HINT), new Vector2(hintAskX + 36, hintAskY - 8), this.game.WhiteAlphaPulse1);
                    }
                }
            }
            //
            // Board.
            //
            if (this.puzzle != null && this.playState != StatePlay.DevFindHowManySolvable
                && this.playState != StatePlay.CreatingPuzzle)
            {
                game.drawBoard(this.puzzle.Cols, this.puzzle.Rows, offset);
            }
            Texture2D t2dClueGraphic = game.getClueGraphic(puzzleSizeIndex);            
            
            if (this.playState == StatePlay.CreatingPuzzle)
            {
                // The border box is placed relative to the animated word. It starts 47 pixels left
                // of the word and 44 above it.
                DrawHelper.drawBorderSquares(spriteBatch, this.game.CentreX + offset - this.animateGeneratingWidth/2 - 47, LaserLogicGame.SAFE_Y + 100 + 63 - 44
                    , 43, 19, Background.T2DBackground);
                this.animateGenerating.draw(spriteBatch, this.game.CentreX + offset - this.animateGeneratingWidth / 2, LaserLogicGame.SAFE_Y + 100 + 63);
                // offset == 0 is passed as a flag, so the loading ring knows whether the screen is
                // drawn unshifted.
                LoadingRing.draw(spriteBatch, game.CentreX + offset, LaserLogicGame.SAFE_Y + 100 + 63 + 170, (offset == 0), game);
                DrawHelper.drawButtonString(spriteBatch, game.Font, game.T2DButtonX, "Abort Puzzle Generation", this.game.CentreX + offset - 340, LaserLogicGame.SAFE_Y + 100 + 63 + 306, Color.White);
            }
            else if (this.playState == StatePlay.PlayingPuzzle)
            {
                // The last argument is true only while playing with no hint open. The completed
                // and manual-creation views pass false.
                this.puzzle.draw(spriteBatch, gameTime, t2dClueGraphic, offset, this.hint == null);
                //
                // Draw hint stuff.
                //
                if (this.hint != null)
                {
                    this.hint.draw(spriteBatch, game, gameTime, offset);
                }
                HintDialog.draw(spriteBatch, gameTime, game, offset);
            }
            else if (this.playState == StatePlay.CompletedPuzzle)
            {
                this.puzzle.draw(spriteBatch, gameTime, t2dClueGraphic, offset, false);
                HintDialog.draw(spriteBatch, gameTime, game, offset);
            }
            else if (this.playState == StatePlay.DevManuallyCreatingPuzzle)
            {
                this.puzzle.draw(spriteBatch, gameTime, t2dClueGraphic, offset, false);
            }
            //
            // Instructions.
            //
            string s0 = null;
            string s1 = null;
            string s2 = null;
            string s3 = null;
            string s4 = null;
            string s5 = null;
            string s6 = null;
            string s7 = null;
            if (this.playState == StatePlay.CompletedPuzzle)
            {
                // Label priority is set by assignment order. An unlock overrides "Generate New
                // Puzzle", which overrides "Play Again".
                s0 = "Play Again";
                if (this.puzzleIndex == Puzzle.PI_GENERATE_RANDOM)
                {
                    s0 = "Generate New Puzzle";
                }
                if (this.whatWasUnlocked != UnlockResult.Nothing)
                {
                    s0 = "Play Unlocked Puzzle";
                }
                s1 = "Select Puzzle";
            }
            else if (this.playState == StatePlay.DevManuallyCreatingPuzzle)
            {
                s0 = "Create Clue";
                s1 = "Main Menu";
                s2 = this.puzzle.LastClueCreationMethod;
                s3 = this.puzzle.NumberOfClues + " clues";
            }
            else if (this.playState == StatePlay.DevFindHowManySolvable)
            {
                if (this.devFindHowManySolvable_Error != null) s0 = this.devFindHowManySolvable_Error;
                else
                {
                    s0 = this.nSolvableTotal+" solvable of "+this.nPuzzlesTotal;
                    // The overall solvable percentage, with one decimal. For example, 30 solvable
                    // of 120 shows 25.0.
                    if (this.nSolvableTotal > 0) s1 = "solvable%=" + string.Format("{0:0.0}", (this.nSolvableTotal*100.0) / this.nPuzzlesTotal);
                    // The nPuzzles and diffCount checks keep these divisions from running on a
                    // zero count for the displayed index.
                    if (this.nPuzzles[this.countToShowIndex] > 0)
                    {
                        int ss = this.nSolvable[this.countToShowIndex];
                        int np = this.nPuzzles[this.countToShowIndex];
                        s2 = "TP"+this.countToShowIndex+" solvable%=" + string.Format("{0:0.0}", (ss * 100.0) / np);
                    }
                    else
                    {
                        s2 = "TP"+this.countToShowIndex+" nPuzzles=0";
                    }
                    if (this.diffCount[this.countToShowIndex] > 0)
                    {
                        // Shows count/min/max/average for the displayed index. With diffSum 12.0
                        // and diffCount 4, the average shows as 3.0.
                        s3 = "TP"+this.countToShowIndex+"=" + this.diffCount[this.countToShowIndex] + "/" + string.Format("{0:0.0}", this.diffMin[this.countToShowIndex]) + "/"
                            + string.Format("{0:0.0}", this.diffMax[this.countToShowIndex]) + "/"
                            + string.Format("{0:0.0}", this.diffSum[this.countToShowIndex] / this.diffCount[this.countToShowIndex]);
                    }
                    else
                    {
                        s3 = "TP"+this.countToShowIndex+" diffCount=0";
                    }
                    s4 = DEV_TIME_MINUTES+" mins = "+this.devNumberOfPuzzlesAtTime;
                }
            }
            // In C#, "SLOW:" + null gives "SLOW:", so in states with no text the line still
            // appears beside the A icon.
            if (this.game.InDevelopmentMode && gameTime.IsRunningSlowly) s0 = "SLOW:" + s0;

            int sx1 = game.InfoAreaLeftX + offset;
            // Lines start 140 pixels below SAFE_Y, and each drawn line moves the next one down 50
            // pixels.
            int sy1 = LaserLogicGame.SAFE_Y + 100 + 40;
            if (s0 != null)
            {
                DrawHelper.drawButtonString(spriteBatch, game.Font, this.game.T2DButtonA, s0, sx1, sy1, Color.White);
                sy1 += 50;
            }
            if (s1 != null)
            {
                DrawHelper.drawButtonString(spriteBatch, game.Font, this.game.T2DButtonB, s1, sx1, sy1, Color.White);
                sy1 += 50;
            }
            if (s2 != null)
            {
                DrawHelper.drawButtonString(spriteBatch, game.Font, this.game.T2DButtonX, s2, sx1, sy1, Color.White);
                sy1 += 50;
            }
            if (s3 != null)
            {
                DrawHelper.drawButtonString(spriteBatch, game.Font, this.game.T2DButtonY, s3, sx1, sy1, Color.White);
                sy1 += 50;
            }
            if (s4 != null)
            {
                DrawHelper.drawButtonString(spriteBatch, game.Font, this.game.T2DArrowRight, s4, sx1, sy1, Color.White);
                sy1 += 50;
            }
            if (s5 != null)
            {
                DrawHelper.drawButtonString(spriteBatch, game.Font, this.game.T2DArrowRight, s5, sx1, sy1, Color.White);
                sy1 += 50;
            }
            if (s6 != null)
            {
                DrawHelper.drawButtonString(spriteBatch, game.Font, this.game.T2DArrowRight, s6, sx1, sy1, Color.White);
                sy1 += 50;
            }
            if (s7 != null)
            {
                DrawHelper.drawButtonString(spriteBatch, game.Font, this.game.T2DArrowRight, s7, sx1, sy1, Color.White);
                sy1 += 50;
            }
        }

        /// <summary>
        /// Clears all dialog references and the hint so a later visit starts clean. puzzle and
        /// playState are left as they are.
        /// </summary>
        public override void resetScreen()
        {
            this.quickHelpDialog = null;
            this.pauseDialog = null;
            this.abortConfirmDialog = null;
            this.resetConfirmDialog = null;
            this.noHintEnergyDialog = null;
            this.hint = null;
            // The hint computer's animation and the hint dialog are shared state outside this
            // instance, so both are reset here as well.
            HintComputer.stopAnimation();
            HintDialog.reset();
        }
        
        /// <summary>
        /// Used when a puzzle starts and after a confirmed reset, so both start with the same
        /// energy.
        /// </summary>
        private void resetEnergyLevel()
        {
            int newEnergyLevel = this.puzzleIndex2EnergyValue();
            this.game.Player.EnergyGauge.setGaugeEnergyLevel(newEnergyLevel, true);
        }
        /// <summary>
        /// Index 0 gets infinite energy, indices 1 and 2 the maximum, and indices 3 to 7 get 80,
        /// 60, 40, 20 and 0. Any other index uses the saved energy level.
        /// </summary>
        private int puzzleIndex2EnergyValue()
        {
            int pi = this.puzzleIndex;
            if (pi == 0) return SavedData.ENERGY_LEVEL_INFINITY;
            if (pi == 1) return SavedData.ENERGY_LEVEL_MAX;
            if (pi == 2) return SavedData.ENERGY_LEVEL_MAX;
            if (pi == 3) return 80;
            if (pi == 4) return 60;
            if (pi == 5) return 40;
            if (pi == 6) return 20;
            if (pi == 7) return 0;
            return this.game.SavedData.energyLevel;
        }

        /// <summary>
        /// Returns one of the hard-coded puzzles for the given puzzle size and puzzle index,
        /// or null if there is none and a puzzle must be generated.
        /// </summary>
        private Puzzle createHardCodedPuzzle(int psi, int pi)
        {
            if (psi == Puzzle.PSI_6X6)
            {
                if (pi == 0)
                {
                    int[] nums = new int[]{
6,6,0,1,2,7,1,3,2,1,0,1,1,0,0,1,0,3,1,2,1,1,0,0,5,4,3,0,0,3,0,2,0,3,0,3,0,0,1,5,2,0,2,0,0,4,3,2,2,0,0,0,0,3,2,0,0,0,2,1,4,2,0,2,0,0,4,5,2,0,1,1,0
                    };
                    // Each branch returns at once, so later size and index checks are never
                    // reached once one matches.
                    return createHardCodedPuzzle(nums, this.game);
                }
                if (pi == 1)
                {
                    int[] nums = new int[]{
6,6,0,3,1,8,3,0,1,4,0,0,2,0,2,0,0,0,5,5,0,2,3,0,1,2,2,0,0,0,2,2,2,2,0,0,0,2,4,5,6,0,1,5,0,5,0,4,0,0,0,4
                    };
                    return createHardCodedPuzzle(nums, this.game);
                }
                if (pi == 2)
                {
                    int[] nums = new int[]
                    {
6,6,0,1,0,5,0,0,0,5,0,1,5,0,0,1,4,5,1,6,3,0,0,3,4,0,3,2,1,0,0,2,2,3,0,0,0,3,3,2,4,0,1,0,3,4,5,3,0,1,2,0
                    };
                    return createHardCodedPuzzle(nums, this.game);
                }
                if (pi == 3)
                {
                    int[] nums = new int[]
                    {
6,6,2,1,2,4,3,0,1,3,4,2,1,0,2,4,0,2,0,2,1,3,4,0,4,0,0,2,5,5,2,3,0,0,1,4,7,0,4,3,0,3,2,2,0,0,2,0,2,0,2,2,0,0,0,2,1,2,2,0,0,0,5,2,2,0,0,2,0
                    };
                    return createHardCodedPuzzle(nums, this.game);
                }
                if (pi == 4)
                {
                    int[] nums = new int[]
                    {
6,6,4,0,3,2,2,0,2,1,1,0,1,1,3,1,1,0,0,4,1,4,1,0,2,5,0,4,0,1,1,5,4,0,4,0,0,5,2,6,2,0,2,2,4,1,2,1,0,1,0,0,1,4,0,4,0,0,2,0,3,2,1,0,0,1,4,5,1,3,0,1
                    };
                    return createHardCodedPuzzle(nums, this.game);
                }
                if (pi == 5)
                {
                    int[] nums = new int[]
                    {
6,6,6,0,0,4,4,0,4,2,1,2,1,0,3,0,1,0,1,3,2,4,1,3,0,1,1,0,4,0,0,2,1,4,0,4,1,0,0,3,0,0,4,0,1,0,3,1,4,4,0,0,4,0,5,2,5,2,0,2,1,3,4,2,0,1,1,0,4,3,1,0,0,1,0,2,5,5,1,3,1,0,3,0,3,2,0,0,1
                    };
                    return createHardCodedPuzzle(nums, this.game);
                }
                if (pi == 6)
                {
                    int[] nums = new int[]
                    {
6,6,8,1,0,3,1,0,2,0,1,1,1,1,3,0,0,0,4,4,1,2,1,4,1,4,3,0,2,3,3,2,1,0,2,2,0,0,0,3,4,2,1,0,3,8,0,4,3,1,4,5,5,2,1,2,0,1,1,3,0,0,0,3,5,0,4,2,0,0,2,3,4,5,2,2,1,0,3,2,2,0,1,1,0,0,5,2,0,1,1,0
                    };
                    return createHardCodedPuzzle(nums, this.game);
                }
                if (pi == 7)
                {
                    int[] nums = new int[]
                    {
6,6,12,4,0,3,1,0,1,3,2,1,1,0,1,2,2,0,2,3,4,2,1,3,2,1,0,0,3,2,0,3,1,4,1,2,3,0,0,2,4,3,1,0,2,2,4,0,1,1,0,4,1,3,3,1,2,0,1,2,4,0,1,0,1,6,0,3,1,2,3,5,9,2,2,5,0,4,0,3,0,1,0,2,5,1,3,0,0,0,3,1,0,3,0,1,0,2,1,2,2,1,0,1,0,2,1,3,0,2,0,1
                    };
                    return createHardCodedPuzzle(nums, this.game);
                }
            }
            if (psi == Puzzle.PSI_8X8)
            {
                if (pi == 0)
                {
                    int[] nums = new int[]
                    {
8,8,0,0,5,5,0,0,5,0,4,7,7,4,2,1,0,1,3,8,0,4,2,2,3,1,5,0,3,1,1,2,0,3,1,0,0,2,6,0,2,2,0,0,0,6,2,6,2,0,0,4,7,7,7,0,0,7,0,5,6,2,0,0,2,0,2,4,4,0,2,0,2,3,5,2,0,1,0,1,1,6,1,1,0,0,0
                    };
                    return createHardCodedPuzzle(nums, this.game);
                }
                if (pi == 1)
                {
                    int[] nums = new int[]
                    {
8,8,0,5,2,7,3,2,0,2,1,6,7,0,5,2,0,7,6,3,0,0,3,0,5,5,4,3,1,0,0,6,3,1,0,0,0,1,4,4,3,2,0,1,0,0,7,7,0,5,2,0,6,7,1,0,1,0,0,3,0,5,2,3,0,0,0,2,2,0,0,0,2,2,1,4,0,4,0,0,7,1,1,0,0,1,0,1,1,2,0,0,0,2,0,0,1,0,0,0,1,3,3,1,1,0,0,0
                    };
                    return createHardCodedPuzzle(nums, this.game);
                }
                if (pi == 2)
                {
                    int[] nums = new int[]
                    {
8,8,2,5,4,5,3,0,2,4,5,1,1,3,4,6,0,0,4,2,7,4,9,3,0,3,3,2,2,5,0,0,2,3,5,0,7,1,2,0,4,4,1,1,0,0,0,1,6,3,4,2,0,2,0,0,4,8,0,1,4,3,1,7,2,0,0,2,0,4,5,2,0,2,0,0,1,3,3,0,0,3,0,5,6,2,1,0,0,1,4,7,1,1,0,0,0,6,6,1,0,0,0,1
                    };
                    return createHardCodedPuzzle(nums, this.game);
                }
                if (pi == 3)
                {
                    int[] nums = new int[]
                    {
8,8,4,6,3,1,0,0,1,0,2,3,1,0,3,5,5,0,6,3,2,6,1,4,5,12,3,4,4,1,6,0,7,3,0,0,4,7,3,8,1,0,3,4,0,3,4,0,1,3,0,1,2,3,0,2,1,0,2,1,2,0,1,1,0,5,1,3,0,0,0,3,2,4,3,2,1,0,0,0,5,2,0,0,0,2,6,6,2,1,0,0,1,3,7,3,0,2,1,0,6,4,1,0,0,1,0,1,6,1,0,0,0,1
                    };
                    return createHardCodedPuzzle(nums, this.game);
                }
                if (pi == 4)
                {
                    int[] nums = new int[]
                    {
8,8,6,6,3,6,5,0,2,2,6,4,1,3,5,6,1,0,4,1,2,0,1,2,0,4,1,0,3,6,0,5,1,4,0,6,0,0,0,6,2,5,6,2,2,0,2,5,5,8,4,0,3,1,5,0,2,0,2,0,0,6,3,4,0,0,1,3,7,7,5,0,0,5,0,3,6,2,0,1,0,1,1,7,2,1,0,1,0,3,7,2,0,2,0,0,0,0,5,0,1,0,4,1,1,3,0,0,0,3,4,2,3,1,0,0,2,3,1,1,0,0,1,0,3,3,1,0,0,0,1
                    };
                    return createHardCodedPuzzle(nums, this.game);
                }
                if (pi == 5)
                {
                    int[] nums = new int[]
                    {
8,8,8,1,2,4,6,0,6,4,0,0,1,0,3,3,0,0,2,3,3,2,1,2,0,6,4,0,5,6,0,5,1,6,1,5,0,0,6,0,3,4,1,2,1,6,0,0,0,6,7,1,3,3,0,0,0,0,2,4,0,4,0,0,1,3,5,1,0,0,4,0,6,1,0,0,0,1,2,7,10,0,5,5,0,0,5,1,0,0,1,0,6,3,4,2,0,0,2,4,1,1,0,0,0,1,5,1,1,0,0,0,1,4,6,3,1,0,2,0,6,0,2,0,1,0,1,7,2,3,0,0,0,3,5,5,2,0,1,1,0,1,0,3,1,1,0,1
                    };
                    return createHardCodedPuzzle(nums, this.game);
                }
                if (pi == 6)
                {
                    int[] nums = new int[]
                    {
8,8,12,4,5,5,1,0,3,0,1,5,1,2,0,0,1,0,1,4,5,4,1,2,2,2,4,0,5,3,4,3,1,6,6,0,5,0,5,6,4,1,1,1,1,0,6,0,6,3,4,6,1,1,2,1,3,0,5,2,2,5,1,0,0,12,0,7,0,5,1,3,5,0,4,1,0,5,1,3,0,2,0,1,3,0,4,0,4,0,0,5,3,4,3,0,1,0,0,7,6,0,6,0,0,4,5,3,1,2,0,0,4,2,4,3,0,1,0,6,2,2,0,1,0,1,3,1,3,2,1,0,0,1,5,1,1,0,0,0,7,4,5,1,0,1,3
                    };
                    return createHardCodedPuzzle(nums, this.game);
                }
                if (pi == 7)
                {
                    int[] nums = new int[]
                    {
8,8,16,3,2,1,3,0,0,5,4,0,1,2,3,4,2,0,3,6,1,5,1,2,0,5,1,0,3,0,5,2,1,4,5,3,1,0,4,1,6,2,1,2,1,0,6,0,5,5,3,3,1,4,6,5,2,0,2,0,0,3,1,0,5,1,6,0,2,3,5,3,1,5,6,6,2,0,1,3,5,0,1,0,2,5,0,0,0,5,5,5,2,2,0,0,0,3,4,2,2,0,0,0,5,1,8,3,2,3,0,7,3,8,2,0,2,4,2,0,3,1,0,0,2,6,1,4,0,0,0,4,7,0,2,2,0,0,0,6,4,2,0,0,0,2,5,6,3,1,0,2,0,2,6,3,0,2,1,0,1,5,2,1,0,0,1,6,7,2,2,0,0,0,0,7,2,0,2,0,0,0,0,1,0,0,0,1
                    };
                    return createHardCodedPuzzle(nums, this.game);
                }
            }
            if (psi == Puzzle.PSI_10X10)
            {
                if (pi == 0)
                {
                    int[] nums = new int[]
                    {
10,10,0,4,9,8,0,4,4,0,3,7,2,0,0,0,2,9,7,8,4,0,4,0,9,8,5,4,0,0,1,1,0,7,0,7,0,0,1,1,7,0,6,0,1,1,6,6,0,2,3,1,0,8,8,0,0,8,0,2,3,8,0,5,1,2,7,2,2,0,2,0,0,3,2,3,0,3,0,0,9,1,2,1,0,1,0,8,3,3,0,0,0,3,5,6,4,0,2,2,0,6,5,1,0,0,1,0,7,5,1,0,0,1,0,3,4,2,0,1,0,1,2,8,2,1,0,1,0,2,9,2,2,0,0,0
                    };
                    return createHardCodedPuzzle(nums, this.game);
                }
                if (pi == 1)
                {
                    int[] nums = new int[]
                    {
10,10,0,4,9,7,3,4,0,0,4,6,3,2,0,0,1,1,8,8,0,5,3,0,3,7,1,1,0,0,0,1,1,10,0,7,0,3,7,3,7,4,1,0,2,3,4,3,0,3,0,0,0,3,6,0,0,3,3,0,7,2,0,0,0,2,3,2,3,0,3,0,0,7,6,5,2,1,0,2,2,5,7,0,4,3,0,6,7,1,1,0,0,0,8,7,2,0,1,0,1,9,9,1,0,0,1,0,9,6,4,0,0,4,0,9,0,9,8,0,0,1,7,2,1,0,1,0,0,8,5,1,0,0,1,0
                    };
                    return createHardCodedPuzzle(nums, this.game);
                }
                if (pi == 2)
                {
                    int[] nums = new int[]
                    {
10,10,2,8,7,0,4,0,2,6,8,6,1,2,7,8,1,6,0,1,9,7,7,1,0,6,0,2,0,6,0,0,0,6,8,4,7,2,0,3,2,1,5,5,0,0,4,1,0,0,4,0,1,0,3,7,3,6,4,0,2,0,9,9,7,7,0,0,0,3,8,6,0,6,0,0,1,9,2,1,0,1,0,0,5,3,0,0,0,3,3,0,8,0,6,0,2,6,1,2,2,0,0,0,6,2,2,2,0,0,0,3,4,4,0,2,0,2,4,5,3,0,3,0,0,4,6,3,0,3,0,0
                    };
                    return createHardCodedPuzzle(nums, this.game);
                }
                if (pi == 3)
                {
                    int[] nums = new int[]
                    {
10,10,4,0,8,2,7,0,1,0,6,2,1,3,1,0,4,0,7,1,2,8,1,0,1,9,0,7,1,1,7,0,8,6,0,0,2,6,1,4,3,0,0,1,0,8,3,0,0,3,0,6,8,12,6,0,5,1,1,9,1,1,0,0,0,3,9,2,0,2,0,0,7,9,8,0,1,7,0,8,0,8,0,0,0,8,9,9,9,0,0,9,0,1,6,6,0,4,1,1,5,7,2,2,0,0,0,2,2,5,1,3,0,1,1,3,1,1,0,0,0,3,3,2,0,2,0,0,5,5,4,3,0,1,0
                    };
                    return createHardCodedPuzzle(nums, this.game);
                }
                if (pi == 4)
                {
                    int[] nums = new int[]
                    {
10,10,8,7,7,0,2,0,5,3,3,6,1,5,5,6,0,0,5,6,7,1,1,1,7,1,1,0,4,7,1,6,1,6,1,2,7,0,0,6,8,8,1,5,0,13,5,2,0,6,4,7,10,0,4,6,0,0,7,11,0,3,7,1,9,1,14,5,0,1,8,5,5,10,0,2,5,3,0,2,5,0,0,0,5,4,9,8,0,3,5,0,2,2,5,0,1,0,4,5,8,2,0,2,0,0,7,6,3,1,0,2,0,6,1,3,0,0,0,3,2,8,2,1,0,0,1,1,9,1,1,0,0,0
                    };
                    return createHardCodedPuzzle(nums, this.game);
                }
                if (pi == 5)
                {
                    int[] nums = new int[]
                    {
10,10,12,6,4,5,1,0,4,5,2,0,1,3,7,4,3,0,6,8,2,4,1,2,8,4,2,0,0,4,6,4,1,0,3,5,0,0,5,3,0,8,1,1,0,3,8,0,3,5,5,5,1,0,8,3,6,0,6,5,6,3,1,0,3,11,0,4,2,5,8,7,14,7,0,5,2,6,8,5,4,0,0,1,0,7,8,0,6,0,2,5,2,9,5,2,2,0,9,1,11,3,0,0,8,1,2,11,0,7,1,3,7,4,2,0,0,0,2,7,9,8,7,0,1,0,2,4,2,0,2,0,0,4,5,3,1,1,0,1,4,1,1,1,0,0,0,4,6,2,0,2,0,0
                    };
                    return createHardCodedPuzzle(nums, this.game);
                }
                if (pi == 6)
                {
                    int[] nums = new int[]
                    {
10,10,16,2,8,0,7,0,7,8,0,8,1,1,2,3,6,0,1,5,0,7,1,0,2,6,5,0,5,3,2,2,1,4,8,4,7,0,2,3,6,0,1,2,2,2,0,0,7,1,5,5,1,4,2,5,8,0,8,7,3,3,1,7,2,5,7,0,7,3,4,4,1,4,3,0,4,0,2,0,8,0,1,0,7,10,0,5,5,0,2,0,6,0,6,0,0,1,3,9,0,3,2,4,8,9,1,0,1,0,0,0,0,2,0,1,0,1,8,0,11,4,0,0,7,6,3,7,1,0,2,4,5,2,6,5,0,1,0,3,1,2,0,1,1,0,9,5,6,2,0,2,2,2,8,2,1,0,0,1,0,9,1,0,1,0,0,6,9,3,3,0,0,0,2,6,4,1,1,2,0,9,1,3,2,0,1,0,5,6,1,1,0,0,0,8,4,2,1,0,1,0,7,6,2,0,1,0,1,3,4,3,0,1,1,1
                    };
                    return createHardCodedPuzzle(nums, this.game);
                }
                if (pi == 7)
                {
                    int[] nums = new int[]
                    {
10,10,20,7,5,6,2,0,2,3,4,8,1,1,1,2,7,0,7,0,2,0,1,0,8,1,6,0,0,6,3,2,1,2,0,6,8,0,3,1,1,0,1,5,5,3,0,0,5,5,1,6,1,7,1,4,0,0,5,8,8,8,1,2,1,0,1,0,6,7,8,3,1,0,0,2,4,0,6,8,0,1,1,6,1,3,8,0,0,4,3,0,1,8,1,5,0,0,2,6,3,6,1,6,3,11,0,2,3,6,5,2,6,5,0,0,1,0,4,10,0,7,1,2,2,5,7,2,5,0,0,0,7,5,0,3,0,2,9,5,5,0,0,3,2,1,6,9,0,6,0,3,4,1,1,0,1,0,0,3,0,1,1,0,0,0,9,0,2,2,0,0,0,3,6,2,1,1,0,0,4,7,2,1,0,0,1,0,6,2,0,0,0,2,4,4,2,0,1,1,0,0,1,2,0,0,1,1,7,9,2,0,2,0,0,5,9,4,4,0,0,0,1,3,1,0,1,0,0,7,6,2,0,0,2,0,7,2,1,0,1,0,0,8,7,2,1,0,1,0
                    };
                    return createHardCodedPuzzle(nums, this.game);
                }
            }
            if (psi == Puzzle.PSI_12X12)
            {
                if (pi == 0)
                {
                    int[] nums = new int[]
                    {
12,12,0,1,0,10,0,8,0,2,7,3,11,3,1,2,5,4,7,11,3,2,3,3,5,4,2,0,0,0,2,6,4,2,0,0,0,2,8,7,5,0,0,3,2,9,7,6,0,0,3,3,10,6,8,0,0,3,5,11,5,7,0,0,5,2,11,8,3,0,0,0,3,0,6,9,0,3,6,0,1,8,5,0,2,0,3,0,11,4,0,0,4,0,6,2,5,4,0,1,0,5,1,3,3,0,0,0,3,9,2,1,0,0,1,6,8,4,1,0,0,3,2,11,4,0,3,1,0,5,9,1,0,0,0,1,3,4,2,0,0,1,1,1,5,2,0,0,2,0,2,5,2,0,0,2,0,7,11,2,0,2,0,0,7,10,2,0,1,1,0,9,2,3,1,1,0,1,10,1,3,2,0,1,0
                    };
                    return createHardCodedPuzzle(nums, this.game);
                }
                if (pi == 1)
                {
                    int[] nums = new int[]
                    {
12,12,0,8,6,11,4,3,3,1,7,8,7,3,4,0,0,11,7,2,2,0,0,0,2,7,9,0,5,4,0,7,1,9,7,1,0,1,9,10,5,5,0,0,0,0,6,10,0,1,4,5,1,7,4,0,0,0,4,2,10,3,0,1,2,0,3,9,6,0,5,1,0,11,11,9,7,0,2,0,2,11,1,0,1,0,0,10,9,2,1,0,0,1,2,0,8,0,8,0,0,1,0,1,1,0,0,0,10,1,5,1,0,0,4,11,5,5,0,0,5,0,9,2,4,1,0,0,3,1,2,3,0,0,0,3,7,4,6,4,0,1,1,3,5,4,0,3,0,1,2,2,4,0,4,0,0,6,3,3,3,0,0,0
                    };
                    return createHardCodedPuzzle(nums, this.game);
                }
                if (pi == 2)
                {
                    int[] nums = new int[]
                    {
12,12,2,0,7,7,3,0,6,8,4,6,1,0,7,10,0,4,3,3,10,7,12,5,0,3,4,11,4,7,0,0,0,7,1,4,4,0,0,2,2,3,10,9,0,0,9,0,2,7,11,1,0,6,4,1,11,4,1,0,3,0,5,11,9,2,4,3,0,4,5,8,0,0,5,3,7,9,3,0,2,0,1,9,10,1,1,0,0,0,6,8,7,0,3,0,4,1,0,4,1,2,0,1,0,1,2,0,0,0,2,7,5,8,2,2,3,1,6,6,1,1,0,0,0,8,4,1,0,1,0,0,8,6,1,0,1,0,0,10,0,7,5,0,0,2,11,1,2,0,0,1,1,5,2,4,0,1,1,2,6,4,1,0,0,1,0,6,1,3,0,3,0,0,8,2,1,0,1,0,0
                    };
                    return createHardCodedPuzzle(nums, this.game);
                }
                if (pi == 3)
                {
                    int[] nums = new int[]
                    {
12,12,4,1,7,4,9,0,6,7,5,2,1,3,1,8,10,0,4,5,10,0,1,4,1,14,4,7,1,2,0,1,9,0,6,1,2,1,0,2,0,2,0,0,0,7,5,0,0,3,2,4,11,11,3,7,1,0,11,4,7,0,0,2,5,5,8,12,3,5,4,0,2,7,8,1,2,5,0,3,9,3,2,0,0,1,0,10,3,0,2,0,1,10,2,10,5,0,0,5,9,3,8,4,0,0,4,1,6,4,0,0,4,0,5,0,6,0,6,0,0,4,4,2,1,0,0,1,3,2,1,0,0,0,1,3,6,2,0,1,1,0,6,4,5,0,2,0,3,7,5,2,0,0,0,2,8,5,2,0,0,0,2,1,7,7,0,6,0,1
                    };
                    return createHardCodedPuzzle(nums, this.game);
                }
                if (pi == 4)
                {
                    int[] nums = new int[]
                    {
12,12,8,6,9,9,3,0,6,6,4,4,1,0,0,4,5,0,0,7,9,2,1,10,8,5,2,0,0,0,7,9,1,1,7,7,3,0,8,9,3,9,1,0,7,12,0,2,6,4,8,4,5,0,0,0,5,9,8,3,0,0,1,2,0,11,13,0,11,2,0,8,10,7,7,0,0,0,3,3,8,1,7,0,0,0,0,3,0,3,0,0,9,0,7,7,0,0,0,1,0,7,1,0,0,6,7,1,8,5,2,0,1,2,4,7,0,5,0,2,11,10,11,1,0,10,0,2,2,3,0,3,0,0,5,7,5,0,2,1,2,7,6,1,1,0,0,0,3,6,2,0,1,1,0,1,8,4,0,3,0,1,4,9,2,2,0,0,0,7,8,2,1,0,0,1,10,3,4,1,0,3,0,10,8,6,0,1,4,1,9,2,2,1,0,0,1
                    };
                    return createHardCodedPuzzle(nums, this.game);
                }
                if (pi == 5)
                {
                    int[] nums = new int[]
                    {
12,12,12,9,5,2,2,0,10,0,3,2,1,1,1,3,6,0,0,1,8,8,1,9,0,8,4,0,8,1,9,0,1,8,3,4,6,0,10,3,7,6,1,6,0,2,10,0,10,10,4,4,1,2,4,1,0,0,6,10,2,4,1,8,0,12,4,0,0,8,0,4,14,0,7,2,5,6,4,14,2,3,3,6,7,3,4,0,2,2,0,8,2,1,0,0,1,0,5,10,5,2,0,3,0,0,0,6,0,2,0,4,10,4,2,0,0,2,0,10,8,9,3,1,3,2,7,11,9,7,0,2,0,3,1,7,0,2,0,5,11,7,7,0,0,7,0,2,7,6,0,2,2,2,3,8,1,0,1,0,0,3,9,1,0,1,0,0,1,5,4,0,0,0,4,8,5,2,0,0,0,2,9,9,2,0,0,0,2,11,11,3,1,0,2,0,1,1,3,0,1,0,2,3,5,3,0,2,0,1,3,3,3,1,2,0,0,5,2,1,1,0,0,0,2,1,1,0,0,0,1
                    };
                    return createHardCodedPuzzle(nums, this.game);
                }
                if (pi == 6)
                {
                    int[] nums = new int[]
                    {
12,12,20,5,9,8,6,0,2,3,3,1,1,3,2,4,3,0,3,8,6,10,1,1,6,4,8,0,6,3,9,7,1,4,2,5,3,0,0,1,5,10,1,10,4,1,5,0,10,6,9,1,1,4,9,5,8,0,4,1,0,2,1,9,10,2,7,0,7,10,5,1,1,7,6,9,1,0,1,10,3,7,1,6,3,4,5,0,6,1,0,7,1,6,1,4,4,0,2,1,8,4,1,6,0,8,0,3,0,5,8,1,14,6,3,0,5,2,0,3,0,3,0,0,0,5,3,0,2,0,1,2,6,11,1,6,1,3,1,8,5,0,0,2,3,3,3,9,0,8,1,0,6,2,4,2,1,1,0,10,2,7,0,0,0,7,11,0,4,1,0,0,3,0,0,3,0,1,0,2,3,9,7,0,6,1,0,3,1,3,1,2,0,0,3,7,10,2,7,0,1,11,9,6,0,0,4,2,5,8,2,0,2,0,0,7,4,3,2,0,1,0,4,5,1,1,0,0,0,7,9,3,0,2,0,1,5,10,4,3,0,0,1,4,11,2,2,0,0,0,10,9,2,0,0,0,2,6,11,3,0,3,0,0,1,3,3,1,0,2,0
                    };
                    return createHardCodedPuzzle(nums, this.game);
                }
                if (pi == 7)
                {
                    int[] nums = new int[]
                    {
12,12,24,6,7,4,0,0,0,2,4,8,1,7,9,10,2,0,5,6,0,1,1,2,9,5,6,0,0,10,3,5,1,8,5,0,6,0,1,4,9,0,1,5,0,0,9,0,3,0,9,10,1,2,6,9,0,0,8,0,1,5,1,1,6,2,7,0,4,2,6,3,1,0,3,5,2,0,9,6,2,10,1,10,8,5,5,0,1,8,2,0,1,6,3,6,0,0,2,8,7,4,1,6,5,6,1,0,1,6,6,4,1,6,4,8,3,0,8,4,10,6,1,1,8,14,0,9,5,0,7,5,9,2,5,0,2,11,8,7,6,0,0,1,9,7,8,1,1,6,0,2,1,6,2,1,0,3,3,11,10,1,7,2,0,3,2,2,0,0,0,2,4,4,3,0,1,2,0,11,5,8,3,0,3,2,8,6,2,0,2,0,0,8,3,3,0,0,2,1,0,9,5,0,1,2,2,7,0,2,0,2,0,0,6,9,3,2,1,0,0,3,0,3,3,0,0,0,5,6,2,1,0,0,1,6,6,2,0,0,1,1,1,4,6,0,0,2,4,5,3,1,0,0,1,0,0,3,2,0,1,0,1,8,9,2,1,0,0,1,10,4,1,0,0,1,0,4,10,3,0,3,0,0,9,9,2,0,1,0,1,11,10,2,1,0,0,1,10,0,2,2,0,0,0,11,1,2,1,0,1,0,5,0,1,0,1,0,0,1,11,2,1,0,1,0
                    };
                    return createHardCodedPuzzle(nums, this.game);
                }
            }
            // Null tells initNewPuzzle to generate a puzzle instead.
            return null;
        }

        /// <summary>
        /// Every exit to puzzle selection goes through here, so the gauge is set to its wandering
        /// display before the screen changes.
        /// </summary>
        private void exitToPuzzleSelection()
        {
            game.Player.EnergyGauge.setGaugeWandering();
            game.moveToScreen("PuzzleSelection");
        }

        /// <summary>
        /// Runs on its own thread as a three-phase loop, doing one step per iteration. A null
        /// puzzle means build a new one, and the clue flag means add one clue. Otherwise it solves
        /// one hint step, and it stops for good when an error string is set.
        /// </summary>
        private void devFindHowManySolvableRun()
        {
            int nRemaining = DEV_HOW_MANY_SOLVABLE_LOOPS;
            // -1 loops until the thread is stopped. A positive value counts down once per
            // iteration.
            while (nRemaining == -1 || nRemaining > 0)
            {
                if (nRemaining != -1)
                {
                    nRemaining--;
                    if (nRemaining < 0)
                    {
                        nRemaining = 0;
                    }
                }
                if (this.puzzle == null)
                {
                    // A new square puzzle resets the difficulty totals. Its pair count is counted
                    // in nPuzzles at once, so the solvable percentage counts puzzles that fail as
                    // well.
                    this.puzzle = new Puzzle(puzzleSizeIndex, puzzleSize, puzzleSize, game);
                    this.diffSumForThisPuzzle = 0;
                    this.diffCountForThisPuzzle = 0;
                    this.nVHTeleportPairs++;
                    if (this.nVHTeleportPairs > this.maxNTeleportPairs) this.nVHTeleportPairs = 0;
                    if (DEV_FIND_TELEPORTS != -1) this.nVHTeleportPairs = DEV_FIND_TELEPORTS;
                    this.puzzle.generateTeleportPairs(this.nVHTeleportPairs);
                    this.nPuzzlesTotal++;
                    this.nPuzzles[this.nVHTeleportPairs]++;
                    this.devFindHowManySolvable_CreatingClues = true;
                }
                else if (this.devFindHowManySolvable_CreatingClues)
                {
                    // One clue is added per iteration until the puzzle is complete. Clue totals
                    // are then recorded and the lines retracted, so solving starts from the bare
                    // clues.
                    this.puzzle.createClue();
                    if (this.puzzle.isComplete())
                    {
                        this.nClues[this.nVHTeleportPairs] += this.puzzle.NumberOfClues;
                        this.nZeroClues[this.nVHTeleportPairs] += this.puzzle.numberOfZeroClues();
                        this.puzzle.retractAllClues();
                        this.devFindHowManySolvable_CreatingClues = false;
                    }
                }
                else // testing
                {
                    bool presentHintWithNoAnwer = false;
                    // In the solving phase, each iteration asks for one hint and applies at most
                    // one deduction.
                    this.hint = this.puzzle.findHint(presentHintWithNoAnwer);
                    // No available hint means hints alone cannot finish this puzzle. It is dropped
                    // without counting as solvable, and continue skips the completion check.
                    if (hint is HintSingleNoHintAvailable)
                    {
                        this.puzzle = null;
                        continue;
                    }
                    // Incorrect or unreachable hints should not occur on a puzzle that only had
                    // correct hints applied, so the worker records an error and ends.
                    if (hint is HintMultipleCluesIncorrect || hint is HintSingleClueIncorrect
                            || hint is HintMultipleSquaresNotReachable || hint is HintSingleSquareNotReachable)
                    {
                        this.devFindHowManySolvable_Error = "Error: " + this.hint + " says we are incorrect";
                        return;                        
                    }
                    if (hint is HintMultipleLineMustExtend || hint is HintSingleLineMustExtend)
                    {
                        // Counts the deductions available at this step: line extensions plus
                        // squares reachable by only one line. For example, a three-line hint plus
                        // one single square gives 4.
                        int nOneReachable = 0;
                        if (hint is HintSingleLineMustExtend) nOneReachable++;
                        else nOneReachable += ((HintMultipleLineMustExtend)hint).hintCount();
                        // Any result other than the two single-reach hint types is treated as an
                        // error and ends the run.
                        Hint otherOneReachableHint = this.puzzle.findSquaresWithSingleReach(presentHintWithNoAnwer);
                        if (otherOneReachableHint != null)
                        {
                            if (otherOneReachableHint is HintSingleSquareOnlyOneReachable) nOneReachable++;
                            else if (otherOneReachableHint is HintMultipleSquaresOnlyOneReachable)
                                nOneReachable += ((HintMultipleSquaresOnlyOneReachable)otherOneReachableHint).hintCount();
                            else
                            {
                                this.devFindHowManySolvable_Error = "Error: " + otherOneReachableHint + "should not get";
                                return;
                            }   
                        }
                        this.diffSumForThisPuzzle += nOneReachable;
                        this.diffCountForThisPuzzle++;
                        HintSingleLineMustExtend solution1 = null;
                        HintSingleSquareOnlyOneReachable solution2 = null;
                        if (hint is HintSingleLineMustExtend) solution1 = (HintSingleLineMustExtend)hint;
                        else solution1 = ((HintMultipleLineMustExtend)hint).getLongestHint();
                        if (otherOneReachableHint != null)
                        {
                            if (otherOneReachableHint is HintSingleSquareOnlyOneReachable) solution2 = (HintSingleSquareOnlyOneReachable)otherOneReachableHint;
                            else if (otherOneReachableHint is HintMultipleSquaresOnlyOneReachable)
                                solution2 = ((HintMultipleSquaresOnlyOneReachable)otherOneReachableHint).getLongestHint();
                        }
                        // The longer of the two candidate extensions is applied. On a tie the
                        // line-extension hint wins, because the test is strictly greater.
                        if (solution2 != null && solution2.ExtensionLength > solution1.ExtensionLength)
                        {
                            solution2.useHint(this.puzzle);                            
                        }
                        else
                        {
                            solution1.useHint(this.puzzle);                            
                        }
                    }
                    else if (hint is HintMultipleSquaresOnlyOneReachable)
                    {
                        HintMultipleSquaresOnlyOneReachable multipleSquaresOnlyOneReach = (HintMultipleSquaresOnlyOneReachable)hint;
                        // Each branch adds one step to the count, so the count is at least 1
                        // whenever the puzzle is later found complete.
                        this.diffSumForThisPuzzle += multipleSquaresOnlyOneReach.hintCount();
                        this.diffCountForThisPuzzle++;
                        HintSingleSquareOnlyOneReachable solution3 = multipleSquaresOnlyOneReach.getLongestHint();
                        solution3.useHint(this.puzzle);
                    }
                    else if (hint is HintSingleSquareOnlyOneReachable)
                    {
                        this.diffSumForThisPuzzle += 1;
                        this.diffCountForThisPuzzle++;
                        ((HintSingleSquareOnlyOneReachable)hint).useHint(this.puzzle);
                    }
                    else
                    {
                        this.devFindHowManySolvable_Error = "Error: unknown hint " + hint;
                        return;
                    }
                    if (this.puzzle.isComplete())
                    {
                        this.nSolvableTotal++;
                        this.nSolvable[this.nVHTeleportPairs]++;
                        // The puzzle's difficulty is the average number of deductions per step.
                        // Steps offering 4, 2 and 3 give 9 / 3 = 3.0.
                        double newD = (double)this.diffSumForThisPuzzle / this.diffCountForThisPuzzle;
                        // Solved puzzles with any zero clues still count as solvable, but are left
                        // out of the difficulty statistics.
                        if (this.puzzle.numberOfZeroClues() == 0)
                        {
                            this.diffSum[this.nVHTeleportPairs] += newD;
                            this.diffCount[this.nVHTeleportPairs]++;
                            if (newD < this.diffMin[this.nVHTeleportPairs]) this.diffMin[this.nVHTeleportPairs] = newD;
                            if (newD > this.diffMax[this.nVHTeleportPairs]) this.diffMax[this.nVHTeleportPairs] = newD;
                        }
                        // Clearing the puzzle makes the next iteration build a new one with the
                        // next pair count.
                        this.puzzle = null;
                    }
                }
            }
        }
    }
}
