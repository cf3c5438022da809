using Microsoft.Xna.Framework;

namespace LaserLogic
{
	internal static class LaserLogicProgram
	{
    /// <summary>The main entry point for the application.</summary>
    static void Main(string [] args)
      {
      using ( LaserLogicGame ll_game = new LaserLogicGame() )
			{
        ll_game.Run();
      }
		}
	}
}
