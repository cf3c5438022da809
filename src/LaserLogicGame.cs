using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using ProjectMercury;
using ProjectMercury.Renderers;
using System.Xml.Serialization;
using System.IO;
using System.Threading;

namespace LaserLogic
{
    /// <summary>
    /// The game owns every screen, the shared textures, the particle effects and the saved data,
    /// and screens reach them through the properties below. Content loads in two stages: what the
    /// first frames need loads on the main thread, and the rest loads on a worker thread.
    /// </summary>
    public class LaserLogicGame : Game
    {

        // device managers

        GraphicsDeviceManager graphics;

        // sprite batches

        SpriteBatch spriteBatch;
        SpriteBatch spriteBatchHintLine;

        // fonts

        SpriteFont spriteFont;
        SpriteFont gamerFont;

        // textures

        Texture2D t2dWhite;

        Texture2D t2dButtonA;
        Texture2D t2dButtonB;
        Texture2D t2dButtonX;
        Texture2D t2dButtonY;

        Texture2D t2dButtonBack;
        Texture2D t2dButtonStart;

        Texture2D t2dButtonDPadLeft;
        Texture2D t2dButtonDPadRight;

        Texture2D t2dLogo;
        Texture2D t2dTrialVersion;

        Texture2D t2dBoardBackground;
        Texture2D t2dBoardBeams;
        Texture2D t2dBoardCorners;
        Texture2D t2dBeamHorizontal;
        Texture2D t2dBeamVertical;
        Texture2D t2dNode;

        Texture2D[] t2dCursorsGrab;
        Texture2D[] t2dCursorsIdle;
        Texture2D[] t2dCursorsPoint;

        Texture2D t2dArrowLeft;
        Texture2D t2dArrowRight;
        Texture2D t2dArrowUp;
        Texture2D t2dArrowDown;

        Texture2D t2dVersus;

        Texture2D[] t2dClues;
        Texture2D[] t2dNumbers;

        Texture2D t2dNCHighlightBottom;
        Texture2D t2dNCHighlightCentre;
        Texture2D t2dNCHighlightHorz;
        Texture2D t2dNCHighlightLeft;
        Texture2D t2dNCHighlightRight;
        Texture2D t2dNCHighlightTop;
        Texture2D t2dNCHighlightVert;

        // render targets

        RenderTarget2D rt2dHintDialog;
        RenderTarget2D rt2dHintLineVertical;
        RenderTarget2D rt2dHintLineHorizontal;

        // colors

        Color whiteAlphaPulse1;
        Color whiteAlphaPulse2;
        /// <summary>
        /// Multiplying Color.Black by 0.3 scales every channel including alpha, giving a black at
        /// 30% opacity under premultiplied alpha.
        /// </summary>
        public static Color GREY_OUT_COLOUR = Color.Black * 0.3f;

        // screen dimensions

        public static int FULL_SCREEN_W = 1280;
        public static int FULL_SCREEN_H = 720;
        public static int SAFE_X = 128;
        public static int SAFE_Y = 72;
        public static int SAFE_W = 1024;
        public static int SAFE_H = 576;
        public static int GAMER_PICTURE_SIZE = 64;

        // particle renderer

        Renderer particleRenderer;

        // particle effects

        ParticleEffect particleEffectSparkle;
        ParticleEffect particleEffectSparkleSmall;
        ParticleEffect particleEffectFlash;
        ParticleEffect particleEffectJonStars;

        // input states (from all players)

        InputStates inputStates;

        // player

        Player player;

        // messages

        DialogMessages dialogMessages;
        DialogMessage signedOutDialog;

        // content loading 

        volatile bool loadingContent;

        // saved data loading 

        volatile bool initSavedDataLoadComplete;
        bool doLoadIfNotTrial;

        // class for changing the screen with a movement

        ChangeFirstIntToSecondIntChained screenMovingChanger;

        // screens

        ScreenSplash screenSplash;
        ScreenMainMenu screenMainMenu;
        ScreenPuzzleSelection screenPuzzleSelection;
        ScreenPuzzleSelectionMulti screenPuzzleSelectionMulti;
        ScreenPlayMulti screenPlayMulti;
        ScreenPlay screenPlay; // depends on puzzle selection screen to figure out which puzzle to load
        ScreenOptions screenOptions;
        ScreenCredits screenCredits;
        ScreenHelp screenHelp;
        ScreenExitTrial screenExitTrial;
        ScreenTutorial screenTutorial;
        ScreenTest screenTest;
        ScreenBaseClass screenCurrent;
        ScreenBaseClass screenNext;

        // saved data

        StorageDevice storageDevice;
        SavedData savedData;
        volatile bool savingData;

        // teleport dialogs 

        TeleportDialog[] teleportDialogs;

        bool inDevelopmentMode;

        public string VERSION_STRING = "1.0";

        int BOARD_OVERHANG = 32;
        int BOX_SIZE = 96;

        bool renderParticles = true;

        // **********************  constructor

        public LaserLogicGame()
        {
            Content.RootDirectory = "Content";

            graphics = new GraphicsDeviceManager(this);

            // The layout constants are computed for this 1280 × 720 back buffer.
            graphics.PreferredBackBufferWidth = FULL_SCREEN_W;
            graphics.PreferredBackBufferHeight = FULL_SCREEN_H;
        }

        // **********************  initialize

        protected override void Initialize()
        {
            // create screens

            screenSplash = new ScreenSplash(this);
            screenMainMenu = new ScreenMainMenu(this);
            screenPuzzleSelection = new ScreenPuzzleSelection(this);
            screenPuzzleSelectionMulti = new ScreenPuzzleSelectionMulti(this);
            screenPlayMulti = new ScreenPlayMulti(this);
            screenPlay = new ScreenPlay(this, screenPuzzleSelection);
            screenOptions = new ScreenOptions(this);
            screenCredits = new ScreenCredits(this);
            screenHelp = new ScreenHelp(this);
            screenExitTrial = new ScreenExitTrial(this);
            screenTutorial = new ScreenTutorial(this);
            screenTest = new ScreenTest(this);

            inputStates = new InputStates();
            dialogMessages = new DialogMessages(this);

            // add a GamerServicesComponent component to the game, so that logon can be accomplished
            Components.Add(new GamerServicesComponent(this));
            SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(gamerSignedIn);
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(gamerSignedOut);

            savedData = new SavedData();

            // initialise the teleport dialogs for the 4 different puzzle sizes

            teleportDialogs = new TeleportDialog[4];

            teleportDialogs[0] = new TeleportDialog(6, this);
            teleportDialogs[1] = new TeleportDialog(8, this);
            teleportDialogs[2] = new TeleportDialog(10, this);
            teleportDialogs[3] = new TeleportDialog(12, this);

            // Empty placeholders keep these fields non-null from the first frame. The small
            // sparkle is replaced in LoadContent and the other three by the loader thread.
            particleEffectSparkle = new ParticleEffect();
            particleEffectSparkleSmall = new ParticleEffect();
            particleEffectFlash = new ParticleEffect();
            particleEffectJonStars = new ParticleEffect();

            base.Initialize();
        }

        // **********************  load content

