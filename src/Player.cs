using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using System.IO;
using System.Linq;

namespace LaserLogic
{
    /// <summary>
    /// Everything to do with a human player, or a computer player. This hold's their cursors (for
    /// drawing the various states, e.g. grabbing, moving, idle), their energy gauge, the puzzles they have
    /// unlocked, their colour in the game, how long to wait between making moves, portraits and passive aggressive
    /// behaviour.
    /// </summary>
    public class Player
    {
        /// <summary>
        /// Where human players start on the x axis. Along with PLAYER_Y, we grow beyond these points to 
        /// where the other players will be.
        /// 
        /// For two players, one is at FROM_CENTRE_X to the left of the middle, the other at FROM_CENTRE_X to the 
        /// right of the middle
        /// </summary>
        public static int PLAYER_FROM_CENTRE_X = 347;

        /// <summary>
        /// Where human players start on the y axis. Well down the table
        /// </summary>
        public static int PLAYER_Y = LaserLogicGame.SAFE_Y + 418;

        /// <summary>
        /// How long a human player has to change his/her mind in multiplayer mode
        /// </summary>
        public static double HUMAN_HOLD_LENGTH_MS = 3000;

        // The main game
        private LaserLogicGame game;

        // Index of the player pad (0-3 for the four controllers)
        private int padIndex;

        // Their portrait and gamer tag
        private Texture2D gamerPic;
        private string gamerTag;


        // The array of unlocked puzzles. If the player has unlocked level 2 for size 0 (3x3) the array looks like this:
        // [2][-1][-1][-1]
        // A value of -1 represents no puzzles viewed for that size. The second inde (0-3) represents the game size.
        // The index into unlockedPuzzles represents the size as described in Puzzle (PSI_3x3).
        private int[] unlockedPuzzles;

        // How much energy the player has
        private EnergyGauge energyGauge;

        // Whether the player is a computer player, and if so, what level we are at
        private bool isAI;
        private ComputerLevel computerLevel;

        // The player's cursor's position
        private ColRow cursor;

        // All the states of the player's cursors
        private Texture2D[] t2dCursors;

        // Whether we are holding a clue
        private NumberClue selectedNumberClue;

        // Whether we have moved it since choosing
        private bool hasMovedSelectedClue;

        // Where we want to move it once moving in multiplayer mode (differs from reality)
        private ColRow destinationPos;

        // The direction we want to send it in in multiplayer mode
        private NumberClueSelection destinationDirection;

        // The amount of time to wait before the player makes another move in multiplayer mode
        private double timeToNextMoveMS;

        // An interesting fact - no matter what number of game instances, the last selected
        // move is always recorded - e.g. you might not move it because the destination
        // cell would be adjacent to an occupied cell, but it is recorded
        private NumberClueSelection lastSelectedMove = NumberClueSelection.NothingSelected;

        /// <summary>
        /// Shared 1x1 white texture
        /// </summary>
        static Texture2D t2dWhite;

        // The outline image for the human player
        static Texture2D t2dGamerTagHolder;

        // The unknown gamer image, shown when gamers disconnect
        static Texture2D t2dUnknownGamerPic;

        // Icon to dislay on the gamer pic when the game saves data
        static Texture2D t2dSavingIcon;

        // Help system
        private bool quickHelp1Shown;
        private bool quickHelp2Shown;
        private bool quickHelp3Shown;
        private bool quickHelp4Shown;
        private bool tutorialShown;




        /// <summary>
        /// Constructor for a human player
        /// </summary>
        /// <param name="pIndex">The pad index (0-3)</param>
        /// <param name="colourIndex">The player's colour</param>
        public Player(int pIndex, int colourIndex, LaserLogicGame g)
        {
            // Keep a reference to the main game
            game = g;

            // Keep pad index
            padIndex = pIndex;
            // Not an AI player
            isAI = false;

            // Set the guest tag and portrait first: setGamerTagPic returns early when no gamer is
            // signed in on this pad, and the guest values then remain. loadContent must have run,
            // or the guest portrait is null.
            setToGuestPlayer();
            SignedInGamer s = findSignedInGamer();
            setGamerTagPic(s);

            // Create an energy gauge
            energyGauge = new EnergyGauge(colourIndex, EnergyGaugeType.Energy);
            // This must come after the energy gauge is created, because setColour calls
            // energyGauge.setColour.
            setColour(colourIndex, g);

            // The cursor
            cursor = new ColRow(0, 0);

            // Puzzles unlocked
            unlockedPuzzles = new int[4];
            // The array is sized to four, one entry per puzzle size, and is reset before the trial
            // override below.
            resetUnlockedPuzzles();

            // If this is a trial, artifically unlock two puzzles
            if (Guide.IsTrialMode)
            {
                // Trial mode opens puzzles 0 to 3 in the first two sizes. unlockPuzzle returns
                // early in trial mode, so these values never change during a trial.
                unlockedPuzzles[0] = 3;
                unlockedPuzzles[1] = 3;
            }
        }

