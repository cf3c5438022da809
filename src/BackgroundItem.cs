/*
 * Animates one decorative clue sprite: a circle with a digit and up to four laser beams, each
 * capped by a node, that drifts, pulses in size, fades in and out and stretches its beams back and
 * forth. The constructor stores textures and bounds, then calls randomize for the first state.
 * Each update call advances every value by its per-call delta, reverses any that pass its limits,
 * and re-rolls the item once it has left the bounds and faded to zero. draw renders beams and
 * nodes first, then the clue and number on top. A single static Random feeds every instance.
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
    /// <summary>
    /// A floating clue with a number and laser beams, drawn in the background
    /// </summary>
    class BackgroundItem
    {
        #region Data

        /// <summary>
        /// Scale moves between SCALE_MIN and SCALE_MAX and restarts at SCALE_INIT on every
        /// randomize.
        /// </summary>
        static float SCALE_INIT = 1.5f;
        static float SCALE_MIN = 1f;
        static float SCALE_MAX = 2f;
        
        /// <summary>
        /// Upper limit for alpha, so an item is never drawn more than half opaque.
        /// </summary>
        static float ALPHA_MAX = 0.5f;

        /// <summary>
        /// Alpha speed bound in hundred-thousandths, so each call changes alpha by at most 0.002.
        /// </summary>
        static int ALPHA_SPEED = 200;

        /// <summary>
        /// Beam lengths in unscaled pixels; every present beam's oscillation range spans at least
        /// LASER_DIFF_MIN, and LASER_GROW_SPEED is in thousandths of a pixel per call.
        /// </summary>
        static int LASER_MIN = 90;
        static int LASER_MAX = 250;
        static int LASER_DIFF_MIN = 80;
        static int LASER_GROW_SPEED = 300;

        /// <summary>
        /// Drift speed bound in thousandths of a pixel per call on each axis.
        /// </summary>
        static int MOVE_SPEED = 250;

        Texture2D t2dClue; //circular part
        Texture2D t2dNumber; //the number
        Texture2D t2dBeamVert;
        Texture2D t2dBeamHorz;
        Texture2D t2dNode;
        
        /// <summary>
        /// For each direction: current length, per-call change, and the limits at which the change
        /// reverses; a length of -1 leaves the other three values unused.
        /// </summary>
        float laserUp;
        float laserUpDelta;
        float laserUpMin;
        float laserUpMax;
        float laserDown;
        float laserDownDelta;
        float laserDownMin;
        float laserDownMax;
        float laserLeft;
        float laserLeftDelta;
        float laserLeftMin;
        float laserLeftMax;
        float laserRight;
        float laserRightDelta;
        float laserRightMin;
        float laserRightMax;
        Vector2 position;
        Vector2 positionDelta;
        float scale;
        float scaleDelta;
        float alpha;
        float alphaDelta;
        float rotation;
        float rotationDelta;
        /// <summary>
        /// Bounds used both for random placement and for the off-screen test in update.
        /// </summary>
        int maxposX;
        int maxposY;
        Color colour;

        /// <summary>
        /// Set once the item has left the bounds; it is then re-rolled as soon as alpha reaches
        /// zero.
        /// </summary>
        bool randomizeWhenZeroAlpha;

        /// <summary>
        /// Shared by all items, so several created in the same moment do not repeat each other's
        /// values.
        /// </summary>
        static Random random = new Random();

        #endregion

        #region Constructor

        /// <summary>
        /// The number texture is not passed in; randomize picks it, so draw can be called right
        /// after construction.
        /// </summary>
        public BackgroundItem(Texture2D clue, LaserLogicGame game,
                Texture2D beamVert,
                Texture2D beamHorz,
                Texture2D node,
                    int maxX, int maxY, Color c)
        {
            t2dClue = clue;
            t2dBeamVert = beamVert;
            t2dBeamHorz = beamHorz;
            t2dNode = node;
            maxposX = maxX;
            maxposY = maxY;
            colour = c;
            randomize(game);
        }

        #endregion

        /// <summary>
        /// Every change is applied once per call rather than scaled by elapsed time, so the speeds
        /// depend on how often this is called.
        /// </summary>
        public void update(LaserLogicGame game)
        {
            
            position.X += positionDelta.X;
            position.Y += positionDelta.Y;
            rotation += rotationDelta;
            scale += scaleDelta;
            
            // On screens flagged to have no background, alpha drains at a fixed 0.0025 per call
            // down to zero and alphaDelta is ignored; otherwise alpha follows alphaDelta.
            if (game.OnScreenWithNoBackground)
            {
                if (alpha > 0)
                {
                    alpha -= .0025f;
                    if (alpha < 0)
                        alpha = 0;
                }

            }
            else
                alpha += alphaDelta;
            // Absent beams are skipped; the minimum limit is at least LASER_MIN, so a present beam
            // never reaches -1 by bouncing.
            if (laserUp != -1)
                laserUp += laserUpDelta;
            if (laserDown != -1)
                laserDown += laserDownDelta;
            if (laserLeft != -1)
                laserLeft += laserLeftDelta;
            if (laserRight != -1)
                laserRight += laserRightDelta;

            // Leaving the bounds on any side, including the scaled far edge passing below zero,
            // starts a fade-out instead of an abrupt jump; this is re-applied on every call while
            // outside.
            if (position.X > maxposX || position.X + t2dClue.Width * scale < 0
                    || position.Y > maxposY || position.Y + t2dClue.Height * scale < 0)
            {
                randomizeWhenZeroAlpha = true;
                alphaDelta = -.0025f;

            }
            // Clamp and reverse: for example, scale 1.9998 with delta 0.0003 becomes 2.0001, is
            // clamped to 2 and the delta turns negative.
            if (scale > SCALE_MAX)
            {
                scale = SCALE_MAX;
                scaleDelta *= -1;
            }
            else if (scale < SCALE_MIN)
            {
                scale = SCALE_MIN;
                scaleDelta *= -1;
            }
            // At zero the delta turns positive, so a flagged item re-rolled below starts with
            // alpha 0 and fades back in.
            if (alpha > ALPHA_MAX)
            {
                alpha = ALPHA_MAX;
                alphaDelta *= -1;
            }
            else if (alpha < 0)
            {
                alpha = 0;
                alphaDelta *= -1;
            }
            // The exact zero is reached through the clamp above or the drain in the no-background
            // branch.
            if (alpha == 0 && randomizeWhenZeroAlpha)
            {
                randomize(game);
                // randomize gives a random starting alpha; forcing zero makes the new item appear
                // gradually. If its new delta is negative, the next call clamps at zero and flips
                // it.
                alpha = 0;
                randomizeWhenZeroAlpha = false;
            }
            // Each beam bounces between its own min and max in the same way as scale and alpha.
            if (laserUp != -1)
            {
                if (laserUp > laserUpMax)
                {
                    laserUp = laserUpMax;
                    laserUpDelta *= -1;
                }
                else if (laserUp < laserUpMin)
                {
                    laserUp = laserUpMin;
                    laserUpDelta *= -1;
                }
            }
            if (laserDown != -1)
            {
                if (laserDown > laserDownMax)
                {
                    laserDown = laserDownMax;
                    laserDownDelta *= -1;
                }
                else if (laserDown < laserDownMin)
                {
                    laserDown = laserDownMin;
                    laserDownDelta *= -1;
                }
            }
            if (laserLeft != -1)
            {
                if (laserLeft > laserLeftMax)
                {
                    laserLeft = laserLeftMax;
                    laserLeftDelta *= -1;
                }
                else if (laserLeft < laserLeftMin)
                {
                    laserLeft = laserLeftMin;
                    laserLeftDelta *= -1;
                }
            }
            if (laserRight != -1)
            {
                if (laserRight > laserRightMax)
                {
                    laserRight = laserRightMax;
                    laserRightDelta *= -1;
                }
                else if (laserRight < laserRightMin)
                {
                    laserRight = laserRightMin;
                    laserRightDelta *= -1;
                }
            }
           
        }

        /// <summary>
        /// position is the centre of the clue; every sprite is offset from it by half its scaled
        /// width, with a zero origin and rotation that randomize keeps at zero.
        /// </summary>
        public void draw(SpriteBatch spriteBatch)
        {
            // Multiplying the colour by alpha fades all of its components together.
            Color c = colour * alpha;
            float beamWidth = t2dBeamVert.Width * scale;
            float beamWidthHalf = beamWidth / 2;
            float nodeWidth = t2dNode.Width * scale;
            float nodeWidthHalf = nodeWidth / 2;
            // Distance by which each node overlaps its beam's outer end, 4 pixels at scale 1.
            float diff = 4 * scale;
            
            float clueWidth = t2dClue.Width * scale;
            float clueWidthHalf = clueWidth / 2;
            float numWidth = t2dNumber.Width * scale;
            float numWidthHalf = numWidth / 2;

            // The beam's top sits laser pixels above the centre, and its vertical scale factor
            // laser - clueWidthHalf stretches it toward the clue's rim. For example, laserUp 150
            // at scale 1.5 with a 64-pixel clue gives laser 225 and a factor of 177.
            if (laserUp != -1)
            {
                float laser = laserUp * scale;

                spriteBatch.Draw(t2dBeamVert,
                    new Vector2(position.X - beamWidthHalf, position.Y - laser),
                    null, c, rotation,
                    Vector2.Zero, new Vector2(scale, laser - clueWidthHalf), SpriteEffects.None, 0);
                // The node sits just beyond the beam's end, moved back by diff so the two overlap.
                spriteBatch.Draw(t2dNode,
                    new Vector2(position.X - nodeWidthHalf, position.Y - laser - nodeWidth + diff),
                    null, c, rotation,
                    Vector2.Zero, scale, SpriteEffects.None, 0);
            }
            // Mirror of the upward case, starting at the clue's lower rim and extending laser
            // pixels below the centre.
            if (laserDown != -1)
            {
                float laser = laserDown * scale;
                spriteBatch.Draw(t2dBeamVert,
                    new Vector2(position.X - beamWidthHalf, position.Y + clueWidthHalf),
                    null, c, rotation,
                    Vector2.Zero, new Vector2(scale, laser - clueWidthHalf), SpriteEffects.None, 0);
                spriteBatch.Draw(t2dNode,
                    new Vector2(position.X - nodeWidthHalf, position.Y + laser - diff),
                    null, c, rotation,
                    Vector2.Zero, scale, SpriteEffects.None, 0);
            }
            // Same layout on the horizontal axis, using the horizontal beam texture and stretching
            // along X instead of Y.
            if (laserLeft != -1)
            {
                float laser = laserLeft * scale;
                spriteBatch.Draw(t2dBeamHorz,
                    new Vector2(position.X - laser, position.Y - beamWidthHalf),
                    null, c, rotation,
                    Vector2.Zero, new Vector2(laser - clueWidthHalf, scale), SpriteEffects.None, 0);
                spriteBatch.Draw(t2dNode,
                    new Vector2(position.X - laser - nodeWidth + diff, position.Y - nodeWidthHalf),
                    null, c, rotation,
                    Vector2.Zero, scale, SpriteEffects.None, 0);
            }
            if (laserRight != -1)
            {
                float laser = laserRight * scale;
                spriteBatch.Draw(t2dBeamHorz,
                    new Vector2(position.X + clueWidthHalf, position.Y - beamWidthHalf),
                    null, c, rotation,
                    Vector2.Zero, new Vector2(laser - clueWidthHalf, scale), SpriteEffects.None, 0);
                spriteBatch.Draw(t2dNode,
                    new Vector2(position.X + laser - diff, position.Y - nodeWidthHalf),
                    null, c, rotation,
                    Vector2.Zero, scale, SpriteEffects.None, 0);
            }

            // Clue and number are drawn last so they cover the inner ends of the beams; both use
            // half their width on each axis to centre themselves.
            spriteBatch.Draw(t2dClue, new Vector2(position.X - clueWidthHalf, position.Y - clueWidthHalf), null, c, rotation,
                    Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.Draw(t2dNumber, new Vector2(position.X - numWidthHalf, position.Y - numWidthHalf), null, c, rotation,
                    Vector2.Zero, scale, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Re-rolls every animated value; called by the constructor and again by update after a
        /// faded-out exit.
        /// </summary>
        void randomize(LaserLogicGame game)
        {
            // Next's upper bound is exclusive, so the digit is 1 to 9.
            t2dNumber = game.getNumberGraphic(random.Next(1, 10));
            position = new Vector2(random.Next(maxposX), random.Next(maxposY));
            // Each axis gets a velocity from -0.25 up to 0.249 pixels per call.
            positionDelta = new Vector2(random.Next(-MOVE_SPEED, MOVE_SPEED) / 1000f, random.Next(-MOVE_SPEED, MOVE_SPEED) / 1000f);
            scale = SCALE_INIT;
            // Roughly ±0.00033 scale change per call; zero is allowed, which keeps the size fixed.
            scaleDelta = random.Next(-100, 100) / 300000f;
            alpha = (float)random.NextDouble() * ALPHA_MAX;
            // Values -9 to 9 in hundred-thousandths are rejected, so alpha always changes by at
            // least 0.0001 per call.
            do
            {
                alphaDelta = random.Next(-ALPHA_SPEED, ALPHA_SPEED) / 100000f;
            } while (alphaDelta > -0.0001 && alphaDelta < 0.0001);//dont let it be 0 - it'll stay the same forever

            rotation = 0;
            rotationDelta = 0;

            //-1 means no beam, anything between the min. and max. beam length specified here is the beam length
            if (random.Next(3) == 0)
                laserUp = -1;
            else
            {
                // Each direction has a one in three chance of no beam; otherwise the start is 91
                // to 249, so the min range below is never empty.
                laserUp = random.Next(LASER_MIN + 1, LASER_MAX);
                laserUpDelta = random.Next(-LASER_GROW_SPEED, LASER_GROW_SPEED) / 1000f;
                // The min lies between LASER_MIN and the start and the max between the start and
                // LASER_MAX + 1, both in thousandths, so the start is inside its range.
                laserUpMin = random.Next(LASER_MIN * 1000, (int)(laserUp * 1000)) / 1000f;
                laserUpMax = random.Next((int)(laserUp * 1000), (LASER_MAX + 1) * 1000) / 1000f;

                // Widens a narrow range: start 150, min 140, max 160 gives a shortfall of 60; the
                // min drops to 80, is clamped to 90, and the max rises by the remaining 10 to 170.
                // The max can therefore end above LASER_MAX.
                if (laserUpMax - laserUpMin < LASER_DIFF_MIN)
                {
                    float diff = LASER_DIFF_MIN - (laserUpMax - laserUpMin);
                    laserUpMin -= diff;
                    if (laserUpMin < LASER_MIN)
                        laserUpMin = LASER_MIN;
                    if (laserUpMax - laserUpMin < LASER_DIFF_MIN)
                    {
                        diff = LASER_DIFF_MIN - (laserUpMax - laserUpMin);
                        laserUpMax += diff;
                    }
                }

            }
            // Same rolls and widening as the upward beam, applied to the downward one.
            if (random.Next(3) == 0)
                laserDown = -1;
            else
            {
                laserDown = random.Next(LASER_MIN + 1, LASER_MAX);
                laserDownDelta = random.Next(-LASER_GROW_SPEED, LASER_GROW_SPEED) / 1000f;
                laserDownMin = random.Next(LASER_MIN * 1000, (int)(laserDown * 1000)) / 1000f;
                laserDownMax = random.Next((int)(laserDown * 1000), (LASER_MAX + 1) * 1000) / 1000f;
                if (laserDownMax - laserDownMin < LASER_DIFF_MIN)
                {
                    float diff = LASER_DIFF_MIN - (laserDownMax - laserDownMin);
                    laserDownMin -= diff;
                    if (laserDownMin < LASER_MIN)
                        laserDownMin = LASER_MIN;
                    if (laserDownMax - laserDownMin < LASER_DIFF_MIN)
                    {
                        diff = LASER_DIFF_MIN - (laserDownMax - laserDownMin);
                        laserDownMax += diff;
                    }
                }
            }
            // Same rolls and widening as the upward beam, applied to the left one.
            if (random.Next(3) == 0)
                laserLeft = -1;
            else
            {
                laserLeft = random.Next(LASER_MIN + 1, LASER_MAX);
                laserLeftDelta = random.Next(-LASER_GROW_SPEED, LASER_GROW_SPEED) / 1000f;
                laserLeftMin = random.Next(LASER_MIN * 1000, (int)(laserLeft * 1000)) / 1000f;
                laserLeftMax = random.Next((int)(laserLeft * 1000), (LASER_MAX + 1) * 1000) / 1000f;
                if (laserLeftMax - laserLeftMin < LASER_DIFF_MIN)
                {
                    float diff = LASER_DIFF_MIN - (laserLeftMax - laserLeftMin);
                    laserLeftMin -= diff;
                    if (laserLeftMin < LASER_MIN)
                        laserLeftMin = LASER_MIN;
                    if (laserLeftMax - laserLeftMin < LASER_DIFF_MIN)
                    {
                        diff = LASER_DIFF_MIN - (laserLeftMax - laserLeftMin);
                        laserLeftMax += diff;
                    }
                }
            }
            // Same rolls and widening as the upward beam, applied to the right one.
            if (random.Next(3) == 0)
                laserRight = -1;
            else
            {
                laserRight = random.Next(LASER_MIN + 1, LASER_MAX);
                laserRightDelta = random.Next(-LASER_GROW_SPEED, LASER_GROW_SPEED) / 1000f;
                laserRightMin = random.Next(LASER_MIN * 1000, (int)(laserRight * 1000)) / 1000f;
                laserRightMax = random.Next((int)(laserRight * 1000), (LASER_MAX + 1) * 1000) / 1000f;
                if (laserRightMax - laserRightMin < LASER_DIFF_MIN)
                {
                    float diff = LASER_DIFF_MIN - (laserRightMax - laserRightMin);
                    laserRightMin -= diff;
                    if (laserRightMin < LASER_MIN)
                        laserRightMin = LASER_MIN;
                    if (laserRightMax - laserRightMin < LASER_DIFF_MIN)
                    {
                        diff = LASER_DIFF_MIN - (laserRightMax - laserRightMin);
                        laserRightMax += diff;
                    }
                }
            }
        }
    }

   
}