        protected override void LoadContent()
        {
            SoundManager.Initialize();

            // create sprite batches

            spriteBatch = new SpriteBatch(GraphicsDevice);
            spriteBatchHintLine = new SpriteBatch(GraphicsDevice);

            // create particle renderer

            this.particleRenderer = new SpriteBatchRenderer()
            {
                GraphicsDeviceService = graphics
            };

            // load fonts

            spriteFont = Content.Load<SpriteFont>("fonts\\LaserLogicSpriteFont");
            gamerFont = Content.Load<SpriteFont>("fonts\\GamerSpriteFont");

            // load textures

            t2dLogo = Content.Load<Texture2D>("orts\\logo");
            t2dTrialVersion = Content.Load<Texture2D>("orts\\trialversion");

            // A 1×1 white pixel, stretched by destination rectangles and tinted by colour to draw
            // lines and fills here and in the helper classes it is passed to.
            t2dWhite = new Texture2D(GraphicsDevice, 1, 1);
            t2dWhite.SetData(new[] { Color.White });

            // create render target

            int panelW = HintDialog.DIALOG_INTERNAL_WIDTH;
            int panelH = 248;
            rt2dHintDialog = new RenderTarget2D(GraphicsDevice, panelW, panelH);

            int panelTh = 100;
            // The vertical strip is 100 × 576 and the horizontal one 576 × 100, so both span the
            // board's full side of SAFE_H.
            rt2dHintLineVertical = new RenderTarget2D(GraphicsDevice, panelTh, SAFE_H);
            rt2dHintLineHorizontal = new RenderTarget2D(GraphicsDevice, SAFE_H, panelTh);

            // clues for entire puzzle
            t2dClues = new Texture2D[4];
            t2dClues[0] = Content.Load<Texture2D>("board\\clue-6x6");
            t2dClues[1] = Content.Load<Texture2D>("board\\clue-8x8");
            t2dClues[2] = Content.Load<Texture2D>("board\\clue-10x10");
            t2dClues[3] = Content.Load<Texture2D>("board\\clue-12x12");

            // individual pieces of clues for entire puzzle
            t2dNumbers = new Texture2D[20];
            t2dNumbers[0] = Content.Load<Texture2D>("board\\number-0");
            t2dNumbers[1] = Content.Load<Texture2D>("board\\number-1");
            t2dNumbers[2] = Content.Load<Texture2D>("board\\number-2");
            t2dNumbers[3] = Content.Load<Texture2D>("board\\number-3");
            t2dNumbers[4] = Content.Load<Texture2D>("board\\number-4");
            t2dNumbers[5] = Content.Load<Texture2D>("board\\number-5");
            t2dNumbers[6] = Content.Load<Texture2D>("board\\number-6");
            t2dNumbers[7] = Content.Load<Texture2D>("board\\number-7");
            t2dNumbers[8] = Content.Load<Texture2D>("board\\number-8");
            t2dNumbers[9] = Content.Load<Texture2D>("board\\number-9");
            t2dNumbers[10] = Content.Load<Texture2D>("board\\number-10");
            t2dNumbers[11] = Content.Load<Texture2D>("board\\number-11");
            t2dNumbers[12] = Content.Load<Texture2D>("board\\number-12");
            t2dNumbers[13] = Content.Load<Texture2D>("board\\number-13");
            t2dNumbers[14] = Content.Load<Texture2D>("board\\number-14");
            t2dNumbers[15] = Content.Load<Texture2D>("board\\number-15");
            t2dNumbers[16] = Content.Load<Texture2D>("board\\number-16");
            t2dNumbers[17] = Content.Load<Texture2D>("board\\number-17");
            t2dNumbers[18] = Content.Load<Texture2D>("board\\number-18");
            t2dNumbers[19] = Content.Load<Texture2D>("board\\number-19");

            // board lines

            t2dBeamHorizontal = Content.Load<Texture2D>("board\\beam-horizontal");
            t2dBeamVertical = Content.Load<Texture2D>("board\\beam-vertical");
            t2dNode = Content.Load<Texture2D>("board\\node");

            // particles

            particleEffectSparkleSmall = Content.Load<ParticleEffect>(@"particles\SparkleSmall");
            particleEffectSparkleSmall.LoadContent(Content);
            particleEffectSparkleSmall.Initialise();

            particleRenderer.LoadContent(Content);

            DrawHelper.loadContent(Content, t2dWhite);
            Background.loadContent(Content, this, GraphicsDevice.Viewport.Width,
                GraphicsDevice.Viewport.Height, t2dWhite);
            AnimateWord.loadContent(Content, t2dWhite);
            LoadingRing.loadContent(Content, t2dWhite);

            // load the splash screen so we dont get those sizing issues with the background

            screenSplash.loadContent(Content);
            screenCurrent = screenSplash;

            // start the main loader thread

            loadingContent = true;

            // Everything loadContentRun assigns arrives while the splash screen is already
            // running. Code that touches those fields must wait for IsLoadingContent to go false,
            // as Update does for the three effects it guards.
            Thread loader = new Thread(new ThreadStart(loadContentRun));
            loader.Start();
        }

        // **********************  load content run

