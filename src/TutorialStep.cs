/*
 * Tutorial steps report through doStep whether they are finished; the base step finishes at once,
 * while the wait step counts from 1 to ms over ms milliseconds of game time and finishes when that
 * non-looping count completes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;

namespace LaserLogic {
    public abstract class TutorialStep {
        public virtual bool doStep(GameTime gameTime, ScreenTutorial tutorial) {
            return true;
        }
    }

    class TutorialStepWait : TutorialStep {
        private ChangeFirstIntToSecondInt changer;
        public TutorialStepWait(int ms) {
            changer = new ChangeFirstIntToSecondInt(1, ms, ms);
        }

        public override bool doStep(GameTime gameTime, ScreenTutorial tutorial) {
            changer.update(gameTime);
            return changer.Complete;
        }
    }
}
