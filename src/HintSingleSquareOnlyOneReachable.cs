/*
 * Holds a hint that one square can be reached by a single laser, and walks the player through it
 * in three presses of A: first a text-only message, then a ring on the square, then the ring plus
 * the laser's path, and finally applying it. The direction and path come from the
 * DirectionAndSquares passed in, whose first square is where the extension starts.
 */
using Microsoft.Xna.Framework.Graphics;

namespace LaserLogic
{
    class HintSingleSquareOnlyOneReachable : HintSingle
    {
        // member data
        private DirectionAndSquares dands;


        public HintSingleSquareOnlyOneReachable(ColRow pos, NumberClue nc, DirectionAndSquares d)
            : base(pos, nc)
        {
            dands = d;
        }

        public int ExtensionLength
        {
            get
            {
                // The first square of the path is the starting point, so only the squares after it
                // count towards the extension.
                return dands.Squares.Count - 1;
            }
        }

        public NumberClueSelection Direction
        {
            get
            {
                return dands.Direction;
            }
        }

        /// <summary>
        /// Each of the first two presses moves to the next state and returns this hint so it stays
        /// shown; the third applies it through useHint, which returns null.
        /// </summary>
        public override Hint handleA(Puzzle puzzle)
        {
            if (hintState == StateHint.HintState1)
            {
                hintState = StateHint.HintState2;
                return this;
            }
            else if (hintState == StateHint.HintState2)
            {
                hintState = StateHint.HintState3;
                return this;
            }
            else
            {
                return useHint(puzzle);
            }
        }

        /// <summary>
        /// X is refused here: the not-allowed sound plays and the hint stays as it is.
        /// </summary>
        public override Hint handleX(Puzzle puzzle)
        {
            SoundManager.playNotAllowedSound();
            return this;
        }

        public override string aHelpString()
        {
            if (hintState == StateHint.HintState1)
            {
                return "Show the square";
            }
            else if (hintState == StateHint.HintState2)
            {
                return "Show the laser";
            }
            else
            {
                return "Extend that laser";
            }
        }

        public override string xHelpString()
        {
            return null;
        }

        public override string[] hintString()
        {
            if (hintState == StateHint.HintState1)
            {
                string[] a = { "There is one square that", "only one laser can reach." };
                return a;
            }
            else if (hintState == StateHint.HintState2)
            {
                string[] a = { "This square can only be", "reached by one laser." };
                return a;
            }
            else
            {
                string[] a = { "This laser must extend",
                               "to reach the square." };
                return a;
            }
        }

        public override void draw(SpriteBatch spriteBatch, LaserLogicGame game, Microsoft.Xna.Framework.GameTime gameTime, int offset)
        {
            // The first state shows only the text, so nothing is drawn on the board.
            if (hintState == StateHint.HintState1)
            {
                return;
            }

            HintRing.draw(spriteBatch, game, myPosition.Col, myPosition.Row, offset);
            if (hintState == StateHint.HintState3)
            {
                HintLine.drawHintLine(spriteBatch, game, gameTime, dands.Direction, dands.Squares, offset);
            }
        }

        public Hint useHint(Puzzle puzzle)
        {
            // Extends the clue's laser by ExtensionLength in the hint's direction and then clears
            // the clue selection before returning null.
            myNumberClue.extendLineDirectionN(dands.Direction, ExtensionLength, puzzle);
            puzzle.unselectClue();
            return null;
        }
    }
}