        private void loadContentRun()
        {
            // Pins this worker to hardware thread 4; the load and save workers below use the same
            // setting.
            Thread.CurrentThread.SetProcessorAffinity(new int[] { 4 });

            // controller buttons

            t2dButtonA = Content.Load<Texture2D>("controller\\smartie_A");
            t2dButtonB = Content.Load<Texture2D>("controller\\smartie_B");
            t2dButtonX = Content.Load<Texture2D>("controller\\smartie_X");
            t2dButtonY = Content.Load<Texture2D>("controller\\smartie_Y");

            t2dButtonBack = Content.Load<Texture2D>("controller\\arrow_left");
            t2dButtonStart = Content.Load<Texture2D>("controller\\arrow_right");

            t2dButtonDPadLeft = Content.Load<Texture2D>("controller\\joypad_L");
            t2dButtonDPadRight = Content.Load<Texture2D>("controller\\joypad_R");

            // board background, lines and corners

            t2dBoardBackground = Content.Load<Texture2D>("board\\board-bg");
            t2dBoardBeams = Content.Load<Texture2D>("board\\board-beams");
            t2dBoardCorners = Content.Load<Texture2D>("board\\board-corners");

            // cursors

            t2dCursorsIdle = new Texture2D[4];
            t2dCursorsIdle[0] = Content.Load<Texture2D>("cursor\\cursor-p1-idle");
            t2dCursorsIdle[1] = Content.Load<Texture2D>("cursor\\cursor-p2-idle");
            t2dCursorsIdle[2] = Content.Load<Texture2D>("cursor\\cursor-p3-idle");
            t2dCursorsIdle[3] = Content.Load<Texture2D>("cursor\\cursor-p4-idle");

            t2dCursorsGrab = new Texture2D[4];
            t2dCursorsGrab[0] = Content.Load<Texture2D>("cursor\\cursor-p1-grab");
            t2dCursorsGrab[1] = Content.Load<Texture2D>("cursor\\cursor-p2-grab");
            t2dCursorsGrab[2] = Content.Load<Texture2D>("cursor\\cursor-p3-grab");
            t2dCursorsGrab[3] = Content.Load<Texture2D>("cursor\\cursor-p4-grab");

            t2dCursorsPoint = new Texture2D[4];
            t2dCursorsPoint[0] = Content.Load<Texture2D>("cursor\\cursor-p1-point");
            t2dCursorsPoint[1] = Content.Load<Texture2D>("cursor\\cursor-p2-point");
            t2dCursorsPoint[2] = Content.Load<Texture2D>("cursor\\cursor-p3-point");
            t2dCursorsPoint[3] = Content.Load<Texture2D>("cursor\\cursor-p4-point");

            // arrows on board for movement

            t2dArrowLeft = Content.Load<Texture2D>("board\\arrow-left");
            t2dArrowRight = Content.Load<Texture2D>("board\\arrow-right");
            t2dArrowUp = Content.Load<Texture2D>("board\\arrow-up");
            t2dArrowDown = Content.Load<Texture2D>("board\\arrow-down");

            // 'versus' when playing multi-player

            t2dVersus = Content.Load<Texture2D>("orts\\versus");

            // pieces of board that correspond to the newly entered clues for non-completed puzzle

            t2dNCHighlightBottom = Content.Load<Texture2D>("board\\selection-bottom");
            t2dNCHighlightCentre = Content.Load<Texture2D>("board\\selection-centre");
            t2dNCHighlightHorz = Content.Load<Texture2D>("board\\selection-horz");
            t2dNCHighlightLeft = Content.Load<Texture2D>("board\\selection-left");
            t2dNCHighlightRight = Content.Load<Texture2D>("board\\selection-right");
            t2dNCHighlightTop = Content.Load<Texture2D>("board\\selection-top");
            t2dNCHighlightVert = Content.Load<Texture2D>("board\\selection-vert");

            // particles

            particleEffectSparkle = Content.Load<ParticleEffect>(@"particles\Sparkle");
            particleEffectSparkle.LoadContent(Content);
            particleEffectSparkle.Initialise();

            particleEffectFlash = Content.Load<ParticleEffect>(@"particles\Flash");
            particleEffectFlash.LoadContent(Content);
            particleEffectFlash.Initialise();

            particleEffectJonStars = Content.Load<ParticleEffect>(@"particles\JonStars");
            particleEffectJonStars.LoadContent(Content);
            particleEffectJonStars.Initialise();

            DialogMessage.loadContent(Content, t2dWhite);
            EnergyGauge.loadContent(Content, t2dWhite); // needed for Player 
            LaserLogic.Player.loadContent(Content, t2dWhite);
            HintRing.loadContent(Content, t2dWhite);
            HintDialog.loadContent(Content, t2dWhite);
            HintComputer.loadContent(Content, t2dWhite); // needed for Player 
            TeleportDialog.loadContent(Content, t2dWhite);
            TeleportPair.loadContent(Content, t2dWhite);

            screenMainMenu.loadContent(Content);
            screenPuzzleSelection.loadContent(Content);
            screenPuzzleSelectionMulti.loadContent(Content);
            screenPlayMulti.loadContent(Content);
            screenPlay.loadContent(Content);
            screenOptions.loadContent(Content);
            screenCredits.loadContent(Content);
            screenHelp.loadContent(Content);
            screenExitTrial.loadContent(Content);
            screenTutorial.loadContent(Content, t2dWhite);
            screenTest.loadContent(Content, t2dWhite);

            // Written last, so under volatile write ordering any thread that reads false here also
            // sees every field assigned above.
            loadingContent = false;
        }

        // **********************  unload content

        protected override void UnloadContent()
        {
        }

        // **********************  access to screen properties

        public int CentreX
        {
            // 128 + 1024 / 2 = 640. This is the middle of the safe area and of the whole screen;
            // InfoAreaCentreX (944) is the middle of the info area.
            get { return SAFE_X + (SAFE_W / 2); }
        }

        public int CentreY
        {
            // 72 + 576 / 2 = 360.
            get { return SAFE_Y + (SAFE_H / 2); }
        }

        public int InfoAreaLeftX
        {
            // The board is SAFE_H wide, so the info area starts after the board plus the overhang:
            // 128 + 576 + 32 = 736.
            get { return SAFE_X + SAFE_H + BOARD_OVERHANG; }
        }

        public int InfoAreaWidth
        {
            // 1024 − 576 − 32 = 416, running from 736 to the safe area's right edge at 1152.
            get { return SAFE_W - SAFE_H - BOARD_OVERHANG; }
        }

        public int InfoAreaCentreX
        {
            // 736 + 416 / 2 = 944.
            get { return InfoAreaLeftX + (InfoAreaWidth / 2); }
        }

        public int BoardCentreX
        {
            // The middle of the square board: 128 + 576 / 2 = 416.
            get { return SAFE_X + (SAFE_H / 2); }
        }

        public int BoxSize
        {
            get { return BOX_SIZE; }
            // setBoxSize writes this, and drawBoard reads it, so the grid spacing is always that
            // of the last size set.
            set { BOX_SIZE = value; }
        }

        // **********************  access to viewport properties

        public int ViewportX
        {
            get { return GraphicsDevice.Viewport.X; }
        }

        public int ViewportY
        {
            get { return GraphicsDevice.Viewport.Y; }
        }

        public int ViewportWidth
        {
            get { return GraphicsDevice.Viewport.Width; }
        }

        public int ViewportHeight
        {
            get { return GraphicsDevice.Viewport.Height; }
        }

        // **********************  access to loading state

        public bool IsLoadingContent
        {
            get { return loadingContent; }
        }

        public bool IsSavingData
        {
            get
            {
                return savingData;
            }
        }

        public bool IsInitSavedDataLoadComplete
        {
            get { return initSavedDataLoadComplete; }
        }

        // **********************  access to graphics content

        public SpriteFont Font
        {
            get { return spriteFont; }
        }

        public SpriteFont GamerFont
        {
            get { return gamerFont; }
        }

        public Texture2D T2DWhite
        {
            get { return t2dWhite; }
        }

        public Texture2D T2DButtonA
        {
            get { return t2dButtonA; }
        }

        public Texture2D T2DButtonB
        {
            get { return t2dButtonB; }
        }

        public Texture2D T2DButtonX
        {
            get { return t2dButtonX; }
        }

        public Texture2D T2DButtonY
        {
            get { return t2dButtonY; }
        }

        public Texture2D T2DButtonBack
        {
            get { return t2dButtonBack; }
        }

        public Texture2D T2DButtonStart
        {
            get { return t2dButtonStart; }
        }

        public Texture2D T2DButtonDPadLeft
        {
            get { return t2dButtonDPadLeft; }
        }

        public Texture2D T2DButtonDPadRight
        {
            get { return t2dButtonDPadRight; }
        }

        public Texture2D T2DLogo
        {
            get { return t2dLogo; }
        }

        public Texture2D T2DBeamHorizontal
        {
            get { return t2dBeamHorizontal; }
        }

        public Texture2D T2DBeamVertical
        {
            get { return t2dBeamVertical; }
        }

        public Texture2D T2DNode
        {
            get { return t2dNode; }
        }

        public Texture2D[] T2DCursorGrab
        {
            get { return t2dCursorsGrab; }
        }

