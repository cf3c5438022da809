/*
 * A hint grouping several single hints about clues whose lasers are wrong, moving from a general
 * message to ringing every affected clue. In the first state X advances it to the second state, in
 * which draw rings the board position of each grouped hint's clue. A, in either state, picks one
 * grouped hint at random, advances it and returns it in place of this hint. The help strings and
 * the message text follow the same state. X is refused with the not-allowed sound once the second
 * state is reached.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LaserLogic
{
    class HintMultipleCluesIncorrect : HintMultiple
    {
        public HintMultipleCluesIncorrect(List<Hint> hs)
            : base(hs)
        {
        }

        public override Hint handleA(Puzzle puzzle)
        {
            if (hintState == StateHint.HintState1)
            {
                // From the first state, the chosen hint skips to its second state, with its clue
                // shown. From any later state it goes to its third state, with its laser shown.
                HintSingle hs = selectRandomHint();
                hs.moveState(StateHint.HintState2);
                return hs;
            }
            else
            {
                HintSingle hs = selectRandomHint();
                hs.moveState(StateHint.HintState3);
                return hs;
            }
        }

        public override Hint handleX(Puzzle puzzle)
        {
            if (hintState == StateHint.HintState1)
            {
                hintState = StateHint.HintState2;
                return this;
            }
            else
            {
                // X has a use only in the first state, matching xHelpString, which returns null
                // after that.
                SoundManager.playNotAllowedSound();
                return this;
            }
        }

        public override string aHelpString()
        {
            if (hintState == StateHint.HintState1)
            {
                return "Show one clue";
            }
            else
            {
                return "Show laser(s) for one";
            }
        }

        public override string xHelpString()
        {
            if (hintState == StateHint.HintState1)
            {
                return "Show all the clues";
            }
            else
            {
                return null;
            }
        }

        public override string[] hintString()
        {
            if (hintState == StateHint.HintState1)
            {
                string[] a = {"Some clues have",
                              "incorrect lasers."};
                return a;
            }
            else
            {
                string[] a = {"These clues have",
                              "incorrect lasers."};
                return a;
            }
        }
        
        public override void draw(SpriteBatch spriteBatch, LaserLogicGame game, Microsoft.Xna.Framework.GameTime gameTime, int offset)
        {
            if (hintState == StateHint.HintState2)
            {
                for (int ix = 0; ix < hints.Count; ix++)
                {
                    // The cast requires every grouped hint to be a HintSingle, because its
                    // NumberClue supplies the column and row for the ring. Nothing is drawn in the
                    // first state.
                    HintSingle hs = (HintSingle)hints[ix];
                    HintRing.draw(spriteBatch, game, hs.NumberClue.Col, hs.NumberClue.Row, offset);
                }
            }
        }
    }
}
