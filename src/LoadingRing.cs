/*
 * Animates a loading indicator whose state is all static, so every place that draws it shows the
 * same frame. loadContent must run first to set the textures and the ring size. update advances a
 * rotation angle and a separate pulse angle from elapsed time. draw layers the ring texture with a
 * pulsing red tint and places a node orbiting the centre, optionally trailing sparkle particles.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace LaserLogic {
    public class LoadingRing {
        private static Texture2D t2dWhite;
        private static Texture2D t2dLoadRing;
        private static Texture2D t2dNode;

        private static double angleRadians;
        private static double alphaAngleRadians;
        private static double alpha;
        
        private static int ringWidth;
        private static int ringWidthHalf;

        public static void loadContent(ContentManager Content, Texture2D w) {
            t2dWhite    = w;
            t2dLoadRing = Content.Load<Texture2D>(@"orts\loadingring");
            t2dNode     = Content.Load<Texture2D>(@"board\node");

            // The ring is drawn square at 1.5 times the texture width; the texture height is not
            // used.
            float size  = 1.50f;
            ringWidth     = (int)(t2dLoadRing.Width * size);
            ringWidthHalf = ringWidth / 2;
        }

        public static void update(GameTime gameTime) {
            // Turns 0.1 radian per 16 ms (1000 / 62.5), independent of frame rate; a 32 ms frame
            // adds 0.2. The loop wraps the angle back into 0 to 2π.
            angleRadians += ((gameTime.ElapsedGameTime.TotalMilliseconds / (1000d / 62.5d)) * 0.1d);
            while (angleRadians > MathHelper.TwoPi)   { angleRadians -= MathHelper.TwoPi; }

            // The pulse runs on its own clock at 0.1 radian per 23 ms, slower than the rotation.
            alphaAngleRadians += ((gameTime.ElapsedGameTime.TotalMilliseconds / 23d) * 0.1d);
            while (alphaAngleRadians > MathHelper.TwoPi)   { alphaAngleRadians -= MathHelper.TwoPi; }            
            
            // Triangle wave: alpha rises from 0 to 1 over the first half turn and falls back over
            // the second. At 3π/2 it is (2π - 3π/2) / π = 0.5.
            if( alphaAngleRadians <= MathHelper.Pi ) {
                alpha = alphaAngleRadians / MathHelper.Pi;
            } else {
                alpha = (MathHelper.TwoPi - alphaAngleRadians) / MathHelper.Pi;
            }
        }

        public static void draw(SpriteBatch spriteBatch, int x, int y, bool sparkle, LaserLogicGame game) {
            // The ring is drawn twice untinted, then under red and dark red scaled by the pulse,
            // so the red fades in and out over a solid base.
            spriteBatch.Draw(t2dLoadRing,
                new Rectangle(x - ringWidthHalf, y - ringWidthHalf, ringWidth, ringWidth),
                Color.White);

            spriteBatch.Draw(t2dLoadRing,
                new Rectangle(x - ringWidthHalf, y - ringWidthHalf, ringWidth, ringWidth),
                Color.White);

            Color drawColour = Color.Red * (float)alpha;
            spriteBatch.Draw(t2dLoadRing,
                new Rectangle(x - ringWidthHalf, y - ringWidthHalf, ringWidth, ringWidth),
                drawColour);

            Color drawColourDark = Color.DarkRed * (float)alpha;
            spriteBatch.Draw(t2dLoadRing,
                new Rectangle(x - ringWidthHalf, y - ringWidthHalf, ringWidth, ringWidth),
                drawColourDark);

            int radius = 51;

            // Node offset on a 51-pixel circle; with y pointing down on screen, a growing angle
            // moves it clockwise.
            int moveX = (int)(Math.Cos(angleRadians) * radius);
            int moveY = (int)(Math.Sin(angleRadians) * radius);

            // The node is taken as 32 pixels, so half is subtracted to centre it on the orbit
            // point.
            int nw = 32,
                nhw = nw / 2;

            int drawX = x + moveX - nhw;
            int drawY = y + moveY - nhw;

            spriteBatch.Draw(t2dNode, new Vector2(drawX, drawY), Color.White);

            if( sparkle ) {
                int count = 3;
                // Three sparkles trail behind the node, at 0.17, 0.19 and 0.21 radian behind it; a
                // negative angle is wrapped by adding 2π.
                double a  = angleRadians - 0.15;
                double ad = 0.020f;
                while(count > 0) {
                    a -= ad;
                    if( a < 0d ) { a += MathHelper.TwoPi; }

                    int mvX = (int)(Math.Cos(a) * radius);
                    int mvY = (int)(Math.Sin(a) * radius);

                    game.ParticleEffectSparkleSmall.Trigger(new Vector2(x + mvX, y + mvY));

                    count--;
                }
            }
        }
    } // LoadingRing class
} // namespace LaserLogic
