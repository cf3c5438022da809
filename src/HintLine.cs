/*
 * Draws the animated guide for a laser hint along a path of board squares ordered from start to
 * target: a beam through the squares, a node stepping along them, and an arrow on the target. The
 * shared static timeline is advanced by update and read by drawHintLine, so the node moves only
 * while update keeps being called.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace LaserLogic
{
    class HintLine
    {
        // timeline moves a node along the line, one square every STEP updates
        private static int timeline = 0;
        /// <summary>
        /// With STEP 8 and three squares, timeline 0-7 puts the node on square 0, 8-15 on square 1,
        /// 16-23 on square 2, and 24 back on square 0.
        /// </summary>
        private static int STEP = 8;
        private static int LOOP = 100000;

        // size of the arrow drawn on the target square
        private static int ARROW_SIZE = 32;

        public static void update()
        {
            // Wraps the counter to 0 once it passes LOOP, so it never grows without bound.
            if (++timeline > LOOP)
            {
                timeline = 0;
            }
        }

        public static void drawHintLine(SpriteBatch spriteBatch, LaserLogicGame game, GameTime gameTime,
            NumberClueSelection direction, List<ColRow> squares, int offset)
        {
            bool vertical = (direction == NumberClueSelection.UpLine) || (direction == NumberClueSelection.DownLine);
            bool backwards = (direction == NumberClueSelection.UpLine) || (direction == NumberClueSelection.LeftLine);

            Texture2D beam = vertical ? game.T2DBeamVertical : game.T2DBeamHorizontal;
            // Beam thickness across the line: the texture's width for a vertical beam, its height
            // for a horizontal one.
            int bw = vertical ? beam.Width : beam.Height;

            int bs = game.BoxSize;
            int bsHalf = bs / 2;
            // squares must hold at least one entry, since last, the node's modulo and the arrow's
            // square all depend on the count.
            int last = squares.Count - 1;

            // beam through each square, only the half towards the line for the start and target
            for (int i = 0; i <= last; i++)
            {
                int lo = 0;
                int hi = bs;
                if (i == 0)
                {
                    if (backwards) hi = bsHalf; else lo = bsHalf;
                }
                if (i == last)
                {
                    if (backwards) lo = bsHalf; else hi = bsHalf;
                }
                // With a single square the start and target halves cancel: forward with a 64-pixel
                // box gives lo 32 and hi 32, so no beam is drawn there.
                if (lo >= hi)
                {
                    continue;
                }

                // offset shifts every drawn rectangle horizontally only; rows use the safe-area y
                // alone.
                int x = LaserLogicGame.SAFE_X + squares[i].Col * bs + offset;
                int y = LaserLogicGame.SAFE_Y + squares[i].Row * bs;
                if (vertical)
                {
                    spriteBatch.Draw(beam, new Rectangle(x + bsHalf - bw / 2, y + lo, bw, hi - lo), game.WhiteAlphaPulse2);
                }
                else
                {
                    spriteBatch.Draw(beam, new Rectangle(x + lo, y + bsHalf - bw / 2, hi - lo, bw), game.WhiteAlphaPulse2);
                }
            }

            // node travelling from the start to the target
            Texture2D node = game.T2DNode;
            ColRow cr = squares[(timeline / STEP) % squares.Count];
            spriteBatch.Draw(node, new Rectangle(LaserLogicGame.SAFE_X + cr.Col * bs + bsHalf - node.Width / 2 + offset,
                LaserLogicGame.SAFE_Y + cr.Row * bs + bsHalf - node.Height / 2, node.Width, node.Height), Color.White);

            // arrow on the target pointing the way the laser goes
            Texture2D arrow = game.T2DArrowRight;
            if (direction == NumberClueSelection.UpLine)
            {
                arrow = game.T2DArrowUp;
            }
            else if (direction == NumberClueSelection.DownLine)
            {
                arrow = game.T2DArrowDown;
            }
            else if (direction == NumberClueSelection.LeftLine)
            {
                arrow = game.T2DArrowLeft;
            }
            cr = squares[last];
            spriteBatch.Draw(arrow, new Rectangle(LaserLogicGame.SAFE_X + cr.Col * bs + bsHalf - ARROW_SIZE / 2 + offset,
                LaserLogicGame.SAFE_Y + cr.Row * bs + bsHalf - ARROW_SIZE / 2, ARROW_SIZE, ARROW_SIZE), Color.White);
        }
    }
}