        /// <summary>
        /// Constructor for a computer player. It never creates unlockedPuzzles, so the
        /// puzzle-unlock and save methods must only be used on human players.
        /// </summary>
        public Player(ComputerLevel cl,
                    Texture2D[] pics,
                    int colourIndex,
                    LaserLogicGame g)
        {
            // Keep a reference to the main game
            game = g;

            // Ai doesn't care much for pad index
            padIndex = InputStates.PAD_INDEX_PLAYER_AI;
            // AI indeed
            isAI = true;

            // pics needs an entry at the index for this level (0 for Easy up to 4 for Extreme).
            setAILevelGamerTagAndPic(cl, pics);


            // Energy gauge
            energyGauge = new EnergyGauge(colourIndex, EnergyGaugeType.Energy);
            setColour(colourIndex, g);

            // Cursor
            cursor = new ColRow(0, 0);
        }

        /// <summary>
        /// Loads content - this is a class method.
        /// </summary>
        /// <param name="Content"></param>
        /// <param name="w"></param>
        public static void loadContent(ContentManager Content, Texture2D w)
        {
            // The white texture is supplied by the caller and shared, not loaded here. All these
            // statics are shared by every Player.
            t2dWhite = w;

            t2dGamerTagHolder = Content.Load<Texture2D>("orts\\gamertagholder");
            t2dSavingIcon = Content.Load<Texture2D>("orts\\saving-icon");
            t2dUnknownGamerPic = Content.Load<Texture2D>("orts\\unknowngamer");
        }

        /// <summary>
        /// Accesses the controller's index
        /// </summary>
        public int PadIndex
        {
            get { return padIndex; }
        }

        /// <summary>
        /// Accesses the portrait
        /// </summary>
        public Texture2D GamerPic
        {
            get { return gamerPic; }
            set { gamerPic = value; }
        }

        /// <summary>
        /// Accesses the gamertag
        /// </summary>
        public string GamerTag
        {
            get { return gamerTag; }
        }

        /// <summary>
        /// Access's the player's energy gauge
        /// </summary>
        public EnergyGauge EnergyGauge
        {
            get { return energyGauge; }
        }

        /// <summary>
        /// Accesses the player's current cursor position
        /// </summary>
        public ColRow Cursor
        {
            get { return cursor; }
        }

        /// <summary>
        /// Accesses the player's cursor images
        /// </summary>
        public Texture2D[] T2DCursors
        {
            get { return t2dCursors; }
        }
        /// <summary>
        /// Whether this is an AI player
        /// </summary>
        public bool IsAI
        {
            get { return isAI; }
        }

        /// <summary>
        /// How long until we can make another move in multiplayer mode
        /// </summary>
        public double TimeToNextMoveMS
        {
            get
            {
                return timeToNextMoveMS;
            }
            set
            {
                timeToNextMoveMS = value;
            }
        }

        /// <summary>
        /// Accesses the selected clue
        /// </summary>
        public NumberClue SelectedNumberClue
        {
            get { return selectedNumberClue; }
            set { selectedNumberClue = value; }
        }

        /// <summary>
        /// Whether there is a selected clue
        /// </summary>
        public bool IsClueSelected
        {
            get { return selectedNumberClue != null; }
        }

        /// <summary>
        /// Has the selected clue been moved since it was chosen?
        /// </summary>
        public bool HasMovedSelectedClue
        {
            get { return hasMovedSelectedClue; }
            set { hasMovedSelectedClue = value; }
        }



