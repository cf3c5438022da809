using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LaserLogic
{
    /// <summary>
    /// ScreenPlayMulti is the class for the screen that handles solving
    /// a multi-player puzzle. Two to four players can compete against each
    /// other to solve the same puzzle using a split-screen. Any combination
    /// of local players and A.I. players is supported.
    /// </summary>
    class ScreenPlayMulti : ScreenBaseClass
    {
                                                                // constants

        static int ENERGY_LEVEL_INIT = 0;   /* for all players, initially at 0% */
        

        // Vertical gap between the player rows in the info area.
        static int GAP_Y = 144;


                                                                // references

        // Game that this screen is part of.
        private LaserLogicGame game;

        /// <summary>
        /// Current phase of the screen; update and draw both branch on it. The phases run
        /// SelectingPlayers, CreatingPuzzle, MovingHands, PlayingPuzzle, then CompletedPuzzle.
        /// </summary>
        private StatePlayMulti playStateMulti;
        /// <summary>
        /// Level given to a new AI player and changed with the dpad. Nothing on this screen resets
        /// it, so it carries over from one game to the next.
        /// </summary>
        private ComputerLevel aiLevel = ComputerLevel.Medium;


                                                                // member variables

        // The players playing, or null for any player that hasn't joined yet.
        private Player[] players;
        
        // Pad indexes for each player in the array, or PAD_INDEX_PLAYER_NONE if
        // not a local player.
        private int[] padIndexesPlayers;
        
        // After a multi-player puzzle is complete, the rosettes are drawn next to
        // the players that won. This is an array the same length as the players
        // array that can hold 1 (gold for 1st place), 2 (blue for 2nd place),
        // 3 (pink for 3rd place) or 0 (no rosette, for other players).
        private int[] winners;


        // Each computer player has its own photo that is drawn next to its score area
        // during the playing and complete states.
        private Texture2D[] t2dAIGamerPics;

        // Rosette graphics for the winning player, and the second and third place ones.
        private Texture2D t2dRosette1;
        private Texture2D t2dRosette2;
        private Texture2D t2dRosette3;


        // The puzzle being played, null if none.
        private Puzzle puzzle;
        /// <summary>
        /// Each dialog field is non-null while that dialog is pending. updatePlayingPuzzle sets it
        /// back to null once a result other than AwaitingInput arrives.
        /// </summary>
        private DialogMessage pauseDialog;
        private DialogMessage resetConfirmDialog;
        private DialogMessage abortConfirmDialog;
        private DialogMessage quickHelpDialog;

        // Puzzle size, eg. 8x8, and index of that, using Optimisations.PUZZLE_SIZE_INDECES.
        private int puzzleSize;
        private int puzzleSizeIndex;

        // The graphics for the level showing, and the level text, and the puzzle number
        // in-game text.
        private Texture2D t2dLevel;
        private Texture2D t2dPuzzleNumber;

        // If you hit X while generating a multi-player puzzle, it is aborted.
        private PuzzleGenerator puzzleGenerator;
        /// <summary>
        /// Kept from initNewPuzzle until Start is pressed, when it is passed to the
        /// PuzzleGenerator.
        /// </summary>
        private int nTeleportsToCreate;
        /// <summary>
        /// Saved when generation starts so draw can centre the loading ring under the word.
        /// </summary>
        private int animateGeneratingWidth;
        private AnimateWord animateGenerating;

        // Moving animated hands across to the board.
        private MoveFromA2B_WithAlpha[] handMoves;
        /// <summary>
        /// Counts draw calls made for gold winners. A star particle is released each time it passes
        /// 4.
        /// </summary>
        private int particleRelease;
        



        /// <summary>
        /// Constructor for the ScreenPlayMulti object.
        /// </summary>
        /// <param name="g">The LaserLogicGame.</param>
        public ScreenPlayMulti(LaserLogicGame g)
        {
            game = g;

            // Four slots, one per colour and corner. Slot i lines up with padIndexesPlayers[i],
            // winners[i] and handMoves[i].
            players = new Player[4];
            padIndexesPlayers = new int[4];

            winners = new int[4];

            handMoves = new MoveFromA2B_WithAlpha[4];

            // Five pictures, filled in loadContent. setAILevelGamerTagAndPic picks from them when
            // the AI level changes.
            t2dAIGamerPics = new Texture2D[5];
        }


        /// <summary>
        /// Called just after the constructor has completed. Here, load all of the required game
        /// content.
        /// </summary>
        /// <param name="Content">Content manager for loading graphics and text assets.</param>
        public void loadContent(ContentManager Content)
        {
            // Load AI gamer pics.
            t2dAIGamerPics[0] = Content.Load<Texture2D>("orts\\ai-1");
            t2dAIGamerPics[1] = Content.Load<Texture2D>("orts\\ai-2");
            t2dAIGamerPics[2] = Content.Load<Texture2D>("orts\\ai-3");
            t2dAIGamerPics[3] = Content.Load<Texture2D>("orts\\ai-4");
            t2dAIGamerPics[4] = Content.Load<Texture2D>("orts\\ai-5");


            // Load rosettes.
            t2dRosette1 = Content.Load<Texture2D>("orts\\rosette1st");
            t2dRosette2 = Content.Load<Texture2D>("orts\\rosette2nd");
            t2dRosette3 = Content.Load<Texture2D>("orts\\rosette3rd");

        }

        
        /// <summary>
        /// The array of players.
        /// </summary>
        public Player[] Players
        {
            get { return players; }
        }


        /// <summary>
        /// Called before this screen is shown so that initialisation for playing a
        /// new puzzle can occur.
        /// </summary>
        /// <param name="psi">Index of puzzle size being created.</param>
        /// <param name="nTP">How many teleport pairs to create.</param>
        public void initNewPuzzle(int psi, int nTP, Player player)
        {
            puzzleSizeIndex = psi;
            nTeleportsToCreate = nTP;

            // This must come before resetPlayers. resetPlayers reads puzzleSize for the corner
            // cursors and game.BoxSize for the hand targets.
            puzzleSize = game.psiToPuzzleSize(psi);
            game.setBoxSize(puzzleSize);
            
            // It is up to a separate thread to start creating the puzzle, when
            // it is done it deliverers it in the update() method.
            puzzle = null;

            // The game may be joined from a:
            //  1) single-player game, or
            //  2) previous multi-player game with a puzzle already on display
            if (numberOfPlayers() == 0) {
                // Option 1 - no players currently, so join the puzzle as player 1.
                players[0] = player;
            }

            // They are all contending even if the red player 1 became blue player 1.
            resetPlayers();

            // Players kept from a previous multi-player game stay in their slots. The player
            // argument is used only when every slot was empty. Because resetPlayers ran above,
            // handMoves is filled before this state is first drawn.
            playStateMulti = StatePlayMulti.SelectingPlayers;
        }



        /// <summary>
        /// Called just before this screen is shown so that the puzzle being solved
        /// can show the level and the puzzle number (its location within the level,
        /// such as 7 of 12).
        /// </summary>
        /// <param name="dg">Texture with the puzzle difficulty graphic as a level-in-digits.</param>
        /// <param name="pg">Texture with the puzzle number within the level such as 7-of-12 graphic.</param>
        public void setLevelPuzzleGraphics(Texture2D dg, Texture2D pg)
        {
            t2dLevel = dg;
            t2dPuzzleNumber = pg;
        }


        /// <summary>
        /// Allows the game screen to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing music.
        /// </summary>
        /// <param name="gameTime">Time passed since the last call to Update.</param>
        /// <param name="iss">InputStates object to read game control input.</param>
        public override void update(GameTime gameTime, InputStates iss)
        {   // update update update update update update update update update update
            // update update update update update update update update update update

            // Select the players state.
            if (playStateMulti == StatePlayMulti.SelectingPlayers)
            {
                updateSelectingPlayers(gameTime, iss);
            }
            else if (playStateMulti == StatePlayMulti.CreatingPuzzle)
            {
                updateCreatingPuzzle(gameTime, iss);
            }
            else if (playStateMulti == StatePlayMulti.MovingHands)
            {
                updateMovingHands(gameTime, iss);
            }
            else if (playStateMulti == StatePlayMulti.PlayingPuzzle)
            {
                updatePlayingPuzzle(gameTime, iss);
            }
            else if (playStateMulti == StatePlayMulti.CompletedPuzzle)
            {
                updateCompletedPuzzle(gameTime, iss);
            }

            // Update the energy gauges of players that are not us - our own is updated in
            // the Update method of this object, so it would be doubled in speed if we updated
            // it here.
            for (int i = 0; i < players.Length; i++)
            {
                Player p = players[i];
                if ((p != null) && (p.PadIndex != game.Player.PadIndex))
                {
                    p.EnergyGauge.updateEnergyGauge(gameTime);
                }
            }


        }

        /// <summary>
        /// In this state players join and leave the puzzle.
        /// </summary>
        /// <param name="gameTime">Time passed since the last call to Update.</param>
        /// <param name="iss">InputStates object to read game control input.</param>
        private void updateSelectingPlayers(GameTime gameTime, InputStates iss)
        {
            // These counts are taken before the press is handled. A B press that removes the last
            // local player therefore keeps the screen open, and only the next B press returns to
            // the main menu.
            int numPlayers = numberOfPlayers();
            int numHumPlayers = numberOfHumanPlayers();
            bool aiPresent = hasAIPlayer();


            // The A button on any player joins.
            if (iss.wasA_ByAny())
            {
                // Refuse the join if all slots are taken.
                if (numPlayers < 4)
                {
                    // Ensure this local player is not already taking part.
                    int padWhoPressed = iss.whoPressedButton(Buttons.A);
                    // Each pad may hold only one slot; a second join from the same pad is refused.
                    if (findPlayerByPadIndex(padWhoPressed) != null)
                    {   // Error - this pad has already joined.
                        SoundManager.playNotAllowedSound();
                        return;
                    }

                    // Colour is red-blue-green-pink.
                    int slotIndex = firstFreeSlotIndex();

                    // Create a new Player.
                    Player joiningPlayer;
                    // The local game player is reused, not recreated, so its existing details
                    // carry over. Only its colour changes to match the slot.
                    if (game.Player.PadIndex == padWhoPressed) {
                        // Special case of already assigned gamertag etc. for local player 1.
                        joiningPlayer = game.Player;
                        joiningPlayer.setColour(slotIndex, game);
                    }
                    else {
                        joiningPlayer = new Player(padWhoPressed, slotIndex, game);
                    }

                    joiningPlayer.EnergyGauge.setGaugeEnergyLevel(ENERGY_LEVEL_INIT, true);
                    // Once the pad is listed in padIndexesPlayers, this player's X, dpad and Start
                    // presses are accepted straight away.
                    players[slotIndex] = joiningPlayer;
                    padIndexesPlayers[slotIndex] = padWhoPressed;

                    SoundManager.playSelectSound();
                }
                else
                {   // Error - all slots already taken.
                    SoundManager.playNotAllowedSound();
                }

            }

            // The B button on any player that's in it.
            else if (iss.wasB_ByAny())
            {
                // With no local players left in the game, B returns to the main menu.
                if (numHumPlayers == 0)
                {
                    exitMainMenu();
                    return;
                }

                // Single B button press removes the pressing player.
                int padWhoPressed = iss.whoPressedButton(Buttons.B);
                // Stays -1 when the pad that pressed B is not in the game.
                int slotWhoPressed = -1;
                for (int i = 0; i < players.Length; i++)
                {
                    Player p = players[i];
                    if (p != null)
                    {
                        if (p.PadIndex == padWhoPressed)
                        {
                            slotWhoPressed = i;
                        }
                    }

                }

                if (slotWhoPressed != -1)
                {
                    // Clearing the pad entry stops later input from that pad counting as a
                    // player's.
                    players[slotWhoPressed] = null;
                    padIndexesPlayers[slotWhoPressed] = InputStates.PAD_INDEX_PLAYER_NONE;

                    SoundManager.playChangeOptionSound();
                }
                else
                {
                    SoundManager.playNotAllowedSound();
                }
            }
            // X to add and remove the AI players. It is checked before dpad right
            // and left as it contains these buttons too - an X press is never
            // the start of left or right being held down.
            else if (iss.wasX(padIndexesPlayers))
            {
                // X to remove AI players.

                // If there is an AI player in the game, remove it.
                if (aiPresent)
                {
                    // X only adds an AI when none is present, so at most one AI is in the game.
                    // This loop and getAIPlayer therefore find the same player.
                    int aiIndex = -1;
                    for (int i = 0; i < players.Length; i++)
                    {
                        Player p = players[i];
                        if (p != null)
                        {
                            if (p.IsAI)
                            {
                                aiIndex = i;
                            }
                        }
                    }

                    if (aiIndex != -1) {
                        players[aiIndex] = null;

                        SoundManager.playChangeOptionSound();
                    }
                }
                else
                {   // If a slot is free, add an AI player.
                    // The lowest free slot is filled, so slot order, not join order, decides the
                    // colour and starting corner.
                    int slotIndex = firstFreeSlotIndex();
                    if (slotIndex != -1)
                    {
                        // The new AI uses the current aiLevel, which may have been left raised or
                        // lowered by an earlier game.
                        Player aiPlayer = new Player(aiLevel, t2dAIGamerPics, slotIndex, game);

                        aiPlayer.EnergyGauge.setGaugeEnergyLevel(ENERGY_LEVEL_INIT, true);
                        players[slotIndex] = aiPlayer;

                        SoundManager.playSelectSound();
                    }
                    else
                    {   
                        SoundManager.playNotAllowedSound();
                    }
                }
            }
            // Dpad left to decrease and dpad right to increase the AI level.
            else if (iss.wasLeftKDLR(gameTime, padIndexesPlayers) ||
                     iss.wasUpKDLR(gameTime, padIndexesPlayers))
            {
                // LEFT to dec AI level
                Player aiPlayer = getAIPlayer();
                if (aiPlayer == null)
                {   // No AI player in game to adjust level.
                    SoundManager.playNotAllowedSound();
                    return;
                }
                // The guard stops aiLevel from stepping below Easy. Stepping the enum with ++ and
                // -- relies on ComputerLevel members running in order from Easy to Extreme with no
                // gaps.
                if (aiLevel == ComputerLevel.Easy)
                {   // Wouldn't do anything.
                    SoundManager.playNotAllowedSound();
                    return;
                }

                // Dec pic on update screen eg. AI player 4 -> AI player 3.
                aiLevel--;
                // The tag and picture are refreshed at once so the selection screen shows the new
                // level.
                aiPlayer.setAILevelGamerTagAndPic(aiLevel, t2dAIGamerPics);

                SoundManager.playChangeOptionSound();
            }
            else if (iss.wasRightKDLR(gameTime, padIndexesPlayers) ||
                     iss.wasDownKDLR(gameTime, padIndexesPlayers))
            {
                // RIGHT to inc AI level
                Player aiPlayer = getAIPlayer();
                if (aiPlayer == null)
                {   // No AI player in game to adjust level.
                    SoundManager.playNotAllowedSound();
                    return;
                }
                if (aiLevel == ComputerLevel.Extreme)
                {   // Wouldn't do anything.
                    SoundManager.playNotAllowedSound();
                    return;
                }

                // Inc pic on update screen eg. AI player 3 -> AI player 4.
                aiLevel++;
                aiPlayer.setAILevelGamerTagAndPic(aiLevel, t2dAIGamerPics);

                SoundManager.playChangeOptionSound();
            }
            else if (iss.wasStart(padIndexesPlayers))
            {
                // 2+ players necessary to start a game.
                if (numPlayers > 1)
                {
                    // Start a puzzle.
                    playStateMulti = StatePlayMulti.CreatingPuzzle;

                    // Players take up their positions each corner.
                    resetPlayers();

                    // Create the puzzle.
                    puzzleGenerator = new PuzzleGenerator(
                        puzzleSizeIndex, puzzleSize, nTeleportsToCreate, game);

                    // Generating animation info.
                    animateGenerating = new AnimateWord(AnimateWordWord.GENERATING, 1.8);
                    // The width is read once here and used by draw each frame while generating.
                    animateGeneratingWidth = animateGenerating.Width;

                    SoundManager.playChimeSound();
                }
            }
        }


        /// <summary>
        /// In this state the puzzle is being generated.
        /// </summary>
        /// <param name="gameTime">Time passed since the last call to Update.</param>
        /// <param name="iss">InputStates object to read game control input.</param>
        private void updateCreatingPuzzle(GameTime gameTime,
                                            InputStates iss)
        {
           // Cancel puzzle generation - as the abort option is displayed, the
            // X button can be pressed to cancel the puzzle generation. Long rectangular
            // ones can be particularly slow to generate.
            if (iss.wasX(padIndexesPlayers))
            {
                // The generator is told to stop before the screen is left, so it does not keep
                // working on a puzzle nobody will play.
                puzzleGenerator.abort();
                exitMainMenu();
            }
            else
            {   
                // Go to the next state if the puzzle is ready.
                if (puzzleGenerator.PuzzleIsReady)
                {
                    // puzzle stays null until the generator reports ready. draw and the playing
                    // state only read it after this point.
                    playStateMulti = StatePlayMulti.MovingHands;

                    // Get this puzzle back from the generating thread for playing.
                    puzzle = puzzleGenerator.NewPuzzle;
                }
                else
                {
                    // Generating animation running.
                    if (animateGenerating.Complete) {
                        // Restarting the word when it finishes makes it loop for as long as
                        // generation takes.
                        animateGenerating.resetAnimation();
                    }
                    animateGenerating.update(gameTime);

                    // Rotating loading ring animation.
                    LoadingRing.update(gameTime);
                }
            }
        }


        /// <summary>
        /// Moving hands to the board.
        /// </summary>
        /// <param name="gameTime">Time passed since the last call to Update.</param>
        /// <param name="iss">InputStates object to read game control input.</param>
        private void updateMovingHands(GameTime gameTime, InputStates iss)
        {
            // Hands arriving animation.
            bool allComplete = true;
            // All four moves are stepped, including those for empty slots, because resetPlayers
            // fills every entry. Play starts only when every move is complete.
            for (int i = 0; i < handMoves.Length; i++) {
                MoveFromA2B_WithAlpha hmi = handMoves[i];
                hmi.update(gameTime);
                if (!hmi.Complete) {
                    allComplete = false;
                }
            }

            // Allow play to commence when animation has finished.
            if (allComplete) {
                playStateMulti = StatePlayMulti.PlayingPuzzle;
            }
        }


        /// <summary>
        /// In this state a puzzle is in progress.
        /// </summary>
        /// <param name="gameTime">Time passed since the last call to Update.</param>
        /// <param name="iss">InputStates object to read game control input.</param>
        private void updatePlayingPuzzle(GameTime gameTime,
                                            InputStates iss)
        {   // PlayingPuzzle PlayingPuzzle PlayingPuzzle PlayingPuzzle PlayingPuzzle //
            // PlayingPuzzle PlayingPuzzle PlayingPuzzle PlayingPuzzle PlayingPuzzle //

            // If currently displaying a pop-up message, wait for its result.
            if (quickHelpDialog != null)
            {
                // Check for quick help results.
                if (quickHelpDialog.DialogResult != DialogResult.AwaitingInput)
                {
                    // While a quick help dialog is pending, nothing else on this screen takes
                    // input.
                    quickHelpDialog = null;
                }
                // Don't let the drop down menu occur on top of quick help.
            }
            else if (!game.Player.QuickHelp1Shown)
            {   // Use a single player's settings for all players.
                // Only one branch runs per update. The quick help dialogs therefore open one at a
                // time: QuickHelp1, then QuickHelp3, then QuickHelp4 when the puzzle has
                // teleports. Each flag is set as soon as its dialog is added, so each appears once
                // for as long as game.Player keeps the flag. Play input is read only when no
                // dialog is pending.
                quickHelpDialog = game.DialogMessages.addMessageAtStart(
                    "What Do I Do?", null, DialogType.QuickHelp1,
                    Sound.Chime, padIndexesPlayers);
                game.Player.QuickHelp1Shown = true;
            }
            else if (!game.Player.QuickHelp3Shown)
            {   // Use a single player's settings for all players.
                quickHelpDialog = game.DialogMessages.addMessageAtStart(
                    "Versus: Competitive Play", null, DialogType.QuickHelp3,
                    Sound.Chime, padIndexesPlayers);
                game.Player.QuickHelp3Shown = true;
            }
            // Teleports shown later in puzzle only - only once.
            else if (!game.Player.QuickHelp4Shown && (puzzle.NumberOfTeleportPairs > 0))
            {   // Use a single player's settings for all players.
                quickHelpDialog = game.DialogMessages.addMessageAtStart(
                    "Getting Harder: Teleports", null, DialogType.QuickHelp4,
                    Sound.Chime, padIndexesPlayers);
                game.Player.QuickHelp4Shown = true;
            }
            // Main menu check first as user could push start whilst having brought up
            // confirm dialogs that now mean start
            else if (pauseDialog != null)
            {
                // Check for pause menu results.
                if (pauseDialog.DialogResult != DialogResult.AwaitingInput)
                {
                    // Check for 2nd level confirm.
                    if (pauseDialog.DialogResult == DialogResult.AbortPuzzle)
                    {
                        // pauseDialog is set to null in this same update, so from the next update
                        // the confirm dialog is handled by its own branch.
                        abortConfirmDialog = game.DialogMessages.addMessageAtStart(
                            "Do you really want", "to abort this puzzle?",
                            DialogType.YesNo, Sound.Chime, padIndexesPlayers);
                    }
                    else if (pauseDialog.DialogResult == DialogResult.ResetPuzzle)
                    {
                        resetConfirmDialog = game.DialogMessages.addMessageAtStart(
                            "Do you really want", "to reset this puzzle?",
                            DialogType.YesNo, Sound.Chime, padIndexesPlayers);
                    }
                    else if (pauseDialog.DialogResult == DialogResult.HelpScreens)
                    {
                        // Additional step for specifying which screen to return to after the help.
                        ScreenHelp.BackScreen = "PlayMulti";
                        ScreenHelp.PadIndexes = padIndexesPlayers;

                        game.moveToScreen("Help");
                    }

                    pauseDialog = null;
                }
            }
            else if (abortConfirmDialog != null)
            {
                // Check for abort confirmation results.
                if (abortConfirmDialog.DialogResult != DialogResult.AwaitingInput)
                {   
                    // Check if they have decided to abort the game.
                    if (abortConfirmDialog.DialogResult == DialogResult.Yes)
                    {
                        exitMainMenu();
                    }

                    abortConfirmDialog = null;
                }
            }
            else if (resetConfirmDialog != null)
            {
                // Check for reset confirmation results.
                if (resetConfirmDialog.DialogResult != DialogResult.AwaitingInput)
                {
                    // Check if they have decided to reset the game.
                    if (resetConfirmDialog.DialogResult == DialogResult.Yes)
                    {
                        // Clues are retracted first. resetPlayers then returns every energy level
                        // to ENERGY_LEVEL_INIT and every cursor to its corner, and clears selected
                        // clues.
                        puzzle.retractAllClues();
                        resetPlayers();
                    }

                    resetConfirmDialog = null;
                }
            }
            else
            {   // If start button is pressed, pause the game, if focus is lost,
                // pause the game,
                if (iss.wasStart(padIndexesPlayers) || iss.wasBack(padIndexesPlayers) ||
                    !game.IsActive)
				{
                    // Losing focus also pauses the game. While the dialog is pending the branches
                    // above run instead, so the dialog is added only once.
                    pauseDialog = game.DialogMessages.addMessageAtStart(
                        "Puzzle Paused", null, DialogType.PuzzlePause,
                        Sound.Chime, padIndexesPlayers);
                }
                else
                {
                    // Play now.
                    puzzle.updateMulti(gameTime, iss, players);

                    // Check for the end of a puzzle.
                    if (puzzle.isComplete()) {
                        // Ranks are worked out only on the update the puzzle completes, since the
                        // state then leaves PlayingPuzzle.
                        playStateMulti = StatePlayMulti.CompletedPuzzle;

                        // No selected clue in the end (e.g. don't hilite the last move).
                        unselectAllClues();

                        // Call out winners.
                        winners = new int[4];

                        // Find highest score.
                        int highestScore = -1;
                        // Ranks are dense and ties share a rank. Energy levels 50, 50, 30, 10 give
                        // 1, 1, 2, 3. Levels 50, 40, 30, 10 give 1, 2, 3, 0.
                        for (int i = 0; i < players.Length; i++)
                        {
                            Player p = players[i];
                            if (p != null) {
                                if (p.EnergyGauge.EnergyLevel > highestScore) {
                                    highestScore = p.EnergyGauge.EnergyLevel;
                                }
                            }
                        }
                        // Assign equal gold (=1) to those that have the highest.
                        for (int i = 0; i < players.Length; i++) {
                            Player p = players[i];
                            if (p != null) {
                                if (p.EnergyGauge.EnergyLevel == highestScore) {
                                    winners[i] = 1;
                                }
                            }
                        }

                        // Repeat for blue color.
                        highestScore = -1;
                        // Only players not yet ranked count towards the level for second place.
                        for (int i = 0; i < players.Length; i++)
                        {
                            Player p = players[i];
                            if (p != null && winners[i] == 0 && p.EnergyGauge.EnergyLevel > highestScore) {
                                highestScore = p.EnergyGauge.EnergyLevel;
                            }
                        }
                        for (int i = 0; i < players.Length; i++) {
                            Player p = players[i];
                            if (p != null) {
                                if (p.EnergyGauge.EnergyLevel == highestScore) {
                                    winners[i] = 2;
                                }
                            }
                        }

                        // Repeat for pink color.
                        highestScore = -1;
                        // Only players still unranked count towards the level for third place.
                        for (int i = 0; i < players.Length; i++)
                        {
                            Player p = players[i];
                            if (p != null && winners[i] == 0 && p.EnergyGauge.EnergyLevel > highestScore) {
                                highestScore = p.EnergyGauge.EnergyLevel;
                            }
                        }
                        for (int i = 0; i < players.Length; i++) {
                            Player p = players[i];
                            if (p != null) {
                                if (p.EnergyGauge.EnergyLevel == highestScore) {
                                    winners[i] = 3;
                                }
                            }
                        }


                        SoundManager.playCorrectGuess();
                    }
                }

            }
        }


        /// <summary>
        /// In this state the puzzle is completed.
        /// </summary>
        /// <param name="gameTime">Time passed since the last call to Update.</param>
        /// <param name="iss">InputStates object to read game control input.</param>
        private void updateCompletedPuzzle(GameTime gameTime,
                                            InputStates iss)
        {
            // This returns to the main menu with game.Player's gauge set back to colour 0 and
            // wandering, the same steps exitMainMenu takes.
            if (iss.wasB(padIndexesPlayers))
            {
                // Back to main menu ready for the next level.
                game.Player.EnergyGauge.setColour(0);
                game.Player.EnergyGauge.setGaugeWandering();
                game.moveToScreen("MainMenu");
            }
        }
        




        /// <summary>
        /// Allows the game screen to draw itself on the screen, and play any music.
        /// </summary>
        /// <param name="gameTime">Time passed since the last call to Draw,
        /// in miliseconds.</param>
        /// <param name="spriteBatch">SpriteBatch object to draw this screen.</param>
        public override void draw(GameTime gameTime, SpriteBatch spriteBatch, int offset)
        {
            //////// DRAWING DRAWING DRAWING DRAWING DRAWING //
            //////// DRAWING DRAWING DRAWING DRAWING DRAWING //
 


            Texture2D t2dClueGraphic = game.getClueGraphic(puzzleSizeIndex);


            int numPlayers = numberOfPlayers();



            // Choice of level with graphic, and puzzle number, if shown.
            if (t2dLevel != null)
            {
                game.drawLevelInfo(t2dLevel, t2dPuzzleNumber, offset);
            }



            // Show the board if level graphic was shown. Be careful 
            // accessing a puzzle, as state may mean a puzzle hasn't
            // been generated yet.
            if (puzzle != null)
            {
                game.drawBoard(puzzle.Cols, puzzle.Rows, offset);
            }



            // Create puzzle state - 
            //   If you hit X while generating a multi-player puzzle, it is aborted.
            if (playStateMulti == StatePlayMulti.CreatingPuzzle)
            {
                // Positions are taken from the safe area. The split-screen offset shifts x only.
                int x = LaserLogicGame.SAFE_X + 50 + offset;
                int y = LaserLogicGame.SAFE_Y + 200;

                // "Generating" plus a spinning clue ring.
                DrawHelper.drawBorderSquares(spriteBatch, x-47, y-44, 43, 20, Background.T2DBackground);
                animateGenerating.draw(spriteBatch, x, y);
                // The ring is centred under the word using the width saved when generation
                // started.
                LoadingRing.draw(spriteBatch, x + (animateGeneratingWidth / 2), y + 170,
					(offset == 0), game);

                // Cancel button.
                DrawHelper.drawButtonString(spriteBatch, game.Font,
                    game.T2DButtonX, "Abort Puzzle Generation", x+72, y + 320, Color.White);
            }
            else if (playStateMulti == StatePlayMulti.MovingHands)
            {
                // Puzzle is now shown grayed out, rows/cols/teleport added.
                puzzle.drawMulti(spriteBatch, gameTime, t2dClueGraphic, offset, false,
                    players);
            }
            else if (playStateMulti == StatePlayMulti.PlayingPuzzle)
            {
                // Pause button is handled by the main screen for single player, for
                // all players for consistency.

                puzzle.drawMulti(spriteBatch, gameTime, t2dClueGraphic, offset, true,
                    players);
            }
            else if (playStateMulti == StatePlayMulti.CompletedPuzzle)
            {
                puzzle.drawMulti(spriteBatch, gameTime, t2dClueGraphic, offset, false,
                    players);
            }
            else if (playStateMulti == StatePlayMulti.SelectingPlayers)
            {   // --------------------- Selecting state -----------------------------------//

                // Which kinds of players have already joined.
                int numHumanPlayers = numberOfHumanPlayers();
                bool aiPresent = hasAIPlayer();

                // Button lines.
                string aToJoin = null;
                string bToExit = null;
                string xToAdd = null;
                string dpadLeft = null;
                string dpadRight = null;
                string startToStart = null; 


                // A to join
                if (numPlayers < 4)
                {
                    aToJoin = "Join Game";
                }

                // B to exit
                if (numHumanPlayers == 0)
                {   // Special case - no players joined yet.
                    bToExit = "Main Menu";
                }
                else
                {   // Players can leave the game.
                    bToExit = "Leave Game";
                }

                // X and dpad shown once local players have joined.
                if (numHumanPlayers > 0)
                {
                    // X to add remove AI
                    if (aiPresent)
                    {   
                        xToAdd = "Remove A.I.";
                    }
                    else if (numPlayers < 4)
                    {
                        xToAdd = "Add A.I.";
                    }

                    // dpad for adjusting AI level
                    if (aiPresent)
                    {
                        // dpad left to lower AI level 
                        if (aiLevel != ComputerLevel.Easy)
                        {
                            dpadLeft = "A.I. Easier";
                        }

                        // dpad right to raise AI level
                        if (aiLevel != ComputerLevel.Extreme)
                        {
                            dpadRight = "A.I. Harder";
                        }
                    }
                }

                // START to start game once 2+ players joined.
                if (numPlayers > 1)
                {
                    startToStart = "Start Game";
                }


                // Draw text.
                if (game.InDevelopmentMode)
                {
                    if (gameTime.IsRunningSlowly) {
                        // Joining a null aToJoin still gives "SLOW:", which is then drawn.
                        aToJoin = "SLOW:" + aToJoin;
                    }
                }

                int x = LaserLogicGame.SAFE_X + 160 + offset;
                int y = LaserLogicGame.SAFE_Y + 166;

                // Gray border squares.
                DrawHelper.drawBorderSquares(spriteBatch, x-40, y-40, 21, 23, Background.T2DBackground);

                // A to join
                if (aToJoin != null) {
                    DrawHelper.drawButtonString(spriteBatch, game.Font, 
                        game.T2DButtonA, aToJoin, x, y, Color.White);
                    y += 50;
                }

                // B to exit
                if (bToExit != null) {
                    DrawHelper.drawButtonString(spriteBatch, game.Font, 
                        game.T2DButtonB, bToExit, x, y, Color.White);
                    y += 50;
                }

                // X and dpad shown once local players have joined.
                // X to add remove AI
                if (xToAdd != null) {
                    DrawHelper.drawButtonString(spriteBatch, game.Font, 
                        game.T2DButtonX, xToAdd, x, y, Color.White);
                    y += 50;
                }

                // dpad for adjusting AI level
                if (dpadLeft != null) {
                    DrawHelper.drawButtonString(spriteBatch, game.Font, 
                        game.T2DButtonDPadLeft, dpadLeft, x, y, Color.White);
                }
                // Both dpad rows always take their space, even when their labels are hidden, so
                // the Start line keeps its place.
                y += 50;
                if (dpadRight != null) {
                    DrawHelper.drawButtonString(spriteBatch, game.Font, 
                        game.T2DButtonDPadRight, dpadRight, x, y, Color.White);
                }
                y += 50;

                // START to start game once 2+ players joined.
                if (startToStart != null) {
                    DrawHelper.drawButtonString(spriteBatch, game.Font, 
                        game.T2DButtonStart, startToStart, x, y, Color.White);
                    y += 50;
                }
            }


            // Each player has a photo, a player number on zigzags and a status area.
            int px = initialPlayerX() + offset;
            int py = initialPlayerY();
            for (int i = 0; i < players.Length; i++)
            {
                Player p = players[i];
                if (p != null)
                {
                    p.draw(spriteBatch, game.GamerFont, px, py);

                    if (playStateMulti == StatePlayMulti.SelectingPlayers ||
                        playStateMulti == StatePlayMulti.CreatingPuzzle ||
                        playStateMulti == StatePlayMulti.MovingHands) {
                        /* will have moved to the position */
                        spriteBatch.Draw(game.T2DCursorPoint[i], 
                            new Vector2(handMoves[i].X + offset, handMoves[i].Y), Color.White);
                    }


                    if (playStateMulti != StatePlayMulti.SelectingPlayers) {
                        // Status area - only for puzzle playing.
                        p.EnergyGauge.draw(spriteBatch, px + EnergyGauge.PLAYER_TO_ENERGY_GAUGE_X, 
                            py + EnergyGauge.PLAYER_TO_ENERGY_GAUGE_Y, false, game);
                    }


                    // If completed, draw rosettes for those that win.
                    if ((playStateMulti == StatePlayMulti.CompletedPuzzle) &&
                        (winners[i] != 0)) {
                        // After puzzle completed.
                        
                        Texture2D t2d = t2dRosette1;
                        // Gold is the default texture; ranks 2 and 3 replace it.
                        if (winners[i] == 2) {
                            t2d = t2dRosette2;
                        }
                        if (winners[i] == 3) {
                            t2d = t2dRosette3;
                        }
                        spriteBatch.Draw(t2d, new Rectangle(px + 78, py, 54, 54), 
                            game.WhiteAlphaPulse1);


                        // Sparkles if away from centre split screen boundary.
                        if ((winners[i] == 1) && (offset == 0)) {
                            // With two gold winners the counter advances twice per draw, so stars
                            // come out twice as often.
                            particleRelease++;
                            // Release a particle every N updates.
                            if (particleRelease > 4) {
                                particleRelease = 0;
                                game.ParticleEffectJonStars.Trigger(
                                    new Vector2(px + 64, py + 40));
                            }
                        }
                    }
                }

                // Next row.
                py -= GAP_Y;
            }


            // "B to Back" text on info area
            if (playStateMulti == StatePlayMulti.CompletedPuzzle) {
                
                int x = game.InfoAreaLeftX + 26 + offset;
                int y = LaserLogicGame.SAFE_Y + 164;

                DrawHelper.drawButtonString(spriteBatch, game.Font,
                    game.T2DButtonB, "Back", x, y, Color.White);
            }
        }


        /// <summary>
        /// Reset the screen when need for starting a new game.
        /// </summary>
        public override void resetScreen()
        {
            // Dropping the dialog references lets a new game begin with no dialog pending. The
            // quick help flags on game.Player are not touched here, so help already shown is not
            // repeated.
            quickHelpDialog = null;
            pauseDialog = null;
            abortConfirmDialog = null;
            resetConfirmDialog = null;
        }



        //////////////////////////////
        // Private Player functions //
        //////////////////////////////


        /// <summary>
        /// Find the number of players being used for a multi-player puzzle.
        /// </summary>
        /// <returns>Number of players.</returns>
        private int numberOfPlayers()
        {
            // AI players are counted too, so one local player and one AI make two and allow Start.
            int n = 0;
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null)
                {
                    n++;
                }
            }
            return n;
        }

        /// <summary>
        /// Find the number of human (non-AI) players being used for a puzzle.
        /// </summary>
        /// <returns>Number of human players.</returns>
        private int numberOfHumanPlayers()
        {
            int n = 0;
            for (int i = 0; i < players.Length; i++)
            {
                Player p = players[i];
                if ((p != null) && (!p.IsAI))
                {
                    n++;
                }
            }
            return n;
        }

        /// <summary>
        /// Whether there is an AI player or not.
        /// </summary>
        /// <returns>True if an AI player is in the game, otherwise false.</returns>
        private bool hasAIPlayer()
        {
            return (getAIPlayer() != null);
        }

        /// <summary>
        /// Find the AI player in the game.
        /// </summary>
        /// <returns>AI player, or null if there is not one.</returns>
        private Player getAIPlayer()
        {
            // Returns the AI in the lowest slot.
            for (int i = 0; i < players.Length; i++)
            {
                Player p = players[i];
                if ((p != null) && (p.IsAI))
                {
                    return p;
                }
            }
            return null;
        }

        /// <summary>
        /// Find the player in multiple players that corresponds to that
        /// pad index.
        /// </summary>
        /// <param name="padIndex">0-3 or PAD_INDEX_PLAYER_NONE.</param>
        /// <returns>Player or null if not one.</returns>
        private Player findPlayerByPadIndex(int padIndex)
        {
            // Returns the first match. The join check in updateSelectingPlayers keeps each pad to
            // one slot.
            for (int i = 0; i < players.Length; i++)
            {
                Player p = players[i];
                if ((p != null) && (p.PadIndex == padIndex))
                {
                    return p;
                }
            }
            return null;
        }

        /// <summary>
        /// Find the first free slot for a player in the array.
        /// </summary>
        /// <returns>Index 0-3 or -1 if no free slots.</returns>
        private int firstFreeSlotIndex()
        {
            // Lowest free slot first, so the next player to join takes the colour and corner of a
            // player who left a lower slot.
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] == null) {
                    return i;
                }
            }
            return -1;
        }


        /// <summary>
        /// Arrange all players for new game, either at the start, or if a reset is
        /// performed, or if the players have completed a puzzle and want to replay it.
        /// </summary>
        private void resetPlayers()
        {
            // Called from initNewPuzzle, when Start is pressed and on a confirmed reset. Every
            // call returns energy to the initial level, cursors to their corners, and hands to
            // their start positions.
            for (int i = 0; i < players.Length; i++)
            {
                Player p = players[i];
                if (p != null)
                {
                    p.EnergyGauge.setGaugeEnergyLevel(ENERGY_LEVEL_INIT, true);
                    // Each slot has a fixed corner; see createCursorForIndex.
                    ColRow cri = createCursorForIndex(i);
                    p.Cursor.Col = cri.Col;
                    p.Cursor.Row = cri.Row;

                    // Allow AI players to move.
                    if (p.IsAI)
                    {
                        // Without this reset an AI player may not move once the new puzzle starts.
                        p.resetAIMoveTimer();
                    }
                }
            }

            unselectAllClues();


            // Assign pad index for local player that joined. (only)
            for (int i = 0; i < padIndexesPlayers.Length; i++)
            {
                // The list is rebuilt from nothing, so only human players in occupied slots have
                // pads listed. AI and empty slots hold PAD_INDEX_PLAYER_NONE, and their entries
                // are ignored by the input checks.
                padIndexesPlayers[i] = InputStates.PAD_INDEX_PLAYER_NONE;
            }
            for (int i = 0; i < players.Length; i++)
            {
                Player p = players[i];
                if ((p != null) && (!p.IsAI))
                {
                    padIndexesPlayers[i] = p.PadIndex;
                }

            }


            // Hands initial positions - if moved, start positions animate across.
            int xA = initialPlayerX() + 90;
            // Hand starts follow the player rows in draw. They use the same origin, step up by
            // GAP_Y per slot, and are shifted 90 right and 4 down.
            int yA = initialPlayerY() + 4;
            // Every slot gets a move, occupied or not, so updateMovingHands and draw can index
            // handMoves without null checks.
            for (int i = 0; i < handMoves.Length; i++) {
                ColRow cri = createCursorForIndex(i);
                int boxSize = game.BoxSize;
				// The target sits near the centre of the corner box. With box size 60 and col 7,
				// xB is SAFE_X + 420 + 30 - 20 = SAFE_X + 430. With row 7, yB is SAFE_Y + 420 + 30
				// - 3 = SAFE_Y + 447.
				int xB = LaserLogicGame.SAFE_X + cri.Col * boxSize + (boxSize /2 ) - 20;
                int yB = LaserLogicGame.SAFE_Y + cri.Row * boxSize + (boxSize /2 ) - 3;

                // Over 1 second.
                handMoves[i] = new MoveFromA2B_WithAlpha(xA, yA, 1.0f, xB, yB, 1.0f, 1000);
                yA -= GAP_Y;
            }
        }

        /// <summary>
        /// Create a cursor location for any corner of the board. The first two
        /// players start at opposite corners, so that a 2 player puzzle is fair,
        /// and the other two take the remaining corners.
		///  Eg: 0   3
        ///      2   1
        /// </summary>
        /// <param name="index">0-3 corresponding to corner of board.</param>
        /// <returns>COl and Row in a structure with values 0 or (puzzleSize-1).</returns>
        private ColRow createCursorForIndex(int index)
        {
            int col = 0;
            int row = 0;

            // With puzzleSize 8, index 0 gives (0,0), 1 gives (7,7), 2 gives (0,7) and 3 gives
            // (7,0). Any other index falls to (0,0).
            if (index == 1 || index == 3)
            {   // Right corner.
                col = puzzleSize - 1;
            }
            if ((index == 1) || (index == 2))
            {   // Bottom corner.
                row = puzzleSize - 1;
            }

            return new ColRow(col, row);
        }


        /// <summary>
        /// Exit the puzlle being played and get back to the main menu.
        /// </summary>
        private void exitMainMenu()
        {
            // The local player's gauge goes back to colour 0 and wandering whichever way the
            // puzzle is left.
            game.moveToScreen("MainMenu");
            game.Player.EnergyGauge.setColour(0);
            game.Player.EnergyGauge.setGaugeWandering();
        }


        /// <summary>
        /// Upper left player hand location.
        /// </summary>
        private int initialPlayerX()
        {
            // Shared by draw and resetPlayers, so each hand starts beside its player row.
            return game.CentreX + Player.PLAYER_FROM_CENTRE_X - 80;
        }
        private int initialPlayerY()
        {
            return Player.PLAYER_Y + 24;
        }


        /// <summary>
        /// After a puzzle is completed and awaiting return to main menu,
        /// ensure no highlights on clues.
        /// </summary>
        private void unselectAllClues()
        {
            // Also called from resetPlayers, so a reset or new start clears every highlight.
            for (int i = 0; i < players.Length; i++)
            {
                Player p = players[i];
                if (p != null) {
                    p.SelectedNumberClue = null;
                }
            }
        }
    }
}
