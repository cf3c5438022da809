using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LaserLogic
{
    /// <summary>
    /// The splash screen for the game. Moves the logo up the screen, then
    /// back down a little.
    /// </summary>
    class ScreenSplash : ScreenBaseClass
    {
        // game logic thing
        private LaserLogicGame game;

        // splash state
        private SplashAnimation splashState;

        // time spent on the splash screen
        private int splashtimeMS = 5000;
        private bool startedSound;
        private AnimateWord animateLoading, animatePressStart;
        private int wordWidth;

        // 2 moves
        private MoveFromA2B_WithAlpha titleMove1 = new MoveFromA2B_WithAlpha(0, 580, 1f, 0, 50, 1f, 500);
        private MoveFromA2B_WithAlpha titleMove2 = new MoveFromA2B_WithAlpha(0, 50, 1f, 0, 150, 1f, 200);

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="g">LaserLogicGame</param>
        public ScreenSplash(LaserLogicGame g)
        {
            this.game = g;
        }

        /// <summary>
        /// Load content for screen
        /// </summary>
        /// <param name="Content">manager</param>
        public void loadContent(ContentManager Content)
        {
            // do nothing
        }

        /// <summary>
        /// Update logic for screen
        /// </summary>
        /// <param name="gameTime">time</param>
        /// <param name="iss">input information</param>
        public override void update(GameTime gameTime, InputStates iss)
        {
            // start the music once the game is loaded and we are in trial mode
            if (!game.IsLoadingContent && Guide.IsTrialMode && !startedSound)
            {
                game.setSoundLevelsPlayMusic();
                startedSound = true;
            }

            // move
            if (splashState == SplashAnimation.TitleMovingOn)
            {
                // still the first phase
                if (!titleMove1.Complete)
                {
                    titleMove1.update(gameTime);
                    return;
                }
                // moving should be complete after this
                if (!titleMove2.Complete)
                {
                    titleMove2.update(gameTime);
                    return;
                }
                // now waiting for an instruction screen
                splashState = SplashAnimation.InstructionShowing;
            }
            else if (splashState == SplashAnimation.InstructionShowing)
            {
                // rest of this does the press start type business
                if (animatePressStart != null)
                {
                    if (animatePressStart.Complete)
                    {
                        animatePressStart.resetAnimation();
                    }
                    animatePressStart.update(gameTime);
                    if (iss.wasStart())
                    {
                        int index = iss.whoPressedButton(Buttons.Start);
                        iss.StartPlayerIndex = index;
                        // create the player for this start button
                        game.createPlayer(iss.StartPlayerIndex);

                        game.moveToScreen("MainMenu");
                    }
                }
                else
                {
                    if (animateLoading == null)
                    {
                        animateLoading = new AnimateWord(AnimateWordWord.LOADING, 1.8);
                        wordWidth = animateLoading.Width;
                    }
                    if (animateLoading.Complete)
                    {
                        animateLoading.resetAnimation();
                    }
                    animateLoading.update(gameTime);
                    if (!game.IsLoadingContent)
                    {
                        if (gameTime.TotalGameTime.TotalMilliseconds >= splashtimeMS)
                        {
                            if (animateLoading.Complete)
                            {
                                // next title
                                animatePressStart = new AnimateWord(AnimateWordWord.PRESS_START, 1.8);
                                wordWidth = animatePressStart.Width;
                            }
                        }
                    }
                }
                LoadingRing.update(gameTime);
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
            int x = game.CentreX;
            int y = titleMove1.Y;
            if (titleMove1.Complete)
            {
                y = titleMove2.Y;
            }

            if (splashState == SplashAnimation.InstructionShowing)
            {
                // logo area with border
                int w = 46;
                int h = 29;
                DrawHelper.drawBorderSquares(
                    spriteBatch,
                    x - ((w * DrawHelper.BORDER_SQUARE_SIZE) / 2) + offset,
                    138,
                    w, h,
                    Background.T2DBackground);

                if (animatePressStart != null)
                {
                    animatePressStart.draw(spriteBatch, x - (wordWidth / 2) + offset, 350);
                }
                else if (animateLoading != null)
                {
                    animateLoading.draw(spriteBatch, x - (wordWidth / 2) + offset, 350);
                }

                LoadingRing.draw(spriteBatch, x + offset, 520, offset == 0, game);
            }
            // logo
            game.drawLogo(x + offset, y);
        }

        /// <summary>
        /// method to reset screen data on exit from screen
        /// </summary>
        public override void resetScreen()
        {
        }
    }
}