        /// <summary>
        /// Accesses the position the gamer wants to move a clue to
        /// </summary>
        public ColRow DestinationPos
        {
            get { return destinationPos; }
            set { destinationPos = value; }
        }

        /// <summary>
        /// Accesses the direction of a wanted move
        /// </summary>
        public NumberClueSelection DestinationDirection
        {
            get { return destinationDirection; }
            set { destinationDirection = value; }
        }

        /// <summary>
        /// Accesses the last selected move
        /// </summary>
        public NumberClueSelection LastSelectedMove
        {
            get { return lastSelectedMove; }
            set { lastSelectedMove = value; }
        }

        /// <summary>
        /// Access the first quick help message flag (has it been shown?)
        /// </summary>
        public bool QuickHelp1Shown
        {
            get { return quickHelp1Shown; }
            set { quickHelp1Shown = value; }
        }

        /// <summary>
        /// Access the second quick help message flag (has it been shown?)
        /// </summary>
        public bool QuickHelp2Shown
        {
            get { return quickHelp2Shown; }
            set { quickHelp2Shown = value; }
        }

        /// <summary>
        /// Access the third quick help message flag (has it been shown?)
        /// </summary>
        public bool QuickHelp3Shown
        {
            get { return quickHelp3Shown; }
            set { quickHelp3Shown = value; }
        }

        /// <summary>
        /// Access the fourth quick help message flag (has it been shown?)
        /// </summary>
        public bool QuickHelp4Shown
        {
            get { return quickHelp4Shown; }
            set { quickHelp4Shown = value; }
        }

        /// <summary>
        /// Access the tutorial shown flag
        /// </summary>
        public bool TutorialShown
        {
            get { return tutorialShown; }
            set { tutorialShown = value; }
        }

        /// <summary>
        /// Sets the cursor to the correct number
        /// </summary>
        /// <param name="colourIndex">The colour of the player</param>
        /// <param name="game">The laser logic game, mainly for holding the cursor images</param>
        public void setColour(int colourIndex, LaserLogicGame game)
        {
            // colourIndex must be valid for the game's cursor arrays. The slots are fixed: 0 idle,
            // 1 grab, 2 point.
            energyGauge.setColour(colourIndex);
            t2dCursors = new Texture2D[3];
            t2dCursors[0] = game.T2DCursorIdle[colourIndex];
            t2dCursors[1] = game.T2DCursorGrab[colourIndex];
            t2dCursors[2] = game.T2DCursorPoint[colourIndex];
        }

        /// <summary>
        /// Called to get data from the saved data object
        /// </summary>
        /// <param name="sd">The saved data collection</param>
        public void getFromSavedData(SavedData sd)
        {
            // With no saved data, the current unlock and help state is kept as it is.
            if (sd == null) return;

            // Unlocked puzzles
            int[] ups = sd.getUnlockedPuzzles(gamerTag);
            if (ups != null) 
            {
                // This replaces the array reference rather than copying it, so later unlocks
                // modify the array that getUnlockedPuzzles returned.
                unlockedPuzzles = ups;
            }

            // The boelans
            bool[] bools = sd.getBools(gamerTag);
            if (bools != null)
            { 
                // Quick help flags
                quickHelp1Shown = bools[0];
                quickHelp2Shown = bools[1];
                quickHelp3Shown = bools[2];
                quickHelp4Shown = bools[3];
                // Tutorial flags
                if (bools.Length > 4)
                {
                    tutorialShown = bools[4];
                }
            }
        }

        /// <summary>
        /// Called to put data into the payer's saved data store
        /// </summary>
        /// <param name="sd">The saved data collection</param>
        public void putToSavedData(SavedData sd)
        {
            // Stored under gamerTag, so the tag must be the same when it is read back in
            // getFromSavedData.
            sd.addUnlockedPuzzles(gamerTag, unlockedPuzzles);

            // The order must match getFromSavedData: four quick-help flags, then the tutorial
            // flag.
            bool[] bools = new bool[5];
            bools[0] = quickHelp1Shown;
            bools[1] = quickHelp2Shown;
            bools[2] = quickHelp3Shown;
            bools[3] = quickHelp4Shown;
            bools[4] = tutorialShown;
            sd.addBools(gamerTag, bools);
        }

