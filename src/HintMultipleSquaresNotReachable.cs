using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LaserLogic
{
	/// <summary>
	/// Hint when some squares are not reachable
	/// </summary>
	internal class HintMultipleSquaresNotReachable : HintMultiple
	{
		/// <summary>
        /// Construct
		/// </summary>
        public HintMultipleSquaresNotReachable(List<Hint> hs)
            : base(hs)
		{
		}

        /// <summary>
        /// Show one not reachable square, then show the clue
        /// </summary>
        /// <returns></returns>
        public override Hint handleA(Puzzle puzzle)
        {
            // Nothing shown yet
            HintSingle hs;
            // In the first state A hands over to one randomly chosen square, and the returned hint
            // takes over from this one.
            if (hintState == StateHint.HintState1)
            {
                // Select one square
                hs = selectRandomHint();
                // Starting the square in its second state skips its first step.
                hs.moveState(StateHint.HintState2);
                return hs;
            }

            // Show an incorrect clue
            hs = puzzle.findIncorrectClue();
            hs.moveState(StateHint.HintState2);
            return hs;
        }

        /// <summary>
        /// Show all the squares
        /// </summary>
        /// <returns></returns>
        public override Hint handleX(Puzzle puzzle)
        {
            // X works only once: it moves to the second state, where draw rings every square, and
            // this hint stays current.
            if (hintState == StateHint.HintState1)
            {
                hintState = StateHint.HintState2;
                return this;
            }

            // After that X has nothing more to show.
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
                return "Show one square";
            }
            else
            {
                return "Show incorrect clue";
            }
        }

        /// <summary>
        /// What does X mean
        /// </summary>
        /// <returns></returns>
        public override string xHelpString()
        {
            if (hintState == StateHint.HintState1)
            {
                return "Show all squares";
            }
            else
            {
                // No X action in the second state, matching handleX refusing it there.
                return null;
            }
        }


        /// <summary>
        /// Hint string
        /// </summary>
        public override string[] hintString()
        {
            if (hintState == StateHint.HintState1)
            {
                string[] s = { "There are some squares", 
                                 "that are not reachable."};
                return s;
            }
            else
            {
                string[] s = { "These squares are not", 
                                 "reachable."};
                return s;
            }
        }

        /// <summary>
        /// Draw
        /// </summary>
        public override void draw(SpriteBatch spriteBatch, LaserLogicGame game, GameTime gameTime, int offset)
        {
            // Nothing is ringed until X has shown all the squares.
            if (hintState == StateHint.HintState2)
            {
                for (int i = 0; i < hints.Count; i++)
                {
                    // Every entry of hints must be a HintSingle, or this cast throws.
                    HintSingle hi = (HintSingle)hints[i];
                    HintRing.draw(spriteBatch, game,
                                  hi.Position.Col, hi.Position.Row, offset);
                }
            }
        }
	} // HintMultipleSquaresNotReachable
} // LaserLogic
