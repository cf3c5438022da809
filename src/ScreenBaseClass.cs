/*
 * Base for game screens: update, offset drawing and reset are overridable no-ops, and the
 * two-argument draw calls the offset version with zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace LaserLogic
{
    public abstract class ScreenBaseClass {

        public virtual void update(GameTime gameTime, InputStates inputStates) {
        }

        
        public void draw(GameTime gameTime, SpriteBatch spriteBatch) {
            draw(gameTime, spriteBatch, 0);
        }

        public virtual void draw(GameTime gameTime, SpriteBatch spriteBatch, int x_offset) {           
        }

        public virtual void resetScreen() {
        }
    }
}
