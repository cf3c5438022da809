/*
 * Options screen for the music volume, the sound-effects volume and the hint energy for generated
 * puzzles, each shown as a gauge. update acts on one input per frame, in a fixed order. Left and
 * right change the selected level through SavedData's can and increment or decrement pairs, B
 * returns to the main menu, X saves, Y opens the marketplace, and up and down move the selection
 * with wraparound. draw copies the three levels from SavedData into the gauges on every frame,
 * then lays out the gauges, the cursor and a column of prompts. The optionChanged flag links the
 * two methods: any level change sets it, it gates both the Save prompt and the X save, and a
 * successful save clears it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace LaserLogic
{
    class ScreenOptions : ScreenBaseClass
    {
        /// <summary>
        /// Vertical distance in pixels between one gauge row and the next. The cursor is placed on
        /// the same rows.
        /// </summary>
        private static int Y_GAP = 120;

        LaserLogicGame game;
        EnergyGauge egMusic = new EnergyGauge(1, EnergyGaugeType.OptionsMusic);
        EnergyGauge egSFX = new EnergyGauge(2, EnergyGaugeType.OptionsSFX);
        EnergyGauge egEnergy = new EnergyGauge(3, EnergyGaugeType.Energy);


        /// <summary>
        /// The currently selected row. The up and down arithmetic treats Music, SFX and Energy as
        /// consecutive enum values in that order.
        /// </summary>
        OptionMenuOption optionMenuOption;
        /// <summary>
        /// Set by any successful level change and cleared only by a save in update.
        /// </summary>
        bool optionChanged;
        DialogMessage trialDialog;

        public ScreenOptions(LaserLogicGame g)
        {
            game = g;
        }

        public void loadContent(ContentManager Content)
        {
        }

        public override void update(GameTime gameTime, InputStates iss)
        {
            // Direction inputs are tested before the buttons, so on a frame where both occur only
            // the direction acts. Each change is gated by the matching can method, and at a limit
            // the not-allowed sound plays and the level stays the same.
            if (iss.wasLeftKDLR(gameTime))
            {
                if (optionMenuOption == OptionMenuOption.Music)
                {
                    if (game.SavedData.canDecrementMusicLevel())
                    {
                        game.SavedData.decrementMusicLevel();
                        optionChanged = true;
                        SoundManager.playChangeOptionSound();
                    }
                    else
                    {
                        SoundManager.playNotAllowedSound();
                    }
                }
                else if (optionMenuOption == OptionMenuOption.SFX)
                {
                    if (game.SavedData.canDecrementSoundEffectsLevel())
                    {
                        game.SavedData.decrementSoundEffectsLevel();
                        optionChanged = true;
                        SoundManager.playChangeOptionSound();
                    }
                    else
                    {
                        SoundManager.playNotAllowedSound();
                    }
                }
                else if (optionMenuOption == OptionMenuOption.Energy)
                {
                    if (game.SavedData.canDecrementEnergyLevel())
                    {
                        game.SavedData.decrementEnergyLevel();
                        optionChanged = true;
                        SoundManager.playChangeOptionSound();
                    }
                    else
                    {
                        SoundManager.playNotAllowedSound();
                    }
                }
            }
            else if (iss.wasRightKDLR(gameTime))
            {
                if (optionMenuOption == OptionMenuOption.Music)
                {
                    if (game.SavedData.canIncrementMusicLevel())
                    {
                        game.SavedData.incrementMusicLevel();
                        optionChanged = true;
                        SoundManager.playChangeOptionSound();
                    }
                    else
                    {
                        SoundManager.playNotAllowedSound();
                    }
                }
                else if (optionMenuOption == OptionMenuOption.SFX)
                {
                    if (game.SavedData.canIncrementSoundEffectsLevel())
                    {
                        game.SavedData.incrementSoundEffectsLevel();
                        optionChanged = true;
                        SoundManager.playChangeOptionSound();
                    }
                    else
                    {
                        SoundManager.playNotAllowedSound();
                    }
                }
                else if (optionMenuOption == OptionMenuOption.Energy)
                {
                    if (game.SavedData.canIncrementEnergyLevel())
                    {
                        game.SavedData.incrementEnergyLevel();
                        optionChanged = true;
                        SoundManager.playChangeOptionSound();
                    }
                    else
                    {
                        SoundManager.playNotAllowedSound();
                    }
                }
            }
            else if (iss.wasB())
            {
                game.moveToScreen("MainMenu");
            }
            else if (iss.wasX())
            {
                // In trial mode the save is refused with a dialog message. Otherwise it happens
                // only when data is saveable and something has changed; X with nothing changed
                // does nothing and plays no sound.
                if (Guide.IsTrialMode)
                {
                    trialDialog = game.DialogMessages.addMessageAtStart("Cannot save options in trial mode", null, DialogType.Continue);
                    SoundManager.playNotAllowedSound();
                }
                else if (game.isDataSaveable() && optionChanged)
                {
                    SoundManager.playChimeSound();
                    game.saveSavedData();
                    optionChanged = false;
                }
            }
            else if (iss.wasY())
            {
                game.showMarketPlace();
            }
            else if (iss.wasUpKDLR(gameTime))
            {
                // The selection wraps at both ends: up from Music goes to Energy, and down from
                // Energy goes to Music. For example, up from SFX lands on Music.
                if (optionMenuOption != OptionMenuOption.Music)
                {
                    optionMenuOption--;
                }
                else
                {
                    optionMenuOption = OptionMenuOption.Energy;
                }
                SoundManager.playChangeOptionSound();
            }
            else if (iss.wasDownKDLR(gameTime))
            {
                if (optionMenuOption != OptionMenuOption.Energy)
                {
                    optionMenuOption++;
                }
                else
                {
                    optionMenuOption = OptionMenuOption.Music;
                }
                SoundManager.playChangeOptionSound();
            }
        }


        public override void draw(GameTime gameTime, SpriteBatch spriteBatch, int offset)
        {
            // Reloading the gauges here means level changes made in update show on the next draw,
            // without update touching the gauges.
            setOptionLevels();
            int cx = game.CentreX + offset;
            game.drawLogo(cx, LaserLogicGame.SAFE_Y - 15);

            game.drawTrialLogoIfTrial(gameTime, offset);

            if (game.Player != null)
            {
                game.Player.draw(spriteBatch, game.GamerFont, cx + Player.PLAYER_FROM_CENTRE_X, Player.PLAYER_Y);
            }

            int guiX = LaserLogicGame.SAFE_X + 209 + offset;
            int guiY = LaserLogicGame.SAFE_Y + 160;

            int cursorY = 0;
            // The panel starts 51 pixels left of and 46 pixels above the first gauge, and spans
            // 20×24 tiles, which is 320×384 pixels at the 16-pixel tile size.
            DrawHelper.drawBorderSquares(spriteBatch, guiX - 51,
                                         guiY - 46, 20, 24,
                                         Background.T2DBackground);
            egMusic.draw(spriteBatch, guiX, guiY, optionMenuOption == OptionMenuOption.Music, game);
            // cursorY records the y of whichever gauge is selected, and the cursor is drawn at a
            // fixed offset from that y after all three gauges.
            if (optionMenuOption == OptionMenuOption.Music) cursorY = guiY;
            guiY += Y_GAP;
            egSFX.draw(spriteBatch, guiX, guiY, optionMenuOption == OptionMenuOption.SFX, game);
            if (optionMenuOption == OptionMenuOption.SFX) cursorY = guiY;
            guiY += Y_GAP;
            egEnergy.draw(spriteBatch, guiX, guiY, optionMenuOption == OptionMenuOption.Energy, game);
            if (optionMenuOption == OptionMenuOption.Energy) cursorY = guiY;
            guiY += Y_GAP;

            spriteBatch.Draw(game.T2DCursorPoint[0], new Vector2(guiX + 166, cursorY + 23), Color.White);

            guiX = game.InfoAreaLeftX + offset;
            guiY = LaserLogicGame.SAFE_Y + 140;
            // The info column has up to three text lines, then Save, then Main Menu, each 50
            // pixels below the last. The position advances even when a line is empty, so Save and
            // Main Menu keep fixed places.
            string s1 = null, s2 = null, s3 = null;
            if (optionMenuOption == OptionMenuOption.Music)
            {
                s1 = "Change Music";
                s2 = "Volume Level";
            }
            if (optionMenuOption == OptionMenuOption.SFX)
            {
                s1 = "Change Volume Level";
                s2 = "for Sound Effects";
            }
            if (optionMenuOption == OptionMenuOption.Energy)
            {
                s1 = "Change Amount of";
                s2 = "Hint Energy for";
                s3 = "Generated Puzzles";
            }
            if (s1 != null)
            {
                // The first line shows both D-pad icons: the left one is drawn with empty text 54
                // pixels to the left, and the right one comes before s1. The null-button calls for
                // s2 and s3 keep the same 50-pixel indent.
                DrawHelper.drawButtonString(spriteBatch, game.Font, game.T2DButtonDPadLeft, "", guiX - 54, guiY, Color.White);
                DrawHelper.drawButtonString(spriteBatch, game.Font, game.T2DButtonDPadRight, s1, guiX, guiY, Color.White);
            }
            guiY += 50;
            if (s2 != null)
            {
                DrawHelper.drawButtonString(spriteBatch, game.Font, null, s2, guiX, guiY, Color.White);
            }
            guiY += 50;
            if (s3 != null)
            {
                DrawHelper.drawButtonString(spriteBatch, game.Font, null, s3, guiX, guiY, Color.White);
            }
            guiY += 50;
            // Uses the same saveable-and-changed condition that update checks for X outside trial
            // mode.
            if (game.isDataSaveable() && optionChanged)
            {
                DrawHelper.drawButtonString(spriteBatch, game.Font, game.T2DButtonX, "Save", guiX, guiY, Color.White);
            }
            guiY += 50;
            DrawHelper.drawButtonString(spriteBatch, game.Font, game.T2DButtonB, "Main Menu", guiX, guiY, Color.White);
        }

        public override void resetScreen()
        {
        }

        public void setOptionLevels()
        {
            // Copies each saved level into its gauge. draw calls this on every frame.
            egMusic.setGaugeEnergyLevel(game.SavedData.musicLevel, true);
            egSFX.setGaugeEnergyLevel(game.SavedData.soundEffectsLevel, true);
            egEnergy.setGaugeEnergyLevel(game.SavedData.energyLevel, true);
        }

    }
}
