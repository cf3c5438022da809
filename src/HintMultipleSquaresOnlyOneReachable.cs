/*
 * Groups several single hints, each about a square that only one laser can reach, and walks the
 * player through them in stages. In HintState1 only a general message shows. X moves the group to
 * HintState2, where draw rings every square. A hands off to one randomly chosen single hint
 * instead.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LaserLogic
{
	class HintMultipleSquaresOnlyOneReachable : HintMultiple
	{
		public HintMultipleSquaresOnlyOneReachable(List<Hint> hs) : base(hs)
		{
		}

		/// <summary>
		/// The returned object is the single hint, not this group. From HintState1 it starts at
		/// HintState2, and from HintState2 it starts at HintState3, one stage further on.
		/// </summary>
		public override Hint handleA(Puzzle puzzle)
		{
			if (hintState == StateHint.HintState1)
			{
				HintSingle hs = selectRandomHint();
				hs.moveState(StateHint.HintState2);
				return hs;
			}
			else // HintState2
			{
				HintSingle hs1 = selectRandomHint();
				hs1.moveState(StateHint.HintState3);
				return hs1;
			}
		}

		public override Hint handleX(Puzzle puzzle)
		{
			if (hintState == StateHint.HintState1)
			{
				hintState = StateHint.HintState2;
			}
			else
			{
				// Past HintState1, X has no further stage, so it only plays the refusal sound and
				// leaves the state unchanged.
				SoundManager.playNotAllowedSound();
			}
			return this;
		}

		public override string aHelpString()
		{
			return "Show one of them";
		}

		public override string xHelpString()
		{
			if (hintState == StateHint.HintState1)
			{
				return "Show those squares";
			}
			// Null means X offers no action in this state.
			return null;
		}

		public override string[] hintString()
		{
			if (hintState == StateHint.HintState1)
			{
				return new string[] { "Some squares are only", "reachable by one laser." };
			}
			else
			{
				return new string[] { "These squares are only", "reachable by one laser." };
			}
		}

		public override void draw(SpriteBatch spriteBatch, LaserLogicGame game, GameTime gameTime, int offset)
		{
			// Rings appear only in HintState2, after X has been pressed.
			if (hintState == StateHint.HintState2)
			{
				for (int i = 0; i < hints.Count; i++)
				{
					HintSingle hs = (HintSingle)hints[i];
					HintRing.draw(spriteBatch, game, hs.Position.Col, hs.Position.Row, offset);
				}
			}
		}

		public HintSingleSquareOnlyOneReachable getLongestHint()
		{
			// This needs a non-empty list whose entries are all HintSingleSquareOnlyOneReachable.
			// On ties the earlier hint is kept, so lengths 2, 5, 5 return the second.
			HintSingleSquareOnlyOneReachable longestHint = (HintSingleSquareOnlyOneReachable) hints[0];
			for (int i = 1; i < hints.Count; i++)
			{
				HintSingleSquareOnlyOneReachable temp = (HintSingleSquareOnlyOneReachable)hints[i];
				if (temp.ExtensionLength > longestHint.ExtensionLength)
				{
					longestHint = temp;
				}
			}
			return longestHint;
		}
	}
}
