/*
 * Animates a position and an alpha value from a start to an end over one duration. It does this
 * with three independent tweens: two integer ones for X and Y and one float one for alpha. All
 * three share the same timing and loop flag. Call update each frame, then read X, Y and Alpha.
 */
namespace LaserLogic
{
	public class MoveFromA2B_WithAlpha
	{
		ChangeFirstIntToSecondInt changeX =
			new ChangeFirstIntToSecondInt(0, 0, 0);
		ChangeFirstIntToSecondInt changeY =
			new ChangeFirstIntToSecondInt(0, 0, 0);
		ChangeFirstFloatToSecondFloat changeAlpha =
			new ChangeFirstFloatToSecondFloat(0, 0, 0);

		public MoveFromA2B_WithAlpha(
			int aX, int aY, float aAlpha,
			int bX, int bY, float bAlpha, int durationMS)
		{
			reset(aX, aY, aAlpha, bX, bY, bAlpha, durationMS, false);
		}

		public MoveFromA2B_WithAlpha(
			int aX, int aY, float aAlpha,
			int bX, int bY, float bAlpha, int durationMS,
			bool doLoop)
		{
			reset(aX, aY, aAlpha, bX, bY, bAlpha, durationMS, doLoop);
		}

		public int X { get { return changeX.Current; } }
		public int Y { get { return changeY.Current; } }
		public float Alpha { get { return changeAlpha.Current; } }
		/// <summary>
		/// The status properties read only changeX. They match the other two tweens because reset
		/// and update always drive all three together.
		/// </summary>
		public bool NotStarted { get { return changeX.NotStarted; } }
		public bool Moving { get { return changeX.Moving; } }
		public bool Complete { get { return changeX.Complete; } }
		public bool Looping { get { return changeX.Looping; } }

		public void reset(
			int aX, int aY, float aAlpha,
			int bX, int bY, float bAlpha, int durationMS, bool doLoop)
		{
			changeX.reset(aX, bX, durationMS, doLoop);
			changeY.reset(aY, bY, durationMS, doLoop);
			changeAlpha.reset(aAlpha, bAlpha, durationMS, doLoop);
		}

		public void update(Microsoft.Xna.Framework.GameTime gameTime)
		{
			changeX.update(gameTime);
			changeY.update(gameTime);
			changeAlpha.update(gameTime);
		}
	}
}
