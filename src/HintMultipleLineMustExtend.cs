using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LaserLogic
{
    class HintMultipleLineMustExtend : HintMultiple
    {
        private bool forSameClue;
        /// <summary>
        /// Constructor
        /// </summary>
        public HintMultipleLineMustExtend(List<Hint> hs) : base(hs)
        {
            forSameClue = true;
            if (hs.Count > 0)
            {
                HintSingleLineMustExtend start = (HintSingleLineMustExtend)hs[0];
                for (int i = 1; i < hs.Count; i++)
                {
                    HintSingleLineMustExtend next = (HintSingleLineMustExtend)hs[i];
                    if (!start.NumberClue.Equals(next.NumberClue))
                    {
                        forSameClue = false;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Handle moving to next hint level. It can differ by type but generally it
        /// can spread out from X to A and then through states 1, 2, 3
        /// </summary>
        /// <param name="puzzle">current puzzle</param>
        /// <returns>new hint or null to remove the hint</returns>
        public override Hint handleA(Puzzle puzzle)
        {
            if (hintState == StateHint.HintState1)
            {
                if (forSameClue)
                {
                    hintState = StateHint.HintState2;
                    return this;
                }
                HintSingle selected = selectRandomHint();
                selected.moveState(StateHint.HintState2);
                return selected;
            }
            else
            {
                HintSingle selected = selectRandomHint();
                selected.moveState(StateHint.HintState3);
                return selected;
            }
        }

        /// <summary>
        /// Handle moving to next hint level. It can differ by type but generally it
        /// can spread out from X to A and then through states 1, 2, 3
        /// </summary>
        /// <param name="puzzle">current puzzle</param>
        /// <returns>new hint or null to remove the hint</returns>
        public override Hint handleX(Puzzle puzzle)
        {
            // multiple line must extends from X if for different clues
            if ((hintState == StateHint.HintState1) && (!forSameClue))
            {
                hintState = StateHint.HintState2;
                return this;
            }
            SoundManager.playNotAllowedSound();
            return this;
        }

        /// <summary>
        /// Help string for press A for the help type and state
        /// </summary>
        /// <returns></returns>
        public override string aHelpString()
        {
            if (hintState == StateHint.HintState1)
            {
                // different text if for the same clue or for different ones
                if (forSameClue)
                {
                    return "Show the clue";
                }
                else
                {
                    return "Show one clue";
                }
            }
            else
            {
                return "Show one laser";
            }
        }

        /// <summary>
        /// Help string for press X for the help type and state
        /// </summary>
        /// <returns></returns>
        public override string xHelpString()
        {
            // X to show all clues means the clues are different
            if ((hintState == StateHint.HintState1) && (!forSameClue))
            {
                return "Show all clues";
            }
            return null;
        }

        /// <summary>
        /// Helper text for the current help type and state
        /// </summary>
        /// <returns></returns>
        public override string[] hintString()
        {
            if (hintState == StateHint.HintState1)
            {
                if (forSameClue)
                {
                    string[] strs = { "A clue has lasers", "that must extend." };
                    return strs;
                }
                else
                {
                    string[] strs = { "Some clues have lasers", "that must extend." };
                    return strs;
                }
            }
            else
            {
                if (forSameClue)
                {
                    string[] strs = { "This clue has lasers", "that must extend." };
                    return strs;
                }
                else
                {
                    string[] strs = { "These clues have lasers", "that must extend." };
                    return strs;
                }
            }
        }

        /// <summary>
        /// Draw helper for help type and state
        /// </summary>
        /// <param name="spriteBatch">spritebatch</param>
        /// <param name="game">Laser Logic game</param>
        /// <param name="gameTime">time</param>
        /// <param name="offset">x offset for draw</param>
        public override void draw(SpriteBatch spriteBatch, LaserLogicGame game, GameTime gameTime, int offset)
        {
            // circle all the clues
            if (hintState == StateHint.HintState2)
            {
                for (int i = 0; i < hints.Count; i++)
                {
                    HintSingle hss = (HintSingle)hints[i];
                    HintRing.draw(spriteBatch, game, hss.NumberClue.Col, hss.NumberClue.Row, offset);
                }
            }
        }

        /// <summary>
        /// return the hint single that is going to give the longest solution
        /// solution must either be on the first one we see it or have a 
        /// greater length to be selected
        /// </summary>
        /// <returns></returns>
        public HintSingleLineMustExtend getLongestHint()
        {
            HintSingleLineMustExtend currentLongest = (HintSingleLineMustExtend)hints[0];
            for (int i = 1; i < hints.Count; i++)
            {
                HintSingleLineMustExtend next = (HintSingleLineMustExtend)hints[i];
                if (next.ExtensionLength > currentLongest.ExtensionLength)
                {
                    currentLongest = next;
                }
            }
            return currentLongest;
        }
    }
}