        public Texture2D[] T2DCursorIdle
        {
            get { return t2dCursorsIdle; }
        }

        public Texture2D[] T2DCursorPoint
        {
            get { return t2dCursorsPoint; }
        }

        public Texture2D T2DArrowLeft
        {
            get { return t2dArrowLeft; }
        }

        public Texture2D T2DArrowRight
        {
            get { return t2dArrowRight; }
        }

        public Texture2D T2DArrowUp
        {
            get { return t2dArrowUp; }
        }

        public Texture2D T2DArrowDown
        {
            get { return t2dArrowDown; }
        }

        public Texture2D T2DVersus
        {
            get { return t2dVersus; }
        }

        public Texture2D T2DNCHighlightBottom
        {
            get { return t2dNCHighlightBottom; }
        }

        public Texture2D T2DNCHighlightCentre
        {
            get { return t2dNCHighlightCentre; }
        }

        public Texture2D T2DNCHighlightHorz
        {
            get { return t2dNCHighlightHorz; }
        }

        public Texture2D T2DNCHighlightLeft
        {
            get { return t2dNCHighlightLeft; }
        }

        public Texture2D T2DNCHighlightRight
        {
            get { return t2dNCHighlightRight; }
        }

        public Texture2D T2DNCHighlightTop
        {
            get { return t2dNCHighlightTop; }
        }

        public Texture2D T2DNCHighlightVert
        {
            get { return t2dNCHighlightVert; }
        }

        public RenderTarget2D RT2DHintDialog
        {
            get { return rt2dHintDialog; }
        }

        public RenderTarget2D RT2DHintLineVertical
        {
            get { return rt2dHintLineVertical; }
        }

        public RenderTarget2D RT2DHintLineHorizontal
        {
            get { return rt2dHintLineHorizontal; }
        }

        public SpriteBatch SpriteBatchHintLine
        {
            get { return spriteBatchHintLine;  }
        }

        public Color WhiteAlphaPulse1
        {
            get { return whiteAlphaPulse1; }
        }

        public Color WhiteAlphaPulse2
        {
            get { return whiteAlphaPulse2; }
        }

        // **********************  access to game objects

        public Player Player
        {
            get { return player; }
        }

        public DialogMessages DialogMessages
        {
            get { return dialogMessages; }
        }

        public SavedData SavedData
        {
            get { return savedData; }
        }

        public bool DoLoadIfNotTrial
        {
            set { doLoadIfNotTrial = value; }
        }

        public bool InDevelopmentMode
        {
            get { return inDevelopmentMode; }
        }

        // **********************  access to particle effects

        public ParticleEffect ParticleEffectSparkle
        {
            get { return particleEffectSparkle; }
        }

        public ParticleEffect ParticleEffectSparkleSmall
        {
            get { return particleEffectSparkleSmall; }
        }

        public ParticleEffect ParticleEffectFlash
        {
            get { return particleEffectFlash; }
        }

        public ParticleEffect ParticleEffectJonStars
        {
            get { return particleEffectJonStars; }
        }

        // **********************  access to onscreen flags

        public bool OnScreenPlayMulti
        {
            get { return screenCurrent == screenPlayMulti; }
        }

        public bool OnScreenWithNoBackground
        {
            get
            {
                return screenCurrent == screenPlay || screenCurrent == screenPlayMulti || screenCurrent == screenTutorial;
            }
        }

        // **********************  translate psi  to puzzle size

        public int psiToPuzzleSize(int psi)
        {
            // Maps the size index used for t2dClues and teleportDialogs to a side length: 0 → 6, 1
            // → 8, 2 → 10, 3 → 12. There is no range check, so any int gives a result.
            return 6 + (psi * 2);
        }

        // **********************  set box size

        public void setBoxSize(int puzzleSize)
        {
            // Each size keeps cols × BoxSize at about the 576-pixel board: 6 × 96 = 576, 8 × 72 =
            // 576, 10 × 58 = 580 and 12 × 48 = 576. Any other size leaves BoxSize at its previous
            // value.
            if (puzzleSize == 6)
            { BoxSize = 96; }
            if (puzzleSize == 8)
            { BoxSize = 72; }
            if (puzzleSize == 10)
            { BoxSize = 58; }
            if (puzzleSize == 12)
            { BoxSize = 48; }
        }

        // **********************  set sound levels and play music

        public void setSoundLevelsPlayMusic()
        {
            setSoundLevels();
            SoundManager.playMusic(Sound.GameMusic);
        }

        private void setSoundLevels()
        {
            // Reads the levels from the current savedData, so the result depends on whether a load
            // has replaced it yet.
            setSoundLevels(savedData.soundEffectsLevel, savedData.musicLevel);
        }

        private void setSoundLevels(int sfxLevel, int musicLevel)
        {
            SoundManager.setSoundFXVolume(sfxLevel);
            SoundManager.setMusicVolume(musicLevel);
        }

        // **********************  create player

        public void createPlayer(int padIndex)
        {
            player = new Player(padIndex, 0, this);
        }

        // **********************  reset all screens, and move to the new screen

        public void moveToScreen(string s)
        {
            // nuke all screens

            if (s == "Splash")
            {
                // Only a return to the splash screen resets every screen. Other names switch
                // screens without a reset, except the tutorial, which is reset each time it is
                // entered.
                screenNext = screenSplash;
                screenSplash.resetScreen();
                screenMainMenu.resetScreen();
                screenPuzzleSelection.resetScreen();
                screenPuzzleSelectionMulti.resetScreen();
                screenPlayMulti.resetScreen();
                screenPlay.resetScreen();
                screenOptions.resetScreen();
                screenCredits.resetScreen();
                screenHelp.resetScreen();
                screenExitTrial.resetScreen();
                screenTutorial.resetScreen();
                screenTest.resetScreen();
            }
            // Names are matched exactly and case-sensitively. An unknown name leaves screenNext as
            // it was, but a new changer is still created and the slide sound still plays.
            if (s == "MainMenu") { screenNext = screenMainMenu; }
            if (s == "PuzzleSelection") 
            { 
                screenNext = screenPuzzleSelection;
                screenPuzzleSelection.TrialDialogShown = false; // used to make a trial dialog show after moving to screen
            }
            if (s == "PuzzleSelectionMulti") { screenNext = screenPuzzleSelectionMulti; }
            if (s == "PlayMulti") { screenNext = screenPlayMulti; }
            if (s == "Play") { screenNext = screenPlay; }
            if (s == "Options") { screenNext = screenOptions; }
            if (s == "Credits") { screenNext = screenCredits; }
            if (s == "Help") 
            { 
                screenNext = screenHelp;
                // Help always reopens at its first page.
                screenHelp.CurrentPage = 1;
            }
            if (s == "ExitTrial") { screenNext = screenExitTrial; }
            if (s == "Tutorial") 
            { 
                screenNext = screenTutorial;
                screenTutorial.resetScreen();
            }
            if (s == "Test") { screenNext = screenTest; }

            // create a moving changer for the transition

            int slideStart = FULL_SCREEN_W;
            // -(64 + 6) = -70, so the incoming screen overshoots its rest position by 70 pixels
            // before the bounce brings it back.
            int slideEnd = -(GAMER_PICTURE_SIZE + 6);
            int slideDuration = 500;

            int movePast = slideEnd;
            int moveToLoc = 50;
            int pauseDur = 150;
            int moveToDur = 100;

            // new screen is moved off screen when it is brought in from the right

            ChangeFirstIntToSecondInt changer1 = new ChangeFirstIntToSecondInt(
                                                    slideStart, slideEnd, slideDuration);

            // current screen is moved a litte past the edge then brought back in a little ways 
            // to get a BOUNCE effect

            ChangeFirstIntToSecondInt changer3 = new ChangeFirstIntToSecondInt(
                                                    movePast, moveToLoc, pauseDur);
            ChangeFirstIntToSecondInt changer4 = new ChangeFirstIntToSecondInt(
                                                    moveToLoc, 0, moveToDur);

            // The changers run in order: 1280 → -70 over 500 ms, then -70 → 50 over 150 ms, then
            // 50 → 0 over 100 ms, 750 ms in all. Current ends at 0, which Draw treats as the new
            // screen at rest.
            screenMovingChanger = new ChangeFirstIntToSecondIntChained(changer1);
            screenMovingChanger.addChanger(changer3);
            screenMovingChanger.addChanger(changer4);

            // play the screen sliding sound

            SoundManager.playCue(Sound.ScreenSlide);
        }

