using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace LaserLogic
{
    /// <summary>
    /// Dialog box to ask how many teleports the user wants in a puzzle
    /// </summary>
    public class TeleportDialog
    {
        /// <summary>
        /// Number of teleports selected
        /// </summary>
        public int nTeleports
        {
            get { return currentSize; }
        }

        private LaserLogicGame game;
        private static Texture2D t2dWhite, t2dTeleportsWord;
        private int maxSize;
        private int currentSize;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="max">maximum size to go to</param>
        /// <param name="g">the game</param>
        public TeleportDialog(int max, LaserLogicGame g)
        {
            this.game = g;
            this.maxSize = max;
        }

        /// <summary>
        /// Load content of dialog
        /// </summary>
        /// <param name="Content">Manager to load with</param>
        public static void loadContent(ContentManager Content, Texture2D w)
        {
            t2dWhite = w;
            t2dTeleportsWord = Content.Load<Texture2D>("teleport\\teleports-word");
        }

        /// <summary>
        /// Update dialog
        /// </summary>
        /// <param name="gameTime">time</param>
        /// <param name="iss">input information</param>
        public void update(GameTime gameTime, InputStates iss)
        {
            if (iss.wasUpKDLR(gameTime))
            {
                if (currentSize == 0)
                {
                    currentSize = maxSize;
                }
                else if (maxSize == 6)
                {
                    currentSize--;
                }
                else
                {
                    currentSize -= 2;
                }
                SoundManager.playCursorMoveSound();
            }
            else if (iss.wasDownKDLR(gameTime))
            {
                if (currentSize == maxSize)
                {
                    currentSize = 0;
                }
                else if (maxSize == 6)
                {
                    currentSize++;
                }
                else
                {
                    currentSize += 2;
                }
                SoundManager.playCursorMoveSound();
            }
        }

        /// <summary>
        /// draw the dialog
        /// </summary>
        /// <param name="spriteBatch">spritebatch</param>
        /// <param name="x">x value on screen</param>
        /// <param name="y">y value on screen</param>
        public void draw(SpriteBatch spriteBatch, int x, int y, LaserLogicGame game)
        {
            spriteBatch.Draw(
                game.T2DWhite,
                new Rectangle(game.ViewportX, game.ViewportY, game.ViewportWidth, game.ViewportHeight),
                LaserLogicGame.GREY_OUT_COLOUR);

            int numInMenu = maxSize / 2 + 1;
            if (maxSize == 6)
            {
                numInMenu = 7;
            }
            int h = (numInMenu * 40) + 50;
            // number of border squares needed to cover the height
            int nh = (h / DrawHelper.BORDER_SQUARE_SIZE) + 1;
            nh = nh + 2; // add two for border
            h = nh * DrawHelper.BORDER_SQUARE_SIZE;
            
            // borders
            int w = t2dTeleportsWord.Width + DrawHelper.BORDER_SQUARE_SIZE;
            int nw = (w / DrawHelper.BORDER_SQUARE_SIZE) + 1;
            nw = nw + 2; // add two for border
            w = nw * DrawHelper.BORDER_SQUARE_SIZE;

            DrawHelper.drawBorderSquares(spriteBatch, x, y, nw, nh, Background.T2DBackground);

            // Menu
            y += 20;
            int normalX = x + w / 2;

            // cursor for item
            int cursorY = 0;

            // Title
            spriteBatch.Draw(
                t2dTeleportsWord,
                new Vector2(normalX - t2dTeleportsWord.Width / 2, y),
                Color.White);
            y += t2dTeleportsWord.Height + 12;

            int stepSize = 2;
            if (maxSize == 6)
            {
                stepSize = 1;
            }
            for (int i = 0; i <= maxSize; i += stepSize)
            {
                Texture2D t2d = game.getNumberGraphic(i);
                // highlight the current choice
                Color c = Color.White;
                if (i == currentSize)
                {
                    c = Color.Gold;
                    cursorY = y;
                }
                if (t2d == null)
                {
                    DrawHelper.drawStringCentreXYFit(spriteBatch, game.Font, "" + i, 
                        normalX, y, w, 80, c);
                }
                else
                {
                    spriteBatch.Draw(t2d, new Rectangle(normalX - t2d.Width / 2,
                        y-t2d.Height/2, t2d.Width, t2d.Height), c);
                }
                y += 40;
            }

            spriteBatch.Draw(
                game.T2DCursorPoint[0],
                new Vector2(normalX, cursorY),
                Color.White);
        }
    }
}
