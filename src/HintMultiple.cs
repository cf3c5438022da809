/*
 * Holds a list of hints and starts in StateHint.HintState1; selectRandomHint picks one list entry
 * by Puzzle.randomNumber.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using System.Collections.Generic;


namespace LaserLogic
{
  class HintMultiple : Hint
  {
    protected StateHint hintState;
    protected List<Hint> hints;


    public HintMultiple(List<Hint> hs)
      {
      hints = hs;

      hintState = StateHint.HintState1;
      }


    public HintSingle selectRandomHint()
      {
      if (hints == null) return null;
      if (hints.Count == 0) return null;
      // Throws InvalidCastException if the chosen entry is not a HintSingle.
      return (HintSingle) hints[Puzzle.randomNumber(hints.Count - 1)];
      }

    public int hintCount()
      {
      return hints.Count;
      }
  }
}
