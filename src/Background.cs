/*
 * Holds one background texture and a fixed set of twelve animated background items, all in static
 * fields shared across the program. loadContent must run first: it loads the texture and builds
 * every item from textures taken from the game. After that, update and draw pass each frame on to
 * the items, and draw paints the background at the origin before the items so they appear over it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;


namespace LaserLogic {
    public class Background {

        private static Texture2D t2dbackground;
        private static Texture2D t2dwhite;
        private static BackgroundItem[] backgroundItems;

        public static void loadContent(ContentManager Content, LaserLogicGame game, int maxX, int maxY, Texture2D t2dw) {
            t2dwhite = t2dw;
            t2dbackground = Content.Load<Texture2D>("background\\background");

            Texture2D clueTexture = game.getClueGraphic(0);
            Texture2D beamVert = game.T2DBeamVertical;
            Texture2D beamHorz = game.T2DBeamHorizontal;
            Texture2D node = game.T2DNode;
            // All twelve items get the same clue texture (index 0), beam and node textures, bounds
            // and colour; update and draw loop over this array, so calling them before loadContent
            // throws on the null array.
            backgroundItems = new BackgroundItem[12];
            for (int i = 0; i < backgroundItems.Length; i++) {
                backgroundItems[i] = new BackgroundItem(clueTexture, game, beamVert, beamHorz, node, maxX, maxY, Color.White);
            }
        }

        public static Texture2D T2DBackground {
            get { return t2dbackground; }
        }           
           
        public static void update(LaserLogicGame game) {
            for (int i = 0; i < backgroundItems.Length; i++) {
                backgroundItems[i].update(game);
            }
        }

        public static void draw(SpriteBatch spriteBatch) {
            spriteBatch.Draw(t2dbackground, Vector2.Zero, Color.White);

            for (int i = 0; i < backgroundItems.Length; i++) {
                backgroundItems[i].draw(spriteBatch);

            }           
        }
    }
}
