using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace LaserLogic
{
    /// <summary>
    /// Tutorial step to unselect a clue. Waits for the player to press A, indicated
    /// by the green button
    /// </summary>
    class TutorialStepUnSelectClue : TutorialStep
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public TutorialStepUnSelectClue() : base()
        {
        }

        /// <summary>
        /// perform this tutorial step
        /// </summary>
        /// <param name="gameTime">time</param>
        /// <param name="tutorial">the tutorial screen doing this tutorial</param>
        public override Boolean doStep(GameTime gameTime, ScreenTutorial tutorial)
        {
            tutorial.Puzzle.unselectClue();
            return true;
        }
    }
}
