/*
 * Draws a pulsing three-ring highlight over one board square, entirely through static shared
 * state. loadContent stores the textures once. update advances three frame counters that share one
 * 81-frame cycle but start 10 frames apart, and turns each into a white colour scaled by alpha.
 * draw then stacks the three rings on the square using those colours. loadContent must come before
 * draw, and the pulse only moves while update keeps being called.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace LaserLogic
{
    class HintRing
    {
        // three different timelines with peaked pulse
        private static int timelineSmall = 20;
        private static int timelineMedium = 10;
        private static int timelineLarge = 0;

        // points in pulse
        private static int P1 = 20;
        private static int P2 = 40;
        private static int P3 = 60;
        private static int P4 = 80;

        private static Texture2D t2dWhite;
        private static Texture2D t2dHintRingSmall;
        private static Texture2D t2dHintRingMedium;
        private static Texture2D t2dHintRingLarge;

        // colors are updates as ring.update() is called
        private static Color colorSmall;
        private static Color colorMedium;
        private static Color colorLarge; 

        public static void loadContent(ContentManager Content, Texture2D w)
        {
            t2dWhite = w;
            t2dHintRingSmall = Content.Load<Texture2D>("hint\\hintring-small");
            t2dHintRingMedium = Content.Load<Texture2D>("hint\\hintring-medium");
            t2dHintRingLarge = Content.Load<Texture2D>("hint\\hintring-large");
        }

        public static void update()
        {
            // Each counter counts 0 to 80 and then wraps to 0. Starting at 20, 10 and 0 puts the
            // small ring 10 frames ahead of the medium and 20 ahead of the large, so the rings
            // light in sequence.
            if (++timelineSmall > P4)
            {
                timelineSmall = 0;
            }
            if (++timelineMedium > P4)
            {
                timelineMedium = 0;
            }
            if (++timelineLarge > P4)
            {
                timelineLarge = 0;
            }

            // convert time to alpha
            colorSmall = Color.White * convert2Alpha(timelineSmall);
            colorMedium = Color.White * convert2Alpha(timelineMedium);
            colorLarge = Color.White * convert2Alpha(timelineLarge);

        }

        public static void draw(SpriteBatch spriteBatch, LaserLogicGame game, int col, int row, int offset)
        {
            Texture2D ring = t2dHintRingSmall;
            int rw = ring.Width;
            int rh = ring.Height;

            int bs = game.BoxSize;
            int bsHalf = bs / 2;

            // These offsets centre the small ring within the box; the medium and large rings reuse
            // the same top-left corner.
            int dx = bsHalf - rw / 2;
            int dy = bsHalf - rh / 2;
            
            spriteBatch.Draw(ring, new Vector2(LaserLogicGame.SAFE_X + col * bs + dx + offset,
                LaserLogicGame.SAFE_Y + row * bs + dy), colorSmall);
            spriteBatch.Draw(t2dHintRingMedium, new Vector2(LaserLogicGame.SAFE_X + col * bs + dx + offset,
                LaserLogicGame.SAFE_Y + row * bs + dy), colorMedium);
            spriteBatch.Draw(t2dHintRingLarge, new Vector2(LaserLogicGame.SAFE_X + col * bs + dx + offset,
                LaserLogicGame.SAFE_Y + row * bs + dy), colorLarge);
        }

        private static float convert2Alpha(int timeline)
        {
            if (timeline < P1)
            {
                return 0.0f;
            }
            else if (timeline < P2)
            {
                // Fades in over frames 20 to 39; for example, frame 30 gives (30 - 20) / 20 = 0.5.
                return ((float)(timeline - P1)) / ((float)(P2 - P1));
            }
            else if (timeline < P3)
            {
                return 1.0f;
            }
            else if (timeline < P4)
            {
                // Fades out over frames 60 to 79; for example, frame 70 gives 1 - 10 / 20 = 0.5.
                // Frame 80 and frames below 20 are fully transparent.
                return 1.0f - ((float)(timeline - P3)) / ((float)(P4 - P3));
            }

            return 0.0f;
        }

    }
}
