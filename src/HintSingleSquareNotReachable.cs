/*
 * A two-step hint for a square that cannot be reached. In the first state it only says that such a
 * square exists, and pressing A moves it to the second state, where draw circles the square with
 * HintRing. Pressing A again hands over to the hint from findIncorrectClue, already moved to its
 * own second state. X is always refused with a sound.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace LaserLogic
{
    class HintSingleSquareNotReachable : HintSingle
    {
        public HintSingleSquareNotReachable(ColRow pos)
            : base(pos, null)
        {
        }

        public override Hint handleA(Puzzle puzzle)
        {
            if (hintState == StateHint.HintState1)
            {
                hintState = StateHint.HintState2;
                return this;
            }
            // Unlike the first press, this returns a different hint object, advanced straight to
            // its second state.
            HintSingle hint = puzzle.findIncorrectClue();
            hint.moveState(StateHint.HintState2);
            return hint;
        }

        public override Hint handleX(Puzzle puzzle)
        {
            SoundManager.playNotAllowedSound();
            return this;
        }

        public override string aHelpString()
        {
            if (hintState == StateHint.HintState1) return "Show the square";
            return "Show incorrect clue";
        }
        public override string xHelpString()
        {
            return null;
        }

        public override string[] hintString()
        {
            if (hintState == StateHint.HintState1)
            {
                string[] x1 = { "There is one square", "that is not reachable." };
                return x1;
            }
            string[] x2 = { "This square is not", "reachable." };
            return x2;
        }

        public override void draw(SpriteBatch spriteBatch, LaserLogicGame game, GameTime gameTime, int offset)
        {
            if (hintState == StateHint.HintState2)
            {
                HintRing.draw(spriteBatch, game, myPosition.Col, myPosition.Row, offset);
            }
        }
    }
}