        /// <summary>
        /// Asks if a particular size puzzle has been unlocked
        /// </summary>
        /// <param name="puzzleSizeIndex">The size (Puzzle.PSI_3x3 to Puzzle.PSI_12x12)</param>
        /// <param name="puzzleIndex">The index within the size</param>
        /// <returns>True if the player has unlocked it, false otherwise</returns>
        public bool isPuzzleUnlocked(int puzzleSizeIndex, int puzzleIndex)
        {
            // An entry of -1 means no puzzle of that size is open, so even index 0 fails. An entry
            // of 4 opens indices 0 to 4.
            return unlockedPuzzles[puzzleSizeIndex] >= puzzleIndex;
        }

        /// <summary>
        /// Returns the greatest puzzle - this is for moving cursor selection when a new set of puzzles is unlocked
        /// e.g. he currently picks from five puzzles, when he wins, it changes to ten - put his cursor on the fourth
        /// automatically
        /// </summary>
        /// <param name="puzzleSizeIndex">The size (Puzzle.PSI_3x3 to Puzzle.PSI_12x12)</param>
        public int greatestUnlockedPuzzle(int puzzleSizeIndex)
        {
            return unlockedPuzzles[puzzleSizeIndex];
        }

        /// <summary>
        /// Asks the player to veiw (technically to complete, but you can view a puzzle during a demo)
        /// a particular puzzle. 
        /// </summary>
        /// <param name="puzzleSizeIndex">One of Puzzle.PSI_3x3 to Puzzle.PSI_12x12</param>
        /// <param name="puzzleIndex">The index within the size</param>
        /// <returns>Nothing, a new sixth puzzle for a size, or a new puzzle size</returns>
        public UnlockResult unlockPuzzle(int puzzleSizeIndex, int puzzleIndex)
        {
            // Progress is frozen in trial mode.
            if (Guide.IsTrialMode) return UnlockResult.Nothing;

            // Progress only grows. Replaying an earlier or the same puzzle changes nothing.
            if (unlockedPuzzles[puzzleSizeIndex] >= puzzleIndex)
            {
                return UnlockResult.Nothing;
            }

            // Set the unlocked puzzle index to the greatest viewed
            unlockedPuzzles[puzzleSizeIndex] = puzzleIndex;

            // Do we just unlocked a new set of five?
            if (puzzleIndex == 4 && puzzleSizeIndex < Puzzle.PSI_12X12)
            {
                unlockPuzzle(puzzleSizeIndex + 1, 0);
                return UnlockResult.NextRow;
            }

            return UnlockResult.NextPuzzle;

        }

        /// <summary>
        /// Sets the gamertag and portrait for the AI
        /// </summary>
        /// <param name="cl">The computer level we want gamertags from</param>
        /// <param name="pics">The portraits for each computer level</param>
        public void setAILevelGamerTagAndPic(ComputerLevel cl, Texture2D[] pics)
        {
            computerLevel = cl;

            // Easy is the default, so any level not matched below keeps the Easy tag and pics[0].
            gamerTag = "A.I. Easy";
            gamerPic = pics[0];

            if (cl == ComputerLevel.Medium)
            {
                gamerTag = "A.I. Medium";
                gamerPic = pics[1];
            }
            else if (cl == ComputerLevel.Hard)
            {
                gamerTag = "A. I. Hard";
                gamerPic = pics[2];
            }
            else if (cl == ComputerLevel.Expert)
            {
                gamerTag = "A. I. Expert";
                gamerPic = pics[3];
            }
            else if (cl == ComputerLevel.Extreme)
            {
                gamerTag = "A. I. Extreme";
                gamerPic = pics[4];
            }
        }