        // **********************  show marketplace

        public void showMarketPlace()
        {
            // Does nothing outside trial mode or while the Guide is already open. player must be
            // non-null, since its signed-in gamer is looked up next.
            if (!Guide.IsTrialMode) { return; }
            if (Guide.IsVisible) { return; }

            SignedInGamer gamer = player.findSignedInGamer();

            if (gamer == null)
            {
                dialogMessages.addMessageAtStart("You must be signed in to",
                                                "Unlock the Full Game", DialogType.Continue, Sound.NotAllowed);
                return;
            }

            // The checks run in order: signed in, LIVE-enabled, then allowed to purchase. The
            // first failure shows its dialog and stops.
            if (!gamer.IsSignedInToLive)
            {
                dialogMessages.addMessageAtStart("You must be XBox LIVE-enabled",
                                                "to Unlock the Full Game", DialogType.Continue, Sound.NotAllowed);
                return;
            }

            if (!gamer.Privileges.AllowPurchaseContent)
            {
                dialogMessages.addMessageAtStart("You are not allowed to purchase content", 
                                                null, DialogType.Continue, Sound.NotAllowed);
                return;
            }

            try
            {
                // show the Guide.ShowMarketplace with the player's index in order to purchase content

                Guide.ShowMarketplace((PlayerIndex)player.PadIndex);
            }
            catch (Exception)
            {
                // This Guide call can fail when playing in Trial Mode (such as the demo version of the game from the Community) if the pad
                // does not allow purchase of actual games.
                dialogMessages.addMessageAtStart("XBox360 Marketplace had an unexpected problem", 
                                                "Perhaps this profile cannot buy games?", DialogType.Continue, Sound.NotAllowed);
            }
        }

        // **********************  draw logo

        public void drawLogo(int x, int y) // centre logo
        {
            // x is the logo's horizontal centre and y is its top edge.
            spriteBatch.Draw(t2dLogo, new Vector2(x - (t2dLogo.Width / 2), y), Color.White);
        }

        // **********************  draw the trial logo if in trial mode - called from each screen's draw() method

        public void drawTrialLogoIfTrial(GameTime gameTime, int offset)
        {
            if (Guide.IsTrialMode)
            {
                // Right-aligns the badge to the safe area's right edge (128 + 1024 = 1152) and
                // fades it with the 9-second pulse.
                spriteBatch.Draw(t2dTrialVersion, new Vector2(
                    SAFE_X + SAFE_W - t2dTrialVersion.Width + offset, SAFE_Y), whiteAlphaPulse2);
            }
        }

        // **********************  draw the level info - called from play screens to draw level info

        public void drawLevelInfo(Texture2D t2dLevel, Texture2D t2dPuzzleNumber, int offset)
        {
            // With offset 0 this is 736 − 66 = 670, which starts 66 pixels left of the info area.
            int x = InfoAreaLeftX - 66 + offset;
            int y = SAFE_Y + 10;

            spriteBatch.Draw(t2dLevel, new Vector2(x, y), Color.White);

            // Centres the number horizontally on the level graphic and puts its top 18 pixels
            // above the level graphic's bottom edge, so the two overlap.
            spriteBatch.Draw(t2dPuzzleNumber, new Vector2(x + (t2dLevel.Width / 2) - (t2dPuzzleNumber.Width / 2),
                                                            y + t2dLevel.Height - 18), Color.White);
        }

        // **********************  draw board - called from play screens

        public void drawBoard(int cols, int rows, int offset)
        {
            // background, beams and corners

            spriteBatch.Draw(t2dBoardBackground, new Vector2(
                SAFE_X - 16 + offset, SAFE_Y - 16), Color.White);
            spriteBatch.Draw(t2dBoardBeams, new Vector2(
                SAFE_X - 26 + offset, SAFE_Y - 26), Color.White);
            spriteBatch.Draw(t2dBoardCorners, new Vector2(
                SAFE_X - 30 + offset, SAFE_Y - 30), Color.White);

            // vertical lines

            Color lineColour = Color.Gray;

            // Draws cols + 1 lines so both outer edges get one. For 6 columns at BoxSize 96 the
            // lines sit at x = 128, 224, … 704.
            for (int c = 0; c <= cols; c++)
            {
                spriteBatch.Draw(t2dWhite, new Rectangle(
                    SAFE_X + (BoxSize * c) + offset, SAFE_Y, 1, SAFE_H), lineColour);
            }

            // horizontal lines

            for (int r = 0; r <= rows; r++)
            {
                // The line length is SAFE_H, not SAFE_W, because the board is square. Only x is
                // shifted by offset, so a slide moves the board horizontally.
                spriteBatch.Draw(t2dWhite, new Rectangle(
                    SAFE_X + offset, SAFE_Y + (BoxSize * r), SAFE_H, 1), lineColour);
            }
        }

        // **********************  init new puzzle - called from puzzle selection screen to reinit play screen

        public void initNewPuzzle(int puzzleSizeIndex, int puzzleIndex, int nTP)
        {
            screenPlay.initNewPuzzle(puzzleSizeIndex, puzzleIndex, nTP);
        }

        public void initNewPuzzleMulti(int puzzleSizeIndex, int nTP)
        {
            screenPlayMulti.initNewPuzzle(puzzleSizeIndex, nTP, player);
        }

        // **********************  set level puzzle graphics

