/*
 * Moves a rectangle-shaped particle effect through a queue of target rectangles, animating x, y,
 * width and height in step over a fixed duration. The first moveTo places it at once, and later
 * calls are queued. update advances the four animations and, once all are Complete, starts the
 * next queued target from the last one's end values. Nothing updates or draws until the first
 * moveTo.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using ProjectMercury;

namespace LaserLogic {
    class ParticleEffectRectangleMovable {
        private ParticleEffectRectangle per;
        /// <summary>
        /// One tween object per axis, all created together, so checking currentMoveX for null
        /// stands for all four.
        /// </summary>
        private ChangeFirstIntToSecondInt currentMoveX,
                                          currentMoveY,
                                          currentMoveW,
                                          currentMoveH;        
        private int durationMS;

        private List<Rectangle> nextRectangles = new List<Rectangle>();

        public ParticleEffectRectangleMovable(ParticleEffect pe, int duration) {
            per = new ParticleEffectRectangle(pe);
            durationMS = duration;
        }

        public void moveTo( int x, int y, int w, int h ) {
            if(currentMoveX == null) {
                // Start and end are equal with zero duration, so the first rectangle is placed
                // without animation.
                currentMoveX = new ChangeFirstIntToSecondInt(x, x, 0);
                currentMoveY = new ChangeFirstIntToSecondInt(y, y, 0);
                currentMoveW = new ChangeFirstIntToSecondInt(w, w, 0);
                currentMoveH = new ChangeFirstIntToSecondInt(h, h, 0);

                return;
            }

            // Targets wait first in, first out; update takes one only when the current move has
            // finished.
            nextRectangles.Add(new Rectangle(x, y, w, h));
        }

        public void update(GameTime gameTime) {
            if( currentMoveX == null ) { return; }

            // The queue is only taken from once all four axes report Complete, so the next move
            // never starts part-way.
            if( !(currentMoveX.Complete && currentMoveY.Complete && currentMoveW.Complete && currentMoveH.Complete)) {
                currentMoveX.update(gameTime);
                currentMoveY.update(gameTime);
                currentMoveW.update(gameTime);
                currentMoveH.update(gameTime);
            } else {
                if( nextRectangles.Count != 0 ) {
                    Rectangle r = nextRectangles[0];
                    nextRectangles.RemoveAt(0);
                    // Each axis starts from its previous target, SecondInt, so chained moves
                    // continue without a jump.
                    currentMoveX.reset(currentMoveX.SecondInt, r.X, durationMS, false);
                    currentMoveY.reset(currentMoveY.SecondInt, r.Y, durationMS, false);
                    currentMoveW.reset(currentMoveW.SecondInt, r.Width, durationMS, false);
                    currentMoveH.reset(currentMoveH.SecondInt, r.Height, durationMS, false);
                }
            }

            // The particle effect advances every frame, whether or not the rectangle is moving.
            per.update(gameTime);
        }

        public void draw() {
            if( currentMoveX == null ) { return; }

            // Draws at the current in-between values of the four tweens.
            per.draw(currentMoveX.Current, currentMoveY.Current, currentMoveW.Current, currentMoveH.Current);
        }
    } // class ParticleEffectRectangleMovable
} // namespace LaserLogic
