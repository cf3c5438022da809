/*
 * A three-step hint saying that one clue's laser must extend in a given direction. Each A press
 * moves the hint from the bare message to ringing the clue, and then to also drawing the laser
 * path over the stored squares. A third A press applies the extension to the puzzle and returns
 * null in place of the hint. X is refused in every state. The DirectionAndSquares value supplies
 * both the direction and the path used for drawing and for the length of the extension.
 */
using Microsoft.Xna.Framework.Graphics;

namespace LaserLogic
{
    class HintSingleLineMustExtend : HintSingle
    {
        // member data
        private DirectionAndSquares dands;


        public HintSingleLineMustExtend(NumberClue nc, DirectionAndSquares d)
            : base(null, nc)
        {
            dands = d;
        }

        public int ExtensionLength
        {
            get
            {
                // The extension is one less than the number of listed squares, so a path of three
                // squares extends the line by 2.
                return dands.Squares.Count - 1;
            }
        }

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
                // Reached in the third state; useHint returns null, so no hint follows this one.
                return useHint(puzzle);
            }
        }

        public override Hint handleX(Puzzle puzzle)
        {
            SoundManager.playNotAllowedSound();
            return this;
        }

        public override string aHelpString()
        {
            if (hintState == StateHint.HintState1)
            {
                return "Show the clue";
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
                string[] a = { "A clue has a laser that", "must extend." };
                return a;
            }
            else if (hintState == StateHint.HintState2)
            {
                string[] a = { "This clue has a laser that", "must extend." };
                return a;
            }
            else
            {
                string[] a = { "This laser must extend",
                               "even if others are full." };
                return a;
            }
        }

        public override void draw(SpriteBatch spriteBatch, LaserLogicGame game, Microsoft.Xna.Framework.GameTime gameTime, int offset)
        {
            // The first state only shows text and gives no position away.
            if (hintState == StateHint.HintState1)
            {
                return;
            }

            HintRing.draw(spriteBatch, game, myNumberClue.Col, myNumberClue.Row, offset);
            if (hintState == StateHint.HintState3)
            {
                // The laser path appears only after the second A press, which matches the "Show
                // the laser" prompt offered in the second state.
                HintLine.drawHintLine(spriteBatch, game, gameTime, dands.Direction, dands.Squares, offset);
            }
        }

        public Hint useHint(Puzzle puzzle)
        {
            // The clue's line is lengthened by ExtensionLength in the stored direction before the
            // clue is deselected in the puzzle.
            myNumberClue.extendLineDirectionN(dands.Direction, ExtensionLength, puzzle);
            puzzle.unselectClue();
            return null;
        }
    }
}
