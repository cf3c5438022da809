/*
 * A placeholder hint that only shows "No hint available." It offers no A or X prompt and draws
 * nothing on the board. Both A and X play the not-allowed sound and return this same hint, so it
 * stays in place.
 */
using Microsoft.Xna.Framework.Graphics;

namespace LaserLogic
{
    class HintSingleNoHintAvailable : HintSingle
    {
        public HintSingleNoHintAvailable()
            : base(null, null)
        {
        }

        public override Hint handleA(Puzzle puzzle)
        {
            SoundManager.playNotAllowedSound();
            return this;
        }

        public override Hint handleX(Puzzle puzzle)
        {
            SoundManager.playNotAllowedSound();
            return this;
        }

        public override string aHelpString()
        {
            return null;
        }

        public override string xHelpString()
        {
            return null;
        }

        public override string[] hintString()
        {
            string[] a = { "No hint available."};
            return a;
        }

        public override void draw(SpriteBatch spriteBatch, LaserLogicGame game, Microsoft.Xna.Framework.GameTime gameTime, int offset)
        {
        }
    }
}
