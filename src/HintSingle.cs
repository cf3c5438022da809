using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace LaserLogic
{
    /// <summary>
    /// Inner class of hints to help solve a puzzle. A HintSingle is a particular
    /// type of help message.
    /// </summary>
    public class HintSingle : Hint
    {
        protected StateHint hintState;
        protected ColRow myPosition;
        protected NumberClue myNumberClue;

        /// <summary>
        /// Constructor
        /// </summary>
        public HintSingle(ColRow p, NumberClue nc)
        {
            this.myPosition = p;
            this.myNumberClue = nc;
            hintState = StateHint.HintState1;
        }

        /// <summary>
        /// Column :- its position horizontally
        /// </summary>
        public int Col
        {
            get { return myPosition.Col; }
        }

        /// <summary>
        /// Row :- Its position vertically
        /// </summary>
        public int Row
        {
            get { return myPosition.Row; }
        }

        /// <summary>
        /// The ColRow position of this hint
        /// </summary>
        public ColRow Position
        {
            get { return myPosition; }
        }

        /// <summary>
        /// Associated number clue
        /// </summary>
        public NumberClue NumberClue
        {
            get { return myNumberClue; }
        }

        /// <summary>
        /// Skip straight to a certain state
        /// </summary>
        /// <param name="hs"></param>
        public void moveState(StateHint hs)
        {
            this.hintState = hs;
        }

        /// <summary>
        /// helper method to check if 2 hints are the same
        /// </summary>
        /// <param name="hint1">one hint to check</param>
        /// <param name="hint2">another hint to check</param>
        /// <returns>true if hints are the same, false otherwise</returns>
        public static bool isMatch(HintSingle hint1, HintSingle hint2)
        {
            if (!(hint1 is HintSingleSquareOnlyOneReachable))
            {
                return false;
            }
            if (!(hint2 is HintSingleSquareOnlyOneReachable))
            {
                return false;
            }
            HintSingleSquareOnlyOneReachable o1 = (HintSingleSquareOnlyOneReachable)hint1;
            HintSingleSquareOnlyOneReachable o2 = (HintSingleSquareOnlyOneReachable)hint2;
            if (!ReferenceEquals(o1.myNumberClue, o2.myNumberClue))
            {
                return false;
            }
            if (o1.Direction != o2.Direction)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Bigger hint is the one that solves a longer line extend
        /// </summary>
        /// <param name="hint1">one hint</param>
        /// <param name="hint2">another hint</param>
        /// <returns>the hint solving the longest distance, hint1 if can't be definitive</returns>
        public static HintSingle biggerHint(HintSingle hint1, HintSingle hint2)
        {
            if (!(hint1 is HintSingleSquareOnlyOneReachable))
            {
                return hint1;
            }
            if (!(hint2 is HintSingleSquareOnlyOneReachable))
            {
                return hint1;
            }
            HintSingleSquareOnlyOneReachable o1 = (HintSingleSquareOnlyOneReachable)hint1;
            HintSingleSquareOnlyOneReachable o2 = (HintSingleSquareOnlyOneReachable)hint2;
            if (o1.ExtensionLength > o2.ExtensionLength)
            {
                return hint1;
            }
            return hint2;
        }
    }
}
