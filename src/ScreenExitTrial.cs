/*
 * Trial-mode exit screen: each update reads button presses to go back to the main menu, exit the
 * game or open the marketplace. draw lays out three button prompts, two lines of unlock text and a
 * scaled, outlined help image, all shifted by a horizontal offset. The game is kept in a static
 * field, so every instance uses the game passed to the most recent constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;


namespace LaserLogic {
    class ScreenExitTrial : ScreenBaseClass {
        private static LaserLogicGame game;

        public ScreenExitTrial(LaserLogicGame g) : base() {
            game = g;            
        }

        public void loadContent(ContentManager Content) {
            
        }

        public override void update(GameTime gameTime, InputStates iss) {
            // Once the game is out of trial mode this moves to the main menu but does not return,
            // so the button checks below still run in the same update.
            if (!Guide.IsTrialMode) { //game has been bought
                game.moveToScreen("MainMenu");
            }

            if (iss.wasB()) {
                game.moveToScreen("MainMenu");
                return;
            }

            if (iss.wasX()) {
                game.Exit();
                return;
            }

            if (iss.wasY()) {
                game.showMarketPlace();
            }
        }

        public override void draw(GameTime gameTime, SpriteBatch spriteBatch, int offset) {
            game.drawLogo(game.CentreX + offset, LaserLogicGame.SAFE_Y - 15);
            game.drawTrialLogoIfTrial(gameTime, offset);

            int x = game.InfoAreaLeftX + 100 + offset;
            int y = LaserLogicGame.SAFE_Y + 140;
            DrawHelper.drawButtonString(spriteBatch, game.Font, game.T2DButtonB, "Main Menu", x, y, Color.White);

            y += 50;
            DrawHelper.drawButtonString(spriteBatch, game.Font, game.T2DButtonX, "Exit", x, y, Color.White);

            y += 50;
            DrawHelper.drawButtonString(spriteBatch, game.Font, game.T2DButtonY, "Unlock Full Game", x, y, Color.White);

            y += 50;

            x = LaserLogicGame.SAFE_X + offset + 12;
            y = LaserLogicGame.SAFE_Y + 110;            
            spriteBatch.DrawString(game.Font, "Unlock the full game for unlimited puzzles.", new Vector2(x,y), Color.White);
            y += 44;
            spriteBatch.DrawString(game.Font, "Unlock the full game for competitive play.", new Vector2(x,y), Color.White);

            y += 44;

            x += 80;
            y += 5;

            Texture2D t2dexplanation = DialogMessage.T2DQuickHelp3;
            float drawScale = 1.3f;
            // At scale 1.3 a 200 by 100 image becomes 260 by 130; the outline rectangle is 2
            // pixels larger than the image on each side.
            int w = (int)(t2dexplanation.Width * drawScale);
            int h = (int)(t2dexplanation.Height * drawScale);

            spriteBatch.Draw(t2dexplanation,
                             new Rectangle(x, y, w, h),
                             Color.White);

            DrawHelper.drawRectangleOutline(spriteBatch, x - 2, y - 2, w + 4, h + 4, 8, Color.Black);
        }

        public override void resetScreen() {          
        }     
    }
}
