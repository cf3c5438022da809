/*
 * Pairs a clue direction with a list of grid squares; the constructor stores both as given and
 * each property returns the stored value.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace LaserLogic
{
	public class DirectionAndSquares
	{
		private	NumberClueSelection direction;
		private	List<ColRow> squares;

		public DirectionAndSquares(NumberClueSelection d, List<ColRow> sqs)
		{
			direction = d;
			// The list is kept by reference, so later changes to it through Squares or the
			// caller's variable show up here.
			squares = sqs;
		}

		public	NumberClueSelection	Direction { get { return direction; } }
		public	List<ColRow>		Squares { get { return squares; } }
	}
}
