/*
 * A three-step hint for a number clue whose lasers are wrong. Pressing A moves the hint from a
 * general message, to ringing the clue, to marking each wrong laser line. A fourth press has the
 * clue retract to its good state and clears the selection. hintState drives the A label, the
 * message lines and what draw shows, so each text matches the step the next press takes. X does
 * nothing here except play the not-allowed sound.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LaserLogic
{
	/// <summary>
	/// Hint when a clue has incorrect lasers
    /// 
    /// Show it, Highlight it, Correct it
	/// </summary>
	internal class HintSingleClueIncorrect : HintSingle
	{
        /// <summary>
        /// Construct
        /// </summary>
        public HintSingleClueIncorrect(NumberClue nc)
            : base(null, nc)
		{
		}

        /// <summary>
        /// Correct one laser
        /// </summary>
        /// <returns></returns>
        public override Hint handleA(Puzzle puzzle)
        {
            // First make the sensor show
            if (hintState == StateHint.HintState1)
            {
                // Returns this same hint, now in the state where draw rings the clue.
                hintState = StateHint.HintState2;
                return this;
            }

            // Next show the incorrect lasers
            if (hintState == StateHint.HintState2)
            {
                // In the third state, draw marks each incorrect laser line and the A label
                // switches to correcting.
                hintState = StateHint.HintState3;
                return this;
            }

            // Correct the lasers then retract it
            myNumberClue.retractToGoodState(puzzle); // the puzzle will highlight everything correct now
            // The clue is retracted before the selection is cleared. Null is returned, so no
            // follow-up hint is handed back.
            puzzle.unselectClue();

            return null;
        }

        /// <summary>
        /// X is not allowed
        /// </summary>
        /// <param name="puzzle"></param>
        /// <returns></returns>
        public override Hint handleX(Puzzle puzzle)
        {
            // The state never changes on X; the sound plays and the same hint is returned.
            SoundManager.playNotAllowedSound();
            return this;
        }

        /// <summary>
        /// What does A mean
        /// </summary>
        /// <returns></returns>
        public override string aHelpString()
        {
            if (hintState == StateHint.HintState1)
            {
                return "Show the clue";
            }

            if (hintState == StateHint.HintState2)
            {
                return "Show the laser(s)";
            }

            // In the third state the label picks singular or plural from nIncorrectLines: 1 gives
            // the singular label, 2 gives the plural.
            if (myNumberClue.nIncorrectLines() == 1)
            {
                return "Correct the laser";
            }
            else
            {
                return "Correct the lasers";
            }
        }

        /// <summary>
        /// What does X mean
        /// </summary>
        /// <returns></returns>
        public override string xHelpString()
        {
            // HintDialog draws an X line only for a non-null string, so this keeps X out of the
            // dialog.
            return null;
        }

        /// <summary>
        /// Hint string
        /// </summary>
        public override string[] hintString()
        {
            // Each array element becomes one line of the dialog, drawn 44 pixels below the
            // previous one.
            if (hintState == StateHint.HintState1)
            {
                string[] s = { "One clue has incorrect", 
                                 "laser(s)."};
                return s;
            }

            if (hintState == StateHint.HintState2)
            {
                string[] s = { "This clue has incorrect", 
                                 "laser(s)."};
                return s;
            }

            // Uses the same count as aHelpString, so the label and the message agree.
            if (myNumberClue.nIncorrectLines() == 1)
            {
                string[] s = { "This laser is incorrect." };
                return s;
            }
            else
            {
                string[] s = { "These lasers are", 
                                 "incorrect."};
                return s;
            }
        }


        /// <summary>
        /// Draw
        /// </summary>
        public override void draw(SpriteBatch spriteBatch, LaserLogicGame game, GameTime gameTime, int offset)
        {
            // First jig with the sensor
            if (hintState == StateHint.HintState2)
            {
                // Rings the clue's cell by column and row. The return skips the laser marks below.
                HintRing.draw(spriteBatch, game,
                              myNumberClue.Col, myNumberClue.Row, offset);
                return;
            }

            // Next jig with the lasers
            if (hintState == StateHint.HintState3)
            {
                // The four directions are checked independently, so any mix of up, down, left and
                // right lines can be marked together.
                if (myNumberClue.isUpIncorrect())
                {
                    HintLine.drawHintLine(spriteBatch, game, gameTime,
                                          NumberClueSelection.UpLine,
                                          myNumberClue.UpLine,
                                          offset);
                }

                if (myNumberClue.isDownIncorrect())
                {
                    HintLine.drawHintLine(spriteBatch, game, gameTime,
                                          NumberClueSelection.DownLine,
                                          myNumberClue.DownLine,
                                          offset);
                }

                if (myNumberClue.isLeftIncorrect())
                {
                    HintLine.drawHintLine(spriteBatch, game, gameTime,
                                          NumberClueSelection.LeftLine,
                                          myNumberClue.LeftLine,
                                          offset);
                }

                if (myNumberClue.isRightIncorrect())
                {
                    HintLine.drawHintLine(spriteBatch, game, gameTime,
                                          NumberClueSelection.RightLine,
                                          myNumberClue.RightLine,
                                          offset);
                }
            }
        }
	} // /HintSingleClueIncorrect
} // LaserLogic