        public void setLevelPuzzleGraphics(int psi, int pi)
        {
            // Starts with the 6x6 graphic, so any psi that matches none of the checks below falls
            // back to it.
            Texture2D t2dLevel = screenPuzzleSelection.T2DLevel6x6;
            if (psi == Puzzle.PSI_8X8) { t2dLevel = screenPuzzleSelection.T2DLevel8x8; }
            if (psi == Puzzle.PSI_10X10) { t2dLevel = screenPuzzleSelection.T2DLevel10x10; }
            if (psi == Puzzle.PSI_12X12) { t2dLevel = screenPuzzleSelection.T2DLevel12x12; }

            Texture2D t2dPuzzle = screenPuzzleSelection.T2DPuzzleRandom;
            // Indexes below PI_GENERATE_RANDOM pick a numbered puzzle graphic, and that index and
            // above show the random graphic. A negative pi is not checked.
            if (pi < Puzzle.PI_GENERATE_RANDOM) { t2dPuzzle = screenPuzzleSelection.T2DPuzzleBox[pi]; }

            screenPlay.setLevelPuzzleGraphics(t2dLevel, t2dPuzzle);
            screenPlayMulti.setLevelPuzzleGraphics(t2dLevel, t2dPuzzle);

        }

        // **********************  get clue graphic

        public Texture2D getClueGraphic(int puzzleSizeIndex)
        {
            // There is no bounds check, so puzzleSizeIndex must be 0 to 3, one per clue texture,
            // or the array access throws.
            return t2dClues[puzzleSizeIndex];
        }

        public Texture2D getNumberGraphic(int n)
        {
            // Anything outside 0 to 19 returns null instead of throwing, so callers must handle a
            // null texture.
            if (n < 0) { return null; }
            if (n >= t2dNumbers.Length) { return null; }
            return t2dNumbers[n];
        }

        // **********************  get teleport dialog

        public TeleportDialog getTeleportDialog(int index)
        {
            // Out-of-range indexes give null. Valid indexes are 0 to 3, one dialog per puzzle size
            // in the order 6, 8, 10, 12.
            if (index < 0 || index >= teleportDialogs.Length) { return null; }

            return teleportDialogs[index];
        }

        // **********************  respond to gamer signed in

        public void gamerSignedIn(Object sender, SignedInEventArgs e)
        {
            if (player == null) { return; } // shouldn't happen, but just in case

            // reset saved data that might not have been found when app was loaded

            SignedInGamer signedInGamer = null;

            if (e != null) { signedInGamer = e.Gamer; }

            if (signedInGamer == null) { return; } // shouldn't happen, but just in case

            // PlayerIndex is compared with PadIndex as an int. A match reloads this player's
            // fields from the current savedData and plays the chime.
            if ((int)signedInGamer.PlayerIndex == player.PadIndex) // single player
            {
                player.setGamerTagPic(signedInGamer);
                player.getFromSavedData(savedData);
                SoundManager.playChimeSound();
            }
            else // handle case for 2-player multiplayer
            {
                // Any other pad is looked up among the multiplayer players. A gamer on a pad that
                // no player uses is ignored.
                Player[] multiPlayers = screenPlayMulti.Players;
                if (multiPlayers != null)
                {
                    for (int p = 0; p < multiPlayers.Length; p++)
                    {
                        Player multiPlayer = multiPlayers[p];
                        if (multiPlayer != null && (int)signedInGamer.PlayerIndex == multiPlayer.PadIndex)
                        {
                            multiPlayer.setGamerTagPic(signedInGamer);
                        }
                    }
                }
            }
        }

        // **********************  respond to gamer signed out

        public void gamerSignedOut(Object sender, SignedOutEventArgs e)
        {
            if (player == null) { return; }  // player might not yet be selected - this check prevents an exception

            // don't try to save data since the player's not signed in

            SignedInGamer signedOutGamer = null;

            if (e != null) { signedOutGamer = e.Gamer; }

            if (signedOutGamer == null) { return; } // shouldn't happen, but just in case

            if ((int)signedOutGamer.PlayerIndex == player.PadIndex) // single player
            {
                // The return to the splash screen is deferred: Update waits for this dialog to be
                // answered before resetting, so only the start pad is cleared here.
                inputStates.StartPlayerIndex = InputStates.PAD_INDEX_PLAYER_NONE;
                signedOutDialog = this.DialogMessages.addMessageAtStart(
                    "Main Player Signed Out", "Returning to Splash Screen.", DialogType.Continue, Sound.WrongGuess);
            }
            else // multiplayer
            {
                Player[] multiPlayers = screenPlayMulti.Players;
                if (multiPlayers != null)
                {
                    for (int p = 0; p < multiPlayers.Length; p++)
                    {
                        Player multiPlayer = multiPlayers[p];
                        if (multiPlayer != null && (int)signedOutGamer.PlayerIndex == multiPlayer.PadIndex)
                        {
                            // A multiplayer player who signs out stays in the game as a guest
                            // instead of ending it.
                            multiPlayer.setToGuestPlayer();
                        }
                    }
                }
            }
        }

        // **********************  update

        protected override void Update(GameTime gameTime)
        {
            // upon load of app, need to determine if the app is in trial mode - can't be tested on splash screen

            if (doLoadIfNotTrial && !Guide.IsTrialMode && !Guide.IsVisible)
            {
                // Runs once, on the first frame where DoLoadIfNotTrial is set, the game is out of
                // trial mode and the Guide is closed. The flag is cleared even if loadSavedData
                // ends up showing a failure or waiting on the device selector.
                player.resetUnlockedPuzzles(); // unlock newly accessible puzzles
                loadSavedData();
                doLoadIfNotTrial = false;
            }

            // check for removal of storage device during play - make sure that the storageDevice is 
            // reference only and variable is not being used elsewhere

            if (storageDevice != null && !storageDevice.IsConnected)
            {
                dialogMessages.addMessageAtStart("Storage Device Removed",
                                            "Game Data will NOT be Saved!", DialogType.Continue, Sound.WrongGuess);
                // Clearing the reference makes this message appear once per removal, and the next
                // load or save goes back through the device selector.
                storageDevice = null;
                savedData.SaveDataToDisk = false; // can't save if the device has been removed - screens depend on this
            }

            // loop back to splash screen if main player signs out while player profile is being shown, but dialog is finished

            if (signedOutDialog != null && signedOutDialog.DialogResult != DialogResult.AwaitingInput)
            {
                // Runs only after the "Main Player Signed Out" dialog has been answered. player is
                // nulled before moveToScreen, and clearAllMessages runs after it so the answered
                // dialog is dropped as well.
                player = null;
                inputStates.StartPlayerIndex = InputStates.PAD_INDEX_PLAYER_NONE;
                screenMainMenu.InitialLoadAttempted = false; // allow load/save data to be retried
                moveToScreen("Splash");
                dialogMessages.clearAllMessages();
                signedOutDialog = null; // clear the dialog if it's not null
            }
            else
            {

                // is there a new screen being moved onto the current screen

                if (screenNext != null)
                {
                    // While a screen slides in, input is not polled, no screen or dialog is
                    // updated and particles are hidden; only the changer advances.
                    renderParticles = false;

                    // take care of sliding the next screen onto the current

                    screenMovingChanger.update(gameTime);

                    // on completion of the movement, make next the current

                    if (screenMovingChanger.Complete)
                    {
                        // After this, Draw on the next frame sees only the new screen, and input
                        // resumes on the following Update.
                        screenCurrent = screenNext; // do NOT reset the next screen
                        screenNext = null; // this unblocks the update() function
                    }
                }
                else // no screen movement taking place, so free to update states and screen
                {
                    // update what the controllers are doing

                    inputStates.updateStates();

                    // take care of messages first, so that no controls actually affect the screen

                    if (dialogMessages.isMessageToShow())
                    {
                        // Particles stay hidden while any dialog is up, and the current screen
                        // gets no input until the dialog queue is empty.
                        renderParticles = false;
                        dialogMessages.update(gameTime, inputStates);
                    }
                    else
                    {
                        renderParticles = true;

                        // send input to the current screen

                        screenCurrent.update(gameTime, inputStates);
                    }
                }
            }

            // update pulse level for white based items

            updatePulsingWhiteAlphas(gameTime);

            // update the hint ring that is reproduced around the clues

            HintRing.update();

            // update the computer hint lines that go after various clues

            HintLine.update();

            // update the energy gauge

            if (player != null)
            {
                // player is null before a controller has been chosen and after the main player
                // signs out.
                player.EnergyGauge.updateEnergyGauge(gameTime);
            }

            // update the hint dialog

            HintDialog.update();

            // update the teleporters

            TeleportPair.updatePulse();

            // update the lasers, sparkles and hints that use the particle renderer

            float timeElapsedInSeconds = (float) gameTime.ElapsedGameTime.TotalSeconds;

            particleEffectSparkleSmall.Update(timeElapsedInSeconds);

            // The loader thread is what replaces these three effects with loaded content, so they
            // are skipped until it finishes.
            if (!IsLoadingContent) // don't do if content not loaded
            {
                particleEffectSparkle.Update(timeElapsedInSeconds);
                particleEffectFlash.Update(timeElapsedInSeconds);
                particleEffectJonStars.Update(timeElapsedInSeconds);
            }

            // update background

            Background.update(this);

            // maintain sound effects

            SoundManager.update();

            base.Update(gameTime);
        }

