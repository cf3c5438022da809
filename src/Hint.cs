/*
 * Base hint whose virtual handlers, help strings and draw return null or do nothing unless a
 * subclass overrides them; the static costs are shared by every hint.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LaserLogic
{
	public class Hint
	{
    /// <summary>
    /// Public static and not readonly, so any code can change these costs.
    /// </summary>
    public static int COST_ASK_HINT = 1;
    public static int COST_SELECT_A = 2;
    public static int COST_SELECT_X = 5;

    public virtual Hint handleA(Puzzle puzzle) {return null; }
    public virtual Hint handleX(Puzzle puzzle) {return null; }

    public virtual String aHelpString() { return null; }
    public virtual String xHelpString() { return null; }
    public virtual String[] hintString() { return null; }

    public virtual void draw(SpriteBatch spriteBatch, LaserLogicGame game, GameTime gameTime, int offset) { }
  }
}
