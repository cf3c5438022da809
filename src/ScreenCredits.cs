/*
 * Shows the credits screen. loadContent loads a logo texture into a static field, and it must run
 * before the first draw. update returns to the main menu on B and opens the marketplace on Y. draw
 * lays out two columns of centred text by stepping a y cursor down each column. It adds a pulsing
 * logo and a button prompt back to the menu.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LaserLogic
{
    class ScreenCredits : ScreenBaseClass
    {
        /// <summary>
        /// This field is static, so each new instance replaces the game reference for every
        /// instance.
        /// </summary>
        private static LaserLogicGame game;

        /// <summary>
        /// This is static and stays null until loadContent runs, and draw passes it straight to
        /// spriteBatch.Draw.
        /// </summary>
        private static Texture2D t2dBBQGamesLogo;

        public ScreenCredits(LaserLogicGame g)
        {
            game = g;
        }

        public void loadContent(ContentManager Content)
        {
            t2dBBQGamesLogo = Content.Load<Texture2D>(@"controller\bbq_logo");
        }

        public override void update(GameTime gameTime, InputStates iss)
        {
            #region update the input state

            //check for closing
            if (iss.wasB())
            {
                game.moveToScreen("MainMenu");
                // Returning here skips the Y check, so a frame with both presses only leaves the
                // screen.
                return;
            }

            if (iss.wasY())
            {
                // There is no return here, so the credits screen stays current after the
                // marketplace is shown.
                game.showMarketPlace();
            }

            #endregion

        }

        /// <summary>
        /// offset shifts every x coordinate of both columns horizontally, and y positions ignore
        /// it.
        /// </summary>
        public override void draw(GameTime gameTime, SpriteBatch spriteBatch, int offset)
        {
            game.drawTrialLogoIfTrial(gameTime, offset);
            // x is the centre line of the left column, and each string is centred on it.
            int x = LaserLogicGame.SAFE_X+278 + offset;
            int y = LaserLogicGame.SAFE_Y+20;
            DrawHelper.drawStringCentreXY(spriteBatch, game.Font, "Programming", x, y, Color.Gold);
            y += 50;
            DrawHelper.drawStringCentreXY(spriteBatch, game.Font, "Sam Carter", x, y, Color.White);
            y += 50;
            DrawHelper.drawStringCentreXY(spriteBatch, game.Font, "sam.carter@mail.example", x, y, Color.Gold);
            // Lines are 50 apart, and groups get an extra 60. For example, a heading at SAFE_Y+20
            // puts the next heading at SAFE_Y+230.
            y += 50 + 60;

            DrawHelper.drawStringCentreXY(spriteBatch, game.Font, "Graphics", x, y, Color.Gold);
            y += 50;
            DrawHelper.drawStringCentreXY(spriteBatch, game.Font, "Chris Morgan", x, y, Color.White);
            y += 50;
            DrawHelper.drawStringCentreXY(spriteBatch, game.Font, "http://artstudio.example", x, y, Color.Gold);
            y += 50 + 60;

            DrawHelper.drawStringCentreXY(spriteBatch, game.Font, "Button Images", x, y, Color.Gold);
            y += 50;
            DrawHelper.drawStringCentreXY(spriteBatch, game.Font, "Supplied by www.buttonart.example", x, y, Color.White);
            // The 128x128 logo sits 290 right of the column centre and 56 above the current line,
            // and its tint comes from WhiteAlphaPulse1.
            spriteBatch.Draw(t2dBBQGamesLogo, new Rectangle(x + 290, y-56, 128, 128), game.WhiteAlphaPulse1);
            y += 50;
            DrawHelper.drawStringCentreXY(spriteBatch, game.Font, "Follow them at facebook/ButtonArtStudio", x, y, Color.Gold);
            y += 60+50;

            // right panel

            x = game.InfoAreaLeftX+225+offset;
            // The right column restarts at the same top y as the left column.
            y = LaserLogicGame.SAFE_Y + 20;
            DrawHelper.drawStringCentreXY(spriteBatch, game.Font, "Particle Effects Engine", x, y, Color.Gold);
            y += 50;
            DrawHelper.drawStringCentreXY(spriteBatch, game.Font, "Mercury Particle Engine", x, y, Color.White);
            y += 50;
            DrawHelper.drawStringCentreXY(spriteBatch, game.Font, "http://mpe.codeplex.com", x, y, Color.Gold);
            y += 50 + 60;

            DrawHelper.drawStringCentreXY(spriteBatch, game.Font, "Music", x, y, Color.Gold);
            y += 50;
            DrawHelper.drawStringCentreXY(spriteBatch, game.Font, "Pat Ellis", x, y, Color.White);
            y += 50 + 60;

            DrawHelper.drawStringCentreXY(spriteBatch, game.Font, "Version", x, y, Color.Gold);
            y += 50;
            // The null-coalescing operator draws an empty string when no version is set.
            DrawHelper.drawStringCentreXY(spriteBatch, game.Font, game.VERSION_STRING??"", x, y, Color.White);
            y += 50 + 60;


            // The prompt is offset 55 right of and 28 above the cursor left after the version
            // block.
            DrawHelper.drawButtonStringCentreXY(spriteBatch, game.Font, game.T2DButtonB, "Main Menu",x+55,y-28 , Color.White);
        }

        /// <summary>
        /// Nothing on this screen needs resetting.
        /// </summary>
        public override void resetScreen()
        {
        }

    }
}