        // **********************  update pulsing alpha white event

        private void updatePulsingWhiteAlphas(GameTime gameTime)
        {
            int alpha;
            float alphaF;

            // for FLASH effect, 25 milliseconds per tick over an 80 tick cycle

            alpha = (int) ((gameTime.TotalGameTime.TotalMilliseconds / 25) % 80);

            alphaF = 1.0f;

            // The cycle is 80 × 25 = 2000 ms. Over the first 50 ticks (1250 ms) alpha falls from
            // 1.0 to 0.02 at tick 49, then holds at 1.0 for the remaining 750 ms, so the item
            // snaps to full and fades.
            if (alpha < 50) { alphaF -= (((float)alpha) / 50.0f); }

            whiteAlphaPulse1 = Color.White * alphaF;

            // for PULSE effect, 60 milliseconds per tick over a 150 tick cycle

            alpha = (int) ((gameTime.TotalGameTime.TotalMilliseconds / 60) % 150);

            alphaF = 1.0f;

            // The cycle is 150 × 60 = 9000 ms. This assigns rather than subtracts, so alpha rises
            // from 0 to 0.98 over the first 50 ticks (3000 ms) and then holds at 1.0 for 6000 ms,
            // the opposite shape to WhiteAlphaPulse1.
            if (alpha < 50) { alphaF = (((float)alpha) / 50.0f); }

            whiteAlphaPulse2 = Color.White * alphaF;
        }

        // **********************  draw screens

        protected override void Draw(GameTime gameTime)
        {
            // drawing hints to a render target must be done BEFORE drawing to the back buffer

            HintDialog.renderHintIfRequired(spriteBatch, this);

            // continue to draw onto game.graphics - in this case, on to the back buffer

            GraphicsDevice.Clear(Color.CornflowerBlue);

            // Everything between Begin and End is drawn in call order: background first, then
            // screens, then dialogs on top.
            spriteBatch.Begin();

            // draw scrolling, universal background

            Background.draw(spriteBatch);

            // draw various screen piece

            if (screenNext != null)
            {
                // there are 2 screens on the screen between update calls - render them both

                // in most cases, the next screen is entering from the right side of the screen
                // and the current screen is departing to the left part of the screen

                int nextOffset = screenMovingChanger.Current;
                // Keeps the old screen exactly one screen width left of the new one. When the new
                // screen is at 1280 the old one is at 0, and when the new one reaches 0 the old
                // one is at -1280. During the bounce both move together.
                int currOffset = nextOffset - FULL_SCREEN_W;

                // new greyed background is coming in from the left

                if (screenNext == screenMainMenu ||
                    (screenCurrent == screenPlay && screenNext == screenPuzzleSelection) ||
                    (screenCurrent == screenPlay && screenNext == screenHelp) ||
                    (screenCurrent == screenPlayMulti && screenNext == screenHelp))
                {
                    // Mirrors the slide for these pairs. The new screen starts at -1280 and
                    // travels right to 0, the old one leaves to the right (0 → 1280), and the
                    // 70-pixel overshoot happens on the right.
                    currOffset = FULL_SCREEN_W - nextOffset;
                    nextOffset = -nextOffset;
                }

                screenCurrent.draw(gameTime, spriteBatch, currOffset);
                screenNext.draw(gameTime, spriteBatch, nextOffset);
            }
            else
            {
                // Dialogs are drawn only when no slide is running, which matches Update not
                // advancing them during a slide.
                screenCurrent.draw(gameTime, spriteBatch);

                // draw any messages on top of all of that

                dialogMessages.drawNextMessage(spriteBatch);
            }

            // Particles are drawn after End because the particle renderer uses its own sprite
            // batch, so they appear above screens and dialogs.
            spriteBatch.End();

            // draw particle renderers

            if (renderParticles)
            {
                particleRenderer.RenderEffect(particleEffectSparkle);
                particleRenderer.RenderEffect(particleEffectSparkleSmall);
                particleRenderer.RenderEffect(particleEffectFlash);
                // JonStars is updated on every screen once loaded but drawn only on the
                // multiplayer play screen.
                if (OnScreenPlayMulti) { particleRenderer.RenderEffect(particleEffectJonStars); }
            }

            // call base

            base.Draw(gameTime);
        }

        // **********************  draw the safe area guides

        private void drawGuideLines() // To draw inter-element guide lines
        {
            spriteBatch.Draw(t2dWhite, new Rectangle(SAFE_X, SAFE_Y, SAFE_W, 1), Color.White);
            spriteBatch.Draw(t2dWhite, new Rectangle(SAFE_X, SAFE_Y, 1, SAFE_H), Color.White);
            spriteBatch.Draw(t2dWhite, new Rectangle(SAFE_X + SAFE_W, SAFE_Y, 1, SAFE_H), Color.White);
            spriteBatch.Draw(t2dWhite, new Rectangle(SAFE_X, SAFE_Y + SAFE_H, SAFE_W, 1), Color.White);

            spriteBatch.Draw(t2dWhite, new Rectangle(SAFE_X + SAFE_H, SAFE_Y, 1, SAFE_H), Color.White); // site of clue divider

            spriteBatch.Draw(t2dWhite, new Rectangle(InfoAreaLeftX, SAFE_Y, 1, SAFE_H), Color.Red); // info area divier
            spriteBatch.Draw(t2dWhite, new Rectangle(CentreX, SAFE_Y, 1, SAFE_H), Color.Red); // middle divider of right info area
        }

