/*
 * Draws a rectangle outline of particles by triggering the effect at points LOOP_SIZE pixels
 * apart, going clockwise from the top-left corner along the top, right, bottom and left edges. How
 * far the first point sits from the corner comes from a looping integer animation that update
 * advances, so the points shift along the edges from frame to frame. update must run each frame
 * for that offset to change. draw only triggers the effect, and does nothing when no effect was
 * given.
 */
using ProjectMercury;
using ProjectMercury.Renderers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Storage;

namespace LaserLogic {
    class ParticleEffectRectangle {
        /// <summary>
        /// Pixel spacing between triggered points. The offset animation is created with the range 0
        /// to LOOP_SIZE - 1 and LOOP_SPEED_MS, with looping on.
        /// </summary>
        static private int LOOP_SIZE = 40;
        static private int LOOP_SPEED_MS = 200;

        private ChangeFirstIntToSecondInt offsetLoop;
        private ParticleEffect particleEffect;

        public ParticleEffectRectangle(ParticleEffect pe) {
            particleEffect = pe;
            this.offsetLoop = new ChangeFirstIntToSecondInt(0, LOOP_SIZE - 1, LOOP_SPEED_MS, true);
        }

        public void update(GameTime gameTime) {
            offsetLoop.update(gameTime);
        }

        public void draw(int x, int y, int w, int h) {
            if (particleEffect == null) {
                return;
            }
            int rightEndX = x + w;
            int bottonEndY = y + h;
            int currentOffset = offsetLoop.Current;
            // Along Top
            while (currentOffset < w) {
                particleEffect.Trigger(new Vector2(x + currentOffset, y));
                currentOffset += LOOP_SIZE;
            }
            // Carries the leftover spacing past the corner. With w = 100 and offset 10, the top
            // gets points at 10, 50 and 90, currentOffset ends at 130, and the right edge starts
            // 30 pixels down, so points stay 40 apart around the corner.
            currentOffset -= w;
            // Along Right
            while (currentOffset < h) {
                particleEffect.Trigger(new Vector2(rightEndX, y + currentOffset));
                currentOffset += LOOP_SIZE;
            }
            currentOffset -= h;
            // Along Bottom
            while (currentOffset < w) {
                // The bottom edge runs right to left and the left edge bottom to top, keeping the
                // walk clockwise.
                particleEffect.Trigger(new Vector2(rightEndX - currentOffset, bottonEndY));
                currentOffset += LOOP_SIZE;
            }
            currentOffset -= w;
            // Along Left
            while (currentOffset < h) {
                particleEffect.Trigger(new Vector2(x, bottonEndY - currentOffset));
                currentOffset += LOOP_SIZE;
            }
        }
    }
}
