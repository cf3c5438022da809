using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LaserLogic
{
    /// <summary>
    /// A pair of linked teleporters
    /// </summary>
    public class TeleportPair
    {
        // Teleports' fields
        private Teleport myTeleport1;
        private Teleport myTeleport2;
        private TeleportOrientation myOrientation;
        // The GFX index
        private int teleportColourIndex;

        // For the pulsating effect
        static float pulse = 1f;
        /// <summary>
        /// Shared by every pair, so one updatePulse call animates all pairs at once and the draw
        /// size depends on how often it is called.
        /// </summary>
        static float PULSE_MAX = 60f;
        static float pulse_delta = 2f;

        // Shared texture for drawing the pair
        static Texture2D t2dWhite;

        // These are a bunch of graphics. These should be all one image
        // that LaserLogic game could conceivably draw. We pass the
        // index pertaining to the colour to be drawn
        static Texture2D[] t2dTeleportsHorz;
        static Texture2D[] t2dTeleportsVert;

        static int horzImageWidth;
        static int vertImageHeight;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="t1">The first teleport in the pair</param>
        /// <param name="t2">The second teleport in the pair</param>
        /// <param name="o">The orientation of the pair</param>
        public TeleportPair(Teleport t1, Teleport t2, TeleportOrientation o)
        {
            myTeleport1 = t1;
            myTeleport2 = t2;
            myOrientation = o;
        }

        /// <summary>
        /// Class method that loads the static resources
        /// </summary>
        /// <param name="Content">The content manager</param>
        /// <param name="w">A white texture</param>
        public static void loadContent(ContentManager Content, Texture2D w)
        {
            // Must run before any draw, which reads the arrays and sizes set here. A later call
            // replaces them for every pair.
            t2dWhite = w;

            // Both arrays hold 12 entries, so TeleportColourIndex must stay within 0 to 11 or draw
            // throws.
            t2dTeleportsHorz = new Texture2D[12];
            t2dTeleportsHorz[0] = Content.Load<Texture2D>("teleport\\tele-horz-red");
            t2dTeleportsHorz[1] = Content.Load<Texture2D>("teleport\\tele-horz-yellow");
            t2dTeleportsHorz[2] = Content.Load<Texture2D>("teleport\\tele-horz-purple");
            t2dTeleportsHorz[3] = Content.Load<Texture2D>("teleport\\tele-horz-green");
            t2dTeleportsHorz[4] = Content.Load<Texture2D>("teleport\\tele-horz-blue");
            t2dTeleportsHorz[5] = Content.Load<Texture2D>("teleport\\tele-horz-cyan");
            t2dTeleportsHorz[6] = Content.Load<Texture2D>("teleport\\tele-horz-white");
            t2dTeleportsHorz[7] = Content.Load<Texture2D>("teleport\\tele-horz-black");
            t2dTeleportsHorz[8] = Content.Load<Texture2D>("teleport\\tele-horz-orange");
            t2dTeleportsHorz[9] = Content.Load<Texture2D>("teleport\\tele-horz-redglow");
            t2dTeleportsHorz[10] = Content.Load<Texture2D>("teleport\\tele-horz-greenglow");
            t2dTeleportsHorz[11] = Content.Load<Texture2D>("teleport\\tele-horz-blueglow");


            // The colour order differs from the horizontal array, so one index names a different
            // file in each. Index 0 is the red file horizontally but the blue file vertically.
            t2dTeleportsVert = new Texture2D[12];
            t2dTeleportsVert[0] = Content.Load<Texture2D>("teleport\\tele-vert-blue");
            t2dTeleportsVert[1] = Content.Load<Texture2D>("teleport\\tele-vert-cyan");
            t2dTeleportsVert[2] = Content.Load<Texture2D>("teleport\\tele-vert-white");
            t2dTeleportsVert[3] = Content.Load<Texture2D>("teleport\\tele-vert-black");
            t2dTeleportsVert[4] = Content.Load<Texture2D>("teleport\\tele-vert-orange");
            t2dTeleportsVert[5] = Content.Load<Texture2D>("teleport\\tele-vert-red");
            t2dTeleportsVert[6] = Content.Load<Texture2D>("teleport\\tele-vert-yellow");
            t2dTeleportsVert[7] = Content.Load<Texture2D>("teleport\\tele-vert-purple");
            t2dTeleportsVert[8] = Content.Load<Texture2D>("teleport\\tele-vert-green");
            t2dTeleportsVert[9] = Content.Load<Texture2D>("teleport\\tele-vert-greenglow");
            t2dTeleportsVert[10] = Content.Load<Texture2D>("teleport\\tele-vert-redglow");
            t2dTeleportsVert[11] = Content.Load<Texture2D>("teleport\\tele-vert-blueglow");

            // We can just grab the width/height from the first image
            // because they should all be the same size
            horzImageWidth = t2dTeleportsHorz[0].Width;
            vertImageHeight = t2dTeleportsVert[0].Height;
        }

        /// <summary>
        /// Accesses the first teleport
        /// </summary>
        public Teleport Teleport1
        {
            get { return myTeleport1; }
        }

        /// <summary>
        /// Accesses the second teleport
        /// </summary>
        public Teleport Teleport2
        {
            get { return myTeleport2; }
        }

        /// <summary>
        /// Accesses the orientation
        /// </summary>
        public TeleportOrientation Orientation
        {
            get { return myOrientation; }
        }

        /// <summary>
        /// Accesses the graphics index
        /// </summary>
        public int TeleportColourIndex
        {
            get { return teleportColourIndex; }
            // Starts at 0 until set. No range check here; values outside 0 to 11 fail only when
            // draw indexes the texture arrays.
            set { teleportColourIndex = value; }
        }

        /// <summary>
        /// Helper that asks if a position is one where one of the teleports in the pair
        /// is located
        /// </summary>
        /// <param name="c">The col</param>
        /// <param name="r">The row</param>
        /// <returns>True if there is a teleport in the pair at the position, fase otherwise</returns>
        public bool hasPosition(int c, int r)
        {
            if (myTeleport1.hasPosition(c, r)) return true;
            if (myTeleport2.hasPosition(c, r)) return true;
            return false;
        }

        /// <summary>
        /// A helper that asks given one teleport, what the other teleport is
        /// </summary>
        /// <param name="c">The col the teleport is at</param>
        /// <param name="r">The row the teleport is at</param>
        /// <returns>The other teleport in the pair</returns>
        public Teleport otherTeleport(int c, int r)
        {
            // Any position not on teleport 1 yields teleport 1, including a position on neither
            // teleport. The result only means "the other one" when hasPosition is true for the
            // position.
            if (myTeleport1.hasPosition(c, r)) return myTeleport2;
            return myTeleport1;
        }

        /// <summary>
        /// Class method to update the pulse value used for animation
        /// </summary>
        public static void updatePulse()
        {
            // The bound is tested before stepping, so pulse overshoots each end by one step.
            // Starting at 1 with a step of 2, it runs 1, 3, ... 59, 61, then turns down to 59 and
            // on to -1, then turns up again.
            if (pulse >= PULSE_MAX || pulse <= 0f)
            {
                pulse_delta *= -1f;
            }

            pulse += pulse_delta;
        }

        /// <summary>
        /// Draws the pair of teleporters
        /// </summary>
        /// <param name="spriteBatch">The sprite batch</param>
        /// <param name="clueGraphic">An image of a clue</param>
        /// <param name="singleCursor">The position of a multiplayer cursor for a pulse effect</param>
        /// <param name="players">The positions of all players in the game</param>
        /// <param name="offset">Where they should be drawn</param>
        /// <param name="game">The game</param>
        public void draw(SpriteBatch spriteBatch,
                        Texture2D clueGraphic,
                        ColRow singleCursor,
                        Player[] players,
                        int offset,
                        LaserLogicGame game)
        {
            // Cell positions are measured from the safe-area origin; offset is added to x only.
            int sx = LaserLogicGame.SAFE_X;
            int sy = LaserLogicGame.SAFE_Y;

            int boxsize = game.BoxSize;
            int halfboxsize = boxsize / 2;

            // How big is the clue
            int cluesize = clueGraphic.Width;

            // How much space around the clue?
            int gap = 2;
            int sufficientSpace = 4;

            // Thickness is what a cell leaves after the clue and a 2-pixel gap on each side. For
            // example, boxsize 40 and clue 20 give 40 - 20 - 4 = 16.
            int imageHeightAdjusted = boxsize - cluesize - (2 * gap);

            // Don't let it get too small
            if (imageHeightAdjusted < 12)
            {
                // With boxsize 30 and clue 20 the result would be 6, so it is raised to 12.
                imageHeightAdjusted = 12;
            }
            int imageHeightAdjustedHalf = imageHeightAdjusted / 2;

            if (myOrientation == TeleportOrientation.HORIZONTAL)
            {
                int tpwidth = horzImageWidth;

                // Length is capped to leave 4 pixels of the cell free. For example, a 50-wide
                // image in a 40 box is drawn 36 wide.
                if (tpwidth > boxsize - sufficientSpace)
                {
                    tpwidth = boxsize - sufficientSpace;
                }

                int halftpwidth = tpwidth / 2;


                // If either end is near any cursor, both ends grow by the same amount, so the pair
                // always draws at one size.
                if (teleportHorzNextToCursor(myTeleport1.Position, singleCursor, players) ||
                    teleportHorzNextToCursor(myTeleport2.Position, singleCursor, players))
                {
                    // Growth scales with thickness. With thickness 16 and pulse 30, 16 * 30 / 60 =
                    // 8, so 36 becomes 44. At pulse 61 growth can slightly exceed the thickness.
                    // At pulse -1 the cast truncates toward zero, so growth is 0 unless the
                    // thickness is 60 or more.
                    tpwidth += (int)(imageHeightAdjusted * pulse / PULSE_MAX);
                    halftpwidth = tpwidth / 2;
                }



                // Teleport 1
                drawHorizontalTeleport(spriteBatch, myTeleport1.Position, boxsize, halfboxsize,
                        cluesize, imageHeightAdjusted, imageHeightAdjustedHalf, tpwidth, halftpwidth, offset,
                        sx, sy);

                // Teleport 2
                drawHorizontalTeleport(spriteBatch, myTeleport2.Position, boxsize, halfboxsize,
                        cluesize, imageHeightAdjusted, imageHeightAdjustedHalf, tpwidth, halftpwidth, offset,
                        sx, sy);
            }
            else
            {

                // Same cap and pulse as the horizontal branch, applied to height; the thickness
                // becomes the drawn width.
                int tpheight = vertImageHeight;
                if (tpheight > boxsize - sufficientSpace)
                {
                    tpheight = boxsize - sufficientSpace;
                }
                int halftpheight = tpheight / 2;


                if (teleportVertNextToCursor(myTeleport1.Position, singleCursor, players) ||
                    teleportVertNextToCursor(myTeleport2.Position, singleCursor, players))
                {
                    tpheight += (int)(imageHeightAdjusted * pulse / PULSE_MAX);
                    halftpheight = tpheight / 2;
                }

                // Teleport 1
                drawVerticalTeleport(spriteBatch, myTeleport1.Position, boxsize, halfboxsize,
                        cluesize, imageHeightAdjusted, imageHeightAdjustedHalf, tpheight, halftpheight, offset,
                        sx, sy);

                // Teleport 2
                drawVerticalTeleport(spriteBatch, myTeleport2.Position, boxsize, halfboxsize,
                        cluesize, imageHeightAdjusted, imageHeightAdjustedHalf, tpheight, halftpheight, offset,
                        sx, sy);
            }

        }

        /// <summary>
        /// Draws a horizontal teleporter
        /// </summary>
        /// <param name="spriteBatch">The sprite batch</param>
        /// <param name="pos">The position</param>
        /// <param name="boxsize">The boxsize</param>
        /// <param name="halfboxsize">Half the boxsize</param>
        /// <param name="cluesize">The size of clues in the puzzle, from which the size of the other items are determined</param>
        /// <param name="imageHeightAdjusted">Adjust the size of the teleport image due to the puzzle size</param>
        /// <param name="imageHeightAdjustedHalf">A helper - see variable above</param>
        /// <param name="tpwidth">The width of the teleport</param>
        /// <param name="halftpwidth">Half the width of the teleport</param>
        /// <param name="offset">Offset for the teleport (for victory prancing)</param>
        /// <param name="safex">SAFE_X constant</param>
        /// <param name="safey">SAFE_Y constant</param>
        private void drawHorizontalTeleport(SpriteBatch spriteBatch, ColRow pos, int boxsize, int halfboxsize,
            int cluesize,
            int imageHeightAdjusted, int imageHeightAdjustedHalf, int tpwidth, int halftpwidth, 
            int offset,
                        int safex, int safey)
        {
            // Centred across the cell's width and on its bottom edge, so the image straddles rows
            // Row and Row+1. This matches the horizontal cursor check, which accepts either row.
            spriteBatch.Draw(t2dTeleportsHorz[teleportColourIndex],
                new Rectangle(safex + (pos.Col * boxsize) + halfboxsize - halftpwidth + offset,
                        safey + (pos.Row * boxsize) + boxsize - imageHeightAdjustedHalf,
                        tpwidth, imageHeightAdjusted),
                Color.White);

        }

        /// <summary>
        /// Draws a vertical teleporter
        /// </summary>
        /// <param name="spriteBatch">The sprite batch</param>
        /// <param name="pos">The position</param>
        /// <param name="boxsize">The boxsize</param>
        /// <param name="halfboxsize">Half the boxsize</param>
        /// <param name="cluesize">The size of clues in the puzzle, from which the size of the other items are determined</param>
        /// <param name="imageWidthAdjusted">Adjust the size of the teleport image due to the puzzle size</param>
        /// <param name="imageWidthAdjustedHalf">A helper - see variable above</param>
        /// <param name="tpheight">The height of the teleport</param>
        /// <param name="halftpheight">Half the height of the teleport</param>
        /// <param name="offset">Offset for the teleport (for victory prancing)</param>
        /// <param name="safex">SAFE_X constant</param>
        /// <param name="safey">SAFE_Y constant</param>
        private void drawVerticalTeleport(SpriteBatch spriteBatch, ColRow pos, int boxsize, int halfboxsize,
            int cluesize,
            int imageWidthAdjusted, int imageWidthAdjustedHalf, int tpheight, int halftpheight, 
            int offset,
                        int safex, int safey)
        {
            // Centred down the cell's height and on its right edge, so the image straddles columns
            // Col and Col+1. This matches the vertical cursor check.
            spriteBatch.Draw(t2dTeleportsVert[teleportColourIndex],
                new Rectangle(safex + (pos.Col * boxsize) + boxsize - imageWidthAdjustedHalf + offset,
                        safey + (pos.Row * boxsize) + halfboxsize - halftpheight,
                         imageWidthAdjusted, tpheight),
                Color.White);

        }

        /// <summary>
        /// Helper that asks if a horizontal teleport in position pos is adjacent
        /// to a cursor.
        /// 
        /// If a horizontal teleport is at col, row:
        /// 
        /// (col,row)  (col+1,row) or (col,row+1) (col+1,row+1) are adjacentish
        /// </summary>
        /// <param name="pos">The position of one of the teleports</param>
        /// <param name="cursor">The position of the single cursor</param>
        /// <param name="players">All the players</param>
        /// <returns>True if it is, false otherwise</returns>
        private bool teleportHorzNextToCursor(ColRow pos, ColRow cursor, Player[] players)
        {
            // The single cursor is checked first. A null players array or null entries are
            // skipped, so a draw with no players still works.
            if (teleportHorzNextToCursorSingleCheck(pos, cursor)) return true;
            if (players == null) return false;

            // Check each players position. Returning true if it is adjacentish
            for (int i = 0; i < players.Length; i++)
            {
                Player p = players[i];

                if (p == null) continue;

                if (teleportHorzNextToCursorSingleCheck(pos, p.Cursor)) return true;
            }

            // Nah
            return false;
        }

        /// <summary>
        /// Helper that asks if a position is adjacent to a cursor.
        /// 
        /// If a horizontal teleport is at col, row:
        /// 
        /// (col,row)  (col+1,row) or (col,row+1) (col+1,row+1) are adjacentish
        /// </summary>
        /// <param name="pos">The position of one of the teleports</param>
        /// <param name="cursor">The position of one of the cursors</param>
        /// <returns>True if it is, false otherwise</returns>
        private bool teleportHorzNextToCursorSingleCheck(ColRow pos, ColRow cursor)
        {
            // A null cursor never counts. Only two cells match: the teleport's own cell and the
            // one below it in the same column. For example, a teleport at (3,5) matches cursors at
            // (3,5) or (3,6).
            if (cursor == null) return false;

            // Teleport cols must be the same
            if (pos.Col != cursor.Col) return false;

            // teleport row == cursor row (it is on top of the cursor  at the start of the cell )
            // (col,row+1) 
            if (pos.Row == cursor.Row || pos.Row + 1 == cursor.Row) return true;

            // Nah
            return false;
        }

        /// <summary>
        /// Helper that asks if a vertical teleport in position pos is adjacent
        /// to a cursor.
        /// 
        /// If a vertical teleport is at col, row:
        ///      (col,row)  (col,row+1)
        ///                 (col+1,row) (col+1,row+1)
        /// </summary>
        /// <param name="pos">The position of the teleport</param>
        /// <param name="cursor">The position of the cursor</param>
        /// <param name="players">All the players</param>
        /// <returns>True if it is, false otherwise</returns>
        private bool teleportVertNextToCursor(ColRow pos, ColRow cursor, Player[] players)
        {
            // Same order and null handling as the horizontal version.
            if (teleportVertNextToCursorSingleCheck(pos, cursor)) return true;
            if (players == null) return false;

            // Check each players position. Returning true if it is adjacentish
            for (int i = 0; i < players.Length; i++)
            {
                Player p = players[i];

                if (p == null) continue;

                if (teleportVertNextToCursorSingleCheck(pos, p.Cursor)) return true;
            }

            // Nah
            return false;
        }

        /// <summary>
        /// Helper that asks if a vertical teleport in position pos is adjacent
        /// to a cursor.
        /// 
        /// If a vertical teleport is at col, row:
        ///      (col,row)  (col,row+1)
        ///                 (col+1,row) (col+1,row+1)
        ///  
        /// row+1 is exclusive.
        /// </summary>
        /// <param name="pos">The position of the teleport</param>
        /// <param name="cursor">The position of the cursor</param>
        /// <returns>True if it is, false otherwise</returns>
        private bool teleportVertNextToCursorSingleCheck(ColRow pos, ColRow cursor)
        {
            // Mirrors the horizontal check along the row. For example, a teleport at (3,5) matches
            // cursors at (3,5) or (4,5) only. A null cursor never matches.
            if (cursor == null) return false;

            // Teleport rows must be the same
            if (pos.Row != cursor.Row) return false;

            // teleport col == cursor col (it is on top of the cursor at the left of the cell)
            // (col+1,row)
            if (pos.Col == cursor.Col || pos.Col + 1 == cursor.Col) return true;

            // Nah
            return false;
        }
    }
}