        // **********************  load saved data 

        public void loadSavedData() // this method is called in the splash screen and the main menu on first access
        {
            // make sure that the device is available

            if (storageDevice != null && storageDevice.IsConnected)
            {
                // With a connected device the callback is called directly with a null result,
                // which skips EndShowSelector and keeps the current device. If the Guide is
                // visible and no device is connected, neither branch runs and no load is
                // attempted.
                loadSavedDataCallback(null);
            }
            else if (!Guide.IsVisible)
            {
                // this method allows one to switch storage devices
                // this DOES NOT get called when the device is disconnected

                StorageDevice.BeginShowSelector(new AsyncCallback(loadSavedDataCallback), null);
            }
        }

        // **********************  to load call from its own thread

        private void loadSavedDataCallback(IAsyncResult result)
        {
            // get device

            if (result != null)
            {
                // If the selector has not completed, storageDevice keeps its previous value.
                if (result.IsCompleted)
                {
                    storageDevice = StorageDevice.EndShowSelector(result);
                }
            }

            if (storageDevice != null && storageDevice.IsConnected)
            {
                // The read runs on its own thread because OpenContainer blocks until the container
                // is open.
                Thread thread = new Thread(new ThreadStart(loadSavedDataRun));
                thread.Start();
            }
            else
            {
                dialogMessages.addMessageAtStart("No Storage Device Selected", 
                                                "Game Data will NOT be Saved!", DialogType.Continue, Sound.NotAllowed);

                setSoundLevelsPlayMusic(); // prevents volume getting a 0 setting if game data cannot be saved
            }
        }

        // **********************  helper method for open storage container

        private static StorageContainer OpenContainer(StorageDevice storageDevice,
                                                         string saveGameName)
        {
            // Blocks the calling thread until the container opens; here it is called only from the
            // load and save worker threads. Callers dispose the returned container.
            IAsyncResult result = storageDevice.BeginOpenContainer(saveGameName, null, null);

            // Wait for the WaitHandle to become signaled.
            result.AsyncWaitHandle.WaitOne();

            StorageContainer container = storageDevice.EndOpenContainer(result);

            // Close the wait handle.
            result.AsyncWaitHandle.Close();

            return container;
        }

        // **********************  the actual call to load a file

        private void loadSavedDataRun()
        {
            Thread.CurrentThread.SetProcessorAffinity(new int[] { 4 });

            try
            {
                // Open a storage container.
                using (StorageContainer container = OpenContainer(storageDevice, STORAGE_TITLE))
                {
                    // Check to see whether the save exists exists.
                    if (container.FileExists(SAVED_DATA_FILE_NAME))
                    {
                        // Open the file if it does. 
                        using (Stream stream = container.OpenFile(SAVED_DATA_FILE_NAME, FileMode.Open))
                        {
                            // Convert the object back to XML data.
                            XmlSerializer serializer = new XmlSerializer(typeof(SavedData));
                            // Replaces the savedData object rather than filling it. The SavedData
                            // property returns the new instance after this, while a reference
                            // taken earlier still points at the old one.
                            savedData = (SavedData)serializer.Deserialize(stream);

                            player.getFromSavedData(savedData);
                        }
                    }

                    // this allows the data to be saved as the user leaves play screens

                    savedData.SaveDataToDisk = true;
                    // Reached whether or not the file existed, so a missing file keeps default
                    // values but still enables saving. After an exception, neither this nor the
                    // SaveDataToDisk assignment runs.
                    setSoundLevelsPlayMusic();
                }
            }
            catch (Exception)
            {
                dialogMessages.addMessageAtStart("Load of Saved Game Data Failed",
                    "Exception while trying to read the file", DialogType.Continue, Sound.NotAllowed);
            }

            // Set on every path, including failure, so anything waiting on
            // IsInitSavedDataLoadComplete does not stall on an unreadable file.
            initSavedDataLoadComplete = true;
        }

        // **********************  test for whether data can be (is allowed to be) saved out to a device or not

        public bool isDataSaveable()
        {
            // True only after a load has opened the device; it is cleared again when the device is
            // removed.
            return savedData.SaveDataToDisk;
        }

        // **********************  save saved data

        public void saveSavedData() // this method is called in various screens when exited
        {
            // cannot save in trial mode - must exit to marketplace first

            if (Guide.IsTrialMode) 
            {
                // Trial mode is checked before isDataSaveable, so this message shows even when
                // saving is disabled for other reasons.
                dialogMessages.addMessageAtStart("Saving of Game Data not available in Trial Mode",
                    "Please Unlock the Full Game", DialogType.Continue, Sound.NotAllowed);
                return;
            }

            // abort if no saving take place for other reasons

            if (!isDataSaveable())
            {
                return;
            }

            // Set before the device check. saveSavedDataCallback clears it when no device is
            // available, and saveSavedDataRun clears it when it finishes.
            savingData = true;

            // Copies player state into savedData before any device work, so the in-memory data is
            // current even when the write fails.
            player.putToSavedData(savedData);

            if (storageDevice != null && storageDevice.IsConnected)
            {
                saveSavedDataCallback(null);
            }
            else if (!Guide.IsVisible)
            {
                // this method allows one to switch storage devices
                // this DOES NOT get called when the device is disconnected

                StorageDevice.BeginShowSelector(new AsyncCallback(saveSavedDataCallback), null);
            }
        }

        // **********************  to save call from its own thread

        private void saveSavedDataCallback(IAsyncResult result)
        {
            // get device

            if (result != null)
            {
                if (result.IsCompleted)
                {
                    storageDevice = StorageDevice.EndShowSelector(result);
                }
            }

            if (storageDevice != null && storageDevice.IsConnected)
            {
                Thread thread = new Thread(new ThreadStart(saveSavedDataRun));
                thread.Start();
            }
            else
            {
                dialogMessages.addMessageAtStart("Save of Game Data Failed", 
                    "No storage device available", DialogType.Continue, Sound.NotAllowed);

                savingData = false;
            }
        }

        // **********************  the actual call to save a file

        private static string STORAGE_TITLE = "Laser Logic Save Data";
        private static string SAVED_DATA_FILE_NAME = "saveddata.xml";

        private void saveSavedDataRun()
        {
            Thread.CurrentThread.SetProcessorAffinity(new int[] { 4 });

            try
            {
                // Open a storage container.
                using (StorageContainer container = OpenContainer(storageDevice, STORAGE_TITLE))
                {
                    // Write the data to the file (over)
                    using (Stream stream = container.OpenFile(SAVED_DATA_FILE_NAME, FileMode.Create))
                    {
                        // Convert the object to XML data and put it in the stream
                        XmlSerializer serializer = new XmlSerializer(typeof(SavedData));
                        // FileMode.Create truncates any existing file, so each save rewrites the
                        // whole document.
                        serializer.Serialize(stream, savedData);
                    }
                }
            }
            catch (Exception)
            {
                dialogMessages.addMessageAtStart("Game Data Save Failed", 
                        "Exception while trying to save the file", DialogType.Continue, Sound.NotAllowed);
            }

            // Cleared after success and failure alike, so IsSavingData goes false once this thread
            // ends.
            savingData = false; // allow another save to start
        }
    }
}
