/*
 * A test screen that draws a greeting and a button prompt and goes back to the Splash screen when
 * B is pressed. While startTestingParticles is set, it fires the star particle effect once every
 * 31 updates.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


namespace LaserLogic
{
	class ScreenTest : ScreenBaseClass
	{
		private	LaserLogicGame	game;
		/// <summary>
		/// The texture is static, so it is shared by all instances and is set through loadContent.
		/// </summary>
		private	static Texture2D	t2dWhite;
		private	bool	startTestingParticles = false;
		private	int		particleRelease = 0;

		public ScreenTest(LaserLogicGame g)
		{
			game = g;
		}

		#region loadContent
		public void loadContent(ContentManager Content, Texture2D w)
		{
			t2dWhite = w;
		}
		#endregion

		#region update and draw
		public override void update(GameTime gameTime, InputStates iss)
		{
			if (iss.wasB())
			{
				game.moveToScreen("Splash");
			}
			if (startTestingParticles)
			{
				int x = 100;
				int y = 300;
				Texture2D t2dSquare = game.getClueGraphic(0);
				// The point moves back by half the clue graphic's width. For example, a 64-pixel
				// graphic moves (100, 300) to (68, 268).
				int edge = t2dSquare.Width / 2;
				x -= edge;
				y -= edge;
				particleRelease++;
				// The counter resets to zero and triggers on its 31st increment.
				if (particleRelease > 30)
				{
					particleRelease = 0;
					game.ParticleEffectJonStars.Trigger(new Vector2(x, y));
				}
			}
		}
		public override void draw(GameTime gameTime, SpriteBatch spriteBatch, int offset)
		{
			int x = game.InfoAreaLeftX + 225 + offset;
			int y = LaserLogicGame.SAFE_Y + 20;

			DrawHelper.drawStringCentreXY(
										spriteBatch, game.Font, "Hello",
										x, y, Color.Gold);
			y += 50;

			// The button label sits 55 pixels right of and 28 pixels above the advanced y, which
			// is 50 below the greeting.
			DrawHelper.drawButtonStringCentreXY(
								spriteBatch, game.Font, game.T2DButtonB,
						"Splash Screen",
								x + 55, y - 28, Color.White);
		}
		#endregion

		#region resetScreen
		public override void resetScreen()
		{
		}
		#endregion
	}
}
