/*
 * Static drawing helpers for centred text, button prompts, rectangle outlines and bordered panels,
 * drawn through a caller's SpriteBatch. loadContent stores two textures in static fields, and it
 * must run before drawRectangleOutline or drawBorderSquares, which draw those stored textures. The
 * text, button and slice helpers take everything they draw as arguments. Centring works by
 * measuring the string with the font and subtracting half its size from the target point. Button
 * helpers draw a 50×50 image with the text starting just to its right.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LaserLogic
{
    class DrawHelper
    {
        // constants
        public static int BORDER_SQUARE_SIZE = 16;
        public static int LINE_Y = 40;

        // member data
        private static Texture2D t2dWhite;
        private static Texture2D t2dBorderSquare;

        // methods

        public static void loadContent(ContentManager Content, Texture2D w)
        {
            // The white texture is stretched to each bar rectangle by drawRectangleOutline and
            // tinted with the colour passed in.
            t2dWhite = w;
            t2dBorderSquare = Content.Load<Texture2D>("board\\border-square");
        }


        // Centre the string at the xy coordinates given.
        public static void drawStringCentreXY(SpriteBatch spriteBatch,
                                              SpriteFont spriteFont,
                                              String s,
                                              int x,
                                              int y,
                                              Color c)
        {
            Vector2 textSize = spriteFont.MeasureString(s);
            // Subtracting half the measured size puts the text's centre at (x, y). For example, a
            // 100×20 string centred at (400, 300) is drawn from (350, 290).
            Vector2 textPos = new Vector2(x - textSize.X / 2,
                                          y - textSize.Y / 2);
            spriteBatch.DrawString(spriteFont, s, textPos, c);
        }


        // Centre the string at the xy coordinates given.
        public static void drawStringCentreXYFit(SpriteBatch spriteBatch,
                                              SpriteFont spriteFont,
                                              String s,
                                              int x,
                                              int y,
                                              int w,
                                              int h,
                                              Color c)
        {
            // Each axis gets its own scale, which is 1 unless the text overflows that dimension of
            // the w×h box, in which case it is box size over text size.
            Vector2 textSize = spriteFont.MeasureString(s);
            float width = textSize.X;
            float height = textSize.Y;
            float widthScale = 1.0f;
            float heightScale = 1.0f;
            if (width > w)
            {
                widthScale = ((float)w) / width;
            }
            if (height > h)
            {
                heightScale = ((float)h) / height;
            }
            // The less-squeezed axis is also shrunk, to half its scale but never below the other
            // axis's scale, so the distortion between the axes stays bounded. For example, text
            // 400×20 in a 100×40 box gives widthScale 0.25 and heightScale 1, which halves to 0.5,
            // so the text is drawn 100×10. Text 200×20 in the same box gives 0.5 and 1, which
            // becomes 0.5 and 0.5, a uniform scale.
            if (widthScale < heightScale)
            {
                heightScale /= 2;
                if (heightScale < widthScale)
                {
                    heightScale = widthScale;
                }
            }
            else if (heightScale < widthScale)
            {
                widthScale /= 2;
                if (widthScale < heightScale)
                {
                    widthScale = heightScale;
                }
            }
            width *= widthScale;
            height *= heightScale;
            // Centring uses the scaled size, and DrawString scales about a zero origin, so textPos
            // stays the top-left corner of the shrunk text.
            Vector2 textPos = new Vector2(x - width / 2,
                                          y - height / 2);

            Vector2 textScale = new Vector2(widthScale, heightScale);
            spriteBatch.DrawString(spriteFont, s, textPos, c, 0, Vector2.Zero, textScale, SpriteEffects.None, 0);
        }


        // Draw the t2dButton first ...
        public static void drawButtonString(SpriteBatch spriteBatch,
                                            SpriteFont spriteFont,
                                            Texture2D t2dButton,
                                            String s,
                                            int x,
                                            int y,
                                            Color c)
        {
            // The leading space separates the text from the 50-pixel button image. A null button
            // skips the image but keeps the 50-pixel indent, so follow-on lines line up with a
            // prompt line above them.
            s = " " + s;
            if (t2dButton != null)
            {
                spriteBatch.Draw(t2dButton, new Rectangle(x, y, 50, 50), Color.White);
            }
            spriteBatch.DrawString(spriteFont, s, new Vector2(x + 50, y),
                                   c);
        }


        // Draw both the t2dButton and the string.
        public static void drawButtonStringCentreXY(SpriteBatch spriteBatch,
                                                    SpriteFont spriteFont,
                                                    Texture2D t2dButton,
                                                    String s,
                                                    int x,
                                                    int y,
                                                    Color c)
        {
            // The button and text are centred as one block on x. For example, measured text width
            // 150 at x = 400 gives a half-width of 100, so the button is drawn at 300 and the text
            // at 350. Unlike drawButtonString, this method draws the button texture
            // unconditionally, so the caller has to pass one.
            s = " " + s;
            Vector2 textSize = spriteFont.MeasureString(s);
            spriteBatch.Draw(t2dButton, new Rectangle((int)(x - (50 + textSize.X) / 2), y, 50, 50), Color.White);
            spriteBatch.DrawString(spriteFont, s, new Vector2(x + 50 - (50 + textSize.X) / 2, y + 2),
                                   c);
        }


        // An outlined border on the INSIDE of the specified rectangle.
        public static void drawRectangleOutline(SpriteBatch spriteBatch, int x, int y, int w, int h, int size, Color c)
        {
            // The four bars lie inside the rectangle and overlap at the corners. With size 4 on a
            // 100×50 rectangle at (0,0), they are (0,0,100,4), (0,0,4,50), (96,0,4,50) and
            // (0,46,100,4).
            spriteBatch.Draw(t2dWhite, new Rectangle(x, y, w, size), c);
            spriteBatch.Draw(t2dWhite, new Rectangle(x, y, size, h), c);
            spriteBatch.Draw(t2dWhite, new Rectangle(x + w - size, y, size, h), c);
            spriteBatch.Draw(t2dWhite, new Rectangle(x, y + h - size, w, size), c);
        }


        /// <summary>
        /// Draws the optional background stretched over the whole cols×rows area, then a ring of
        /// border tiles on top. Full top and bottom rows come first, and then side tiles only for
        /// the rows between them, so corners are not drawn twice. For example, 20×24 gives a
        /// 320×384 background, 40 top and bottom tiles and 44 side tiles.
        /// </summary>
        public static void drawBorderSquares(SpriteBatch spriteBatch, int x, int y, int cols, int rows, Texture2D t2dBackground)
        {
            if (t2dBackground != null)
            {
                spriteBatch.Draw(t2dBackground, new Rectangle(x, y, cols * BORDER_SQUARE_SIZE, rows * BORDER_SQUARE_SIZE), Color.White);
            }
            for (int ix = 0; ix < cols; ix++)
            {
                spriteBatch.Draw(t2dBorderSquare, new Vector2(x + ix * BORDER_SQUARE_SIZE, y), Color.White);
                spriteBatch.Draw(t2dBorderSquare, new Vector2(x + ix * BORDER_SQUARE_SIZE, y + (rows - 1) * BORDER_SQUARE_SIZE), Color.White);
            }
            for (int iy = 1; iy < rows - 1; iy++)
            {
                spriteBatch.Draw(t2dBorderSquare, new Vector2(x, y + iy * BORDER_SQUARE_SIZE), Color.White);
                spriteBatch.Draw(t2dBorderSquare, new Vector2(x + (cols - 1) * BORDER_SQUARE_SIZE, y + iy * BORDER_SQUARE_SIZE), Color.White);
            }
        }

        public static void drawTopSlice(SpriteBatch spriteBatch, Texture2D t2d, int x, int y, int topHeight, Color c)
        {
            // Copies only the top topHeight pixel rows of the texture, at full width, to (x, y).
            spriteBatch.Draw(t2d, new Vector2(x, y), new Rectangle(0, 0, t2d.Width, topHeight), c);
        }

        public static void drawBottomSlice(SpriteBatch spriteBatch, Texture2D t2d, int x, int y, int bottomHeight, Color c)
        {
            int srcHeight = t2d.Height;
            // The source starts bottomHeight rows above the texture's bottom, and the destination
            // is offset by the same amount, so the slice lands where it would in a full draw at
            // (x, y). For example, a 100-pixel-tall texture with bottomHeight 30 copies rows 70 to
            // 99 to y + 70.
            int srcY = srcHeight - bottomHeight;
            spriteBatch.Draw(t2d, new Vector2(x, y + srcY), new Rectangle(0, srcY, t2d.Width, bottomHeight), c);
        }

    }
}
