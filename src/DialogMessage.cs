/*
 * Draws a modal dialog box over a greyed-out screen, holding one or two text lines and a type that
 * picks which buttons or help page appear beneath them. It also keeps a result field that other
 * code sets through a property, and an optional sound cue that plays once. The static textures
 * come from loadContent, which must run before any dialog is drawn. Each call to draw plays the
 * pending sound, then sizes the box from an estimated line count and the text width. It snaps both
 * sizes to whole border squares and centres the box, then lays out text and controls top-down with
 * one running y cursor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace LaserLogic {
    public class DialogMessage {
        /// <summary>
        /// Static textures are shared by every dialog and stay unset until loadContent runs; draw
        /// reads the QuickHelp images' Width and Height, so a help dialog cannot be drawn before
        /// then.
        /// </summary>
        private static Texture2D t2dWhite;
        private static Texture2D t2dQuickHelp1;
        private static Texture2D t2dQuickHelp2;
        private static Texture2D t2dQuickHelp3;
        private static Texture2D t2dQuickHelp4;

        private DialogType   dialogType;
        private string       line1;
        private string       line2;
        private DialogResult dialogResult;

        /// <summary>
        /// Cue played on the first draw; the two shorter constructors leave it at the enum's
        /// default value.
        /// </summary>
        private Sound ourSound;

        /// <summary>
        /// Stored and returned unchanged; null unless the five-argument constructor was used.
        /// </summary>
        private int[] padIndexes;

        public DialogMessage(string s1, string s2, DialogType dt) {
            line1        = s1;
            line2        = s2;
            dialogType   = dt;
            // Every dialog starts waiting; the result only changes through the DialogResult
            // setter.
            dialogResult = DialogResult.AwaitingInput;
        }

        public DialogMessage(string s1, string s2, DialogType dt, Sound sound)
            : this(s1, s2, dt) {
            this.ourSound = sound;
        }

        public DialogMessage(string s1, string s2, DialogType dt, Sound sound, int[] pads)
            : this(s1, s2, dt, sound) {
            this.padIndexes = pads;
        }

        /// <summary>
        /// The white texture is passed in rather than loaded, so the dialog paints with the same
        /// texture as the caller.
        /// </summary>
        public static void loadContent(ContentManager Content, Texture2D w) {
            t2dWhite        = w;
            t2dQuickHelp1   = Content.Load<Texture2D>(@"orts\quickhelp1");
            t2dQuickHelp2   = Content.Load<Texture2D>(@"orts\quickhelp2");
            t2dQuickHelp3   = Content.Load<Texture2D>(@"orts\quickhelp3");
            t2dQuickHelp4   = Content.Load<Texture2D>(@"orts\quickhelp4");
        }

        public DialogType DialogType {
            get { return dialogType; }
        }
        public DialogResult DialogResult {
            get { return dialogResult; }
            set { dialogResult = value; }
        }
        public int[] PadIndexes {
            get { return padIndexes; }
        }

        /// <summary>
        /// QuickHelp3 is the only help image exposed to other classes.
        /// </summary>
        public static Texture2D T2DQuickHelp3 {
            get { return t2dQuickHelp3; }
        }

        public void draw(SpriteBatch spriteBatch, LaserLogicGame game) {
            // Sound goes first so it plays on the first frame the dialog appears; playSound clears
            // it, so later frames stay silent.
            playSound();

            // Dims the whole viewport behind the box.
            spriteBatch.Draw(game.T2DWhite, new Rectangle(game.ViewportX, game.ViewportY, game.ViewportWidth, game.ViewportHeight), LaserLogicGame.GREY_OUT_COLOUR);

            // Estimates the box height in text rows: one for line1, one for line2, plus the rows
            // each type's controls take. For example, YesNo with a second line gives 1 + 1 + 3 = 5
            // rows, so h = 5 * LINE_Y + 30.
            int howManyLines = 1;
            if(line2          != null)                     { howManyLines++; }
            if(dialogType     == DialogType.Continue)      { howManyLines++; }
            if(dialogType     == DialogType.YesNo)         { howManyLines+=3; }
            if(dialogType     == DialogType.PuzzlePause)   { howManyLines+=5; }
            if(dialogType     == DialogType.QuickHelp1)    { howManyLines+=12; }
            if(dialogType     == DialogType.QuickHelp2)    { howManyLines+=12; }
            if(dialogType     == DialogType.QuickHelp3)    { howManyLines+=12; }
            if(dialogType     == DialogType.QuickHelp4)    { howManyLines+=12; }
            if(dialogType     == DialogType.TutorialOrHelp){ howManyLines+=3; }

            int h = (howManyLines * DrawHelper.LINE_Y) + 30;

            // Fine pixel corrections per type; an OK dialog has no buttons below its text, so it
            // is shrunk by 20.
            if(dialogType== DialogType.Continue && line2 == null) { h += 4; }
            if(dialogType== DialogType.Continue && line2 != null) { h += 16; }
            if(dialogType== DialogType.OK)                        { h -= 20; }

            // Rounds the height up to whole border squares: integer division plus one always adds
            // a square, even on an exact fit, and the extra two make room for the border. With a
            // square size of 16, h = 100 gives 100 / 16 = 6, then 6 + 1 + 2 = 9 squares, so h
            // becomes 144.
            int squaresHigh = (h / DrawHelper.BORDER_SQUARE_SIZE) + 1 + 2;
            h = squaresHigh * DrawHelper.BORDER_SQUARE_SIZE;

            // Width starts from the wider of the two text lines plus a 40-pixel margin. Each type
            // then adds a fixed amount for its buttons or help picture, which are not measured.
            int    w = (int)game.Font.MeasureString(line1).X;
            int w2;
            if( line2 != null ) {
                w2 = (int)game.Font.MeasureString(line2).X;
                if(w2 > w) { w = w2; }
            }
            w += 40;
            if(dialogType== DialogType.PuzzlePause) { w += 80; }
            if(dialogType== DialogType.QuickHelp1)  { w += 600; }            
            if(dialogType== DialogType.QuickHelp2)  { w += 720; }
            if(dialogType== DialogType.QuickHelp3)  { w += 500; }
            if(dialogType== DialogType.QuickHelp4)  { w += 480; }
            if(dialogType== DialogType.TutorialOrHelp) { w += 80; }
            // Same round-up to border squares as the height.
            int squaresWide = (w / DrawHelper.BORDER_SQUARE_SIZE) + 1 + 2;
            w = squaresWide * DrawHelper.BORDER_SQUARE_SIZE;

            int centreX = game.CentreX;
            int centreY = game.CentreY;

            // Top-left corner that centres the box on the game's centre point.
            int messageX = centreX - w / 2;
            int messageY = centreY - h / 2;

            // A black fill goes under the border squares; the extra pixel on the width and height
            // covers the right and bottom edges.
            spriteBatch.Draw(t2dWhite,new Rectangle(messageX, messageY,
                squaresWide * DrawHelper.BORDER_SQUARE_SIZE + 1, squaresHigh * DrawHelper.BORDER_SQUARE_SIZE + 1), Color.Black);
            DrawHelper.drawBorderSquares(spriteBatch, messageX, messageY, squaresWide, squaresHigh, Background.T2DBackground);
            // From here centreY is a running y cursor, starting 20 pixels below the box top.
            centreY = centreY - h / 2 + 20;
            if(dialogType== DialogType.OK)                        { centreY += 3; }

            // Help pages show their title in gold and all other types in white.
            Color c1 = Color.White;
            if( dialogType == DialogType.QuickHelp1 || dialogType == DialogType.QuickHelp2 || dialogType == DialogType.QuickHelp3 || dialogType == DialogType.QuickHelp4 ) {
                c1 = Color.Gold;
            }

            Vector2 v = game.Font.MeasureString(line1);

            // TutorialOrHelp hides line1, but the cursor still advances below, so that row's space
            // stays reserved.
            if(dialogType != DialogType.TutorialOrHelp) {
                spriteBatch.DrawString(game.Font, line1, new Vector2(
                    centreX - v.X / 2f, centreY), c1);
            }
            centreY += DrawHelper.LINE_Y + 4;

            if( line2 != null ) {
                v = game.Font.MeasureString(line2);
                spriteBatch.DrawString(game.Font, line2, new Vector2(
                    centreX - v.X / 2f, centreY), Color.White);
                centreY += DrawHelper.LINE_Y + 4;
            }

            // Gap between the text and the controls.
            centreY += 26;

            // Only Continue gets a centred Okay button; OK and any other type draw nothing here.
            if( dialogType == DialogType.Continue ) {
                DrawHelper.drawButtonStringCentreXY(spriteBatch, game.Font, game.T2DButtonA, "Okay", centreX, centreY, Color.White);
                centreY += DrawHelper.LINE_Y + 10;
            } else if( dialogType == DialogType.YesNo ) {
                // YesNo and the later menus use drawButtonString from a fixed x left of centre, so
                // their rows line up on the left instead of each being centred.
                centreX = game.CentreX - 64;
                DrawHelper.drawButtonString(spriteBatch, game.Font, game.T2DButtonA, "Yes", centreX, centreY, Color.White);
                centreY += DrawHelper.LINE_Y + 10;
                DrawHelper.drawButtonString(spriteBatch, game.Font, game.T2DButtonB, "No ", centreX, centreY, Color.White);
            } else if( dialogType == DialogType.PuzzlePause ) {
                // Four pause options, each one row plus 10 pixels below the last, starting 12
                // pixels higher than the usual gap allows.
                centreX = game.CentreX - 80;

                centreY -= 12;

                DrawHelper.drawButtonString(spriteBatch, game.Font, game.T2DButtonA,    "Help",   centreX, centreY, Color.White);
                centreY += DrawHelper.LINE_Y + 10;
                DrawHelper.drawButtonString(spriteBatch, game.Font, game.T2DButtonB,    "Resume", centreX, centreY, Color.White);
                centreY += DrawHelper.LINE_Y + 10;
                DrawHelper.drawButtonString(spriteBatch, game.Font, game.T2DButtonY,    "Reset",  centreX, centreY, Color.White);
                centreY += DrawHelper.LINE_Y + 10;
                DrawHelper.drawButtonString(spriteBatch, game.Font, game.T2DButtonBack, "Abort",  centreX, centreY, Color.White);
            } else if(dialogType == DialogType.QuickHelp1) {
                // The help text is left-aligned from a fixed offset sized to its longest sentence.
                centreX = game.CentreX - 420;

                centreY -= 12;

                spriteBatch.DrawString(game.Font, "The challenge is to extend the lasers to fill the board.", new Vector2(centreX, centreY), Color.White);
                centreY += DrawHelper.LINE_Y + 10;
                spriteBatch.DrawString(game.Font, "Select a laser using A and then keep it held to extend.", new Vector2(centreX, centreY), Color.White);
                centreY += DrawHelper.LINE_Y + 10;
                spriteBatch.DrawString(game.Font, "Or use the right thumbstick for the same result.", new Vector2(centreX, centreY), Color.White);
                centreY += DrawHelper.LINE_Y + 24;
                // Scales the first help picture to 95%, so a 400-pixel-wide image is drawn 380
                // wide. It is centred from the scaled width and outlined in red.
                float ratio = 0.95f;
                int imgW = (int)(t2dQuickHelp1.Width * ratio),
                    imgH = (int)(t2dQuickHelp1.Height * ratio);
                centreX = game.CentreX - imgW / 2;
                spriteBatch.Draw(t2dQuickHelp1, new Rectangle(centreX, centreY, imgW, imgH), Color.White);
                DrawHelper.drawRectangleOutline(spriteBatch, centreX, centreY, imgW, imgH, 4, Color.Red);
                centreY += imgH + 8;
                centreX = game.CentreX;
                DrawHelper.drawButtonStringCentreXY(spriteBatch, game.Font, game.T2DButtonA, "Okay", centreX, centreY, Color.White);
            } else if(dialogType == DialogType.QuickHelp2) {
                centreX = game.CentreX - 465;

                centreY -= 6;

                spriteBatch.DrawString(game.Font, "Press X to access the hint system to explore the logic.", new Vector2(centreX, centreY), Color.White);
                centreY += DrawHelper.LINE_Y + 10;
                spriteBatch.DrawString(game.Font, "Hints cost energy. The energy bar shows how much is left.", new Vector2(centreX, centreY), Color.White);
                centreY += DrawHelper.LINE_Y + 24;
                // Help pages 2 to 4 draw their picture at native size, centred from its own width,
                // with the Okay button 30 pixels below it.
                centreX = game.CentreX - t2dQuickHelp2.Width / 2;
                spriteBatch.Draw(t2dQuickHelp2, new Vector2(centreX, centreY), Color.White);
                DrawHelper.drawRectangleOutline(spriteBatch, centreX, centreY, t2dQuickHelp2.Width, t2dQuickHelp2.Height, 4, Color.Red);
                centreY += t2dQuickHelp2.Height + 30;
                centreX = game.CentreX;
                DrawHelper.drawButtonStringCentreXY(spriteBatch, game.Font, game.T2DButtonA, "Okay", centreX, centreY, Color.White);
            } else if(dialogType == DialogType.QuickHelp3) {
                centreX = game.CentreX - 400;

                centreY -= 6;

                spriteBatch.DrawString(game.Font, "In Versus a player's energy bar keeps their score.", new Vector2(centreX, centreY), Color.White);
                centreY += DrawHelper.LINE_Y + 10;
                spriteBatch.DrawString(game.Font, "Gain 1 for a legal move and lose 5 for a bad move.", new Vector2(centreX, centreY), Color.White);
                centreY += DrawHelper.LINE_Y + 24;
                centreX = game.CentreX - t2dQuickHelp3.Width / 2;
                spriteBatch.Draw(t2dQuickHelp3, new Vector2(centreX, centreY), Color.White);
                DrawHelper.drawRectangleOutline(spriteBatch, centreX, centreY, t2dQuickHelp3.Width, t2dQuickHelp3.Height, 4, Color.Red);
                centreY += t2dQuickHelp3.Height + 30;
                centreX = game.CentreX;
                DrawHelper.drawButtonStringCentreXY(spriteBatch, game.Font, game.T2DButtonA, "Okay", centreX, centreY, Color.White);
            } else if(dialogType == DialogType.QuickHelp4) {
                centreX = game.CentreX - 380;

                centreY -= 6;

                spriteBatch.DrawString(game.Font, "Teleports are paired horizontally or vertically.", new Vector2(centreX, centreY), Color.White);
                centreY += DrawHelper.LINE_Y + 10;
                spriteBatch.DrawString(game.Font, "A laser goes in one and comes out of the other.", new Vector2(centreX, centreY), Color.White);
                centreY += DrawHelper.LINE_Y + 24;
                centreX = game.CentreX - t2dQuickHelp4.Width / 2;
                spriteBatch.Draw(t2dQuickHelp4, new Vector2(centreX, centreY), Color.White);
                DrawHelper.drawRectangleOutline(spriteBatch, centreX, centreY, t2dQuickHelp4.Width, t2dQuickHelp4.Height, 4, Color.Red);
                centreY += t2dQuickHelp4.Height + 30;
                centreX = game.CentreX;
                DrawHelper.drawButtonStringCentreXY(spriteBatch, game.Font, game.T2DButtonA, "Okay", centreX, centreY, Color.White);
            } else if(dialogType == DialogType.TutorialOrHelp) {
                // The three options start 54 pixels higher, pulling them up into the space left by
                // the hidden line1 row.
                centreX = game.CentreX - 136;

                centreY -= 54;

                DrawHelper.drawButtonString(spriteBatch, game.Font, game.T2DButtonA, "Read Help",     centreX, centreY, Color.White);
                centreY += DrawHelper.LINE_Y + 10;
                DrawHelper.drawButtonString(spriteBatch, game.Font, game.T2DButtonX, "Take Tutorial", centreX, centreY, Color.White);
                centreY += DrawHelper.LINE_Y + 10;
                DrawHelper.drawButtonString(spriteBatch, game.Font, game.T2DButtonB, "Back",          centreX, centreY, Color.White);
            }
        }

        /// <summary>
        /// Plays the pending cue once, then sets it to NO_SOUND so repeated draws do not replay it.
        /// </summary>
        private void playSound() {
            if(ourSound == Sound.NO_SOUND) { return; }

            SoundManager.playCue(ourSound);

            ourSound = Sound.NO_SOUND;
        }
    } // class DialogMessage
} // namespace LaserLogic