        /// <summary>
        /// Sets the AI's delay between moves from its level, and resets the static human hold time
        /// to match.
        /// </summary>
        public void resetAIMoveTimer()
        {

            // The final else covers Extreme and any other level, giving 50 ms.
            if (computerLevel == ComputerLevel.Easy)
            {
                timeToNextMoveMS = 3000;
            }
            else if (computerLevel == ComputerLevel.Medium)
            {
                timeToNextMoveMS = 1000;
            }
            else if (computerLevel == ComputerLevel.Hard)
            {
                timeToNextMoveMS = 350;
            }
            else if (computerLevel == ComputerLevel.Expert)
            {
                timeToNextMoveMS = 180;
            }
            else
            {
                timeToNextMoveMS = 50;
            }

            // HUMAN_HOLD_LENGTH_MS is static, so this changes the hold time for every player. Hard
            // gives 350, raised to 1000; Easy keeps 3000.
            HUMAN_HOLD_LENGTH_MS = timeToNextMoveMS;
            // Humans get at least a second, no matter what the AI setting is
            if (HUMAN_HOLD_LENGTH_MS < 1000)
            {
                HUMAN_HOLD_LENGTH_MS = 1000;
            }
        }


        /// <summary>
        /// Gets a reference to a signed in gamer of there is one
        /// </summary>
        /// <returns></returns>
        public SignedInGamer findSignedInGamer()
        {
            // Returns the first gamer whose PlayerIndex, as an int, equals this pad index, or null
            // if there is none.
            foreach (SignedInGamer s in Gamer.SignedInGamers)
            {
                if ((int)s.PlayerIndex == padIndex) return s;
            }

            return null;
        }

        /// <summary>
        /// Sets the gamertag and pic to unknown - i.e. for when they leave a multiplayer communications session
        /// </summary>
        public void setToGuestPlayer()
        {
            // The number is one-based: pad 0 shows "Guest 1".
            gamerTag = "Guest " + (padIndex + 1);
            gamerPic = t2dUnknownGamerPic;
        }

        /// <summary>
        /// Sets the gamertag and portrait from a signed in gamer
        /// </summary>
        /// <param name="sig"></param>
        public void setGamerTagPic(SignedInGamer sig)
        {
            if (sig == null) return;

            // Gamertag
            gamerTag = sig.Gamertag;
            // If reading the profile or picture fails for any reason, the tag has already changed
            // but the previous portrait is kept.
            try
            {
                // Portrait
                GamerProfile gp = sig.GetProfile();
                if (gp != null)
                {
                    // The stream is disposed once the texture has been built from it.
                    using (Stream pic = gp.GetGamerPicture())
                    {
                        this.gamerPic = Texture2D.FromStream(game.GraphicsDevice, pic);
                    }
                }
            }
            catch (Exception)
            {
                // Keep the current portrait
            }
        }

        /// <summary>
        /// Explicity resets the unlocked puzzles to the first one
        /// </summary>
        public void resetUnlockedPuzzles()
        {
            // Only the smallest size starts with puzzle 0 open. The other sizes open through
            // unlockPuzzle.
            unlockedPuzzles[0] = 0;
            unlockedPuzzles[1] = -1;
            unlockedPuzzles[2] = -1;
            unlockedPuzzles[3] = -1;
        }

        /// <summary>
        /// Unlocks puzzles in every size, so i can play dev mode
        /// </summary>
        public void setUnlockedPuzzlesForDev()
        {
            // Opens puzzles 0 to 8 in every size.
            int unlockedIndex = 8;

            unlockedPuzzles[0] = unlockedIndex;
            unlockedPuzzles[1] = unlockedIndex;
            unlockedPuzzles[2] = unlockedIndex;
            unlockedPuzzles[3] = unlockedIndex;


        }


        /// <summary>
        /// Draws the portrait, gamertag, etc
        /// </summary>
        /// <param name="spriteBatch">The sprite batch</param>
        /// <param name="x">Where to draw the gamertag window</param>
        /// <param name="y">Where to draw the gamertag window</param>
        public void draw(SpriteBatch spriteBatch, SpriteFont f, int x, int y)
        {
            spriteBatch.Draw(t2dGamerTagHolder, new Vector2(x, y), Color.White);

            Texture2D gamerTexture = gamerPic;

            // While the game saves, the saving icon takes the portrait's place.
            if (game.IsSavingData)
            {
                gamerTexture = t2dSavingIcon;
            }

            // The portrait and the tag text are placed at fixed offsets inside the holder image.
            spriteBatch.Draw(gamerTexture, new Vector2(x + 27, y + 5), Color.White);

            DrawHelper.drawStringCentreXYFit(spriteBatch, f, gamerTag,
                        x + 59, y + 87, 112, 20, Color.White);
        }
    }
}
