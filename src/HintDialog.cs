using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LaserLogic
{
	/// <summary>
	/// A dialog for a hint
	/// </summary>
	internal class HintDialog
	{
        /// <summary>
        /// To be rendered internal dialog width, always this
        /// </summary>
        public static int DIALOG_INTERNAL_WIDTH = 392;

        /// <summary>
        /// Current dialog state
        /// </summary>
        static StateHintDialog dialogState = StateHintDialog.NoHint;

        /// <summary>
        /// Texture for dialog
        /// </summary>
        static Texture2D t2dWhite = null;
        /// <summary>
        /// Top and bottom caps sit either side of a stack of middle pieces.
        /// </summary>
        static Texture2D t2dDialogTop = null;
        static Texture2D t2dDialogMiddle = null;
        static Texture2D t2dDialogBottom = null;

        /// <summary>
        /// Current hint showing
        /// </summary>
        static Texture2D t2dHintCurrent = null;

        /// <summary>
        /// Height of current hint text
        /// </summary>
        static int hintHeight = 0;

        /// <summary>
        /// Next hint to show (if any)
        /// </summary>
        static Hint nextHint = null;

        /// <summary>
        /// How much (of hint) we're showing today
        /// </summary>
        static int heightToShow = 0;

        /// <summary>
        /// How much top we've shown (all or nothing)
        /// </summary>
        static int topToShow = 0;

        /// <summary>
        /// How much bottom we've shown
        /// </summary>
        static int bottomToShow = 0;

        /// <summary>
        /// Cost to pay for this hint
        /// </summary>
        static int yCostA = -1;
        static int yCostX = -1;

        /// <summary>
        /// Load textures
        /// </summary>
		public static void loadContent(ContentManager Content, Texture2D w)
		{
            // White texture
            t2dWhite = w;

            // Hint details, top and bottom are half
            t2dDialogTop = Content.Load<Texture2D>("hint\\dialogue-top");
            t2dDialogMiddle = Content.Load<Texture2D>("hint\\dialogue-middle");
            t2dDialogBottom = Content.Load<Texture2D>("hint\\dialogue-bottom");
        }

        /// <summary>
        /// Set next hint to render
        /// </summary>
        public static void setNextHint(Hint h)
        {
            // Active ending if nothing next hint
            if (h == null)
            {
                // Allow ending the dialog
                if ((dialogState == StateHintDialog.HintComingIn) ||
                    (dialogState == StateHintDialog.HintShowing))
                {
                    // With no next hint, a dialog that is shown or coming in slides out. One
                    // already going out or gone is left as is.
                    dialogState = StateHintDialog.HintGoingOut;
                }

                // Set no hint
                nextHint = null;
                return;
            }

            // Set next hint
            nextHint = h;

            // And jig now if dialog oversets
            if ((dialogState == StateHintDialog.HintComingIn) ||
                (dialogState == StateHintDialog.HintShowing))
            {
                // A new hint sends the current dialog out first, and the new hint is rendered only
                // after the state reaches HintGone. A dialog already going out simply keeps going.
                dialogState = StateHintDialog.HintGoingOut;
            }
        }

        /// <summary>
        /// Renders the hint the dialog wants to render if it doesn't
        /// have one in prospect
        /// </summary>
        public static void renderHintIfRequired(SpriteBatch spriteBatch,
                                                LaserLogicGame game)
        {
            // Dialog makes hint already or we need to now
            if ((dialogState != StateHintDialog.HintGone) && 
                (dialogState != StateHintDialog.NoHint))
            {
                // The render target is also the texture being drawn, so it is rewritten only once
                // no dialog is on screen. Otherwise the visible dialog would change mid-slide.
                return;
            }

            // Nothing to do if nothing next hint
            if (nextHint == null)
            {
                // Nothing is queued after the last dialog left, so draw stops from here.
                dialogState = StateHintDialog.NoHint;
                return;
            }

            // To render
            GraphicsDevice gd = spriteBatch.GraphicsDevice;

            // Get the hint message strings
            string[] s = nextHint.hintString();
            string thank = "Thanks for the hint";

            // Get A and X help messages, with respect to energy left
            string messageA = null;
            // The A and X rows appear only when energy covers their cost, so the layout depends on
            // energy at render time.
            if (game.Player.EnergyGauge.EnergyLevel >= Hint.COST_SELECT_A)
            {
                messageA = nextHint.aHelpString();
            }

            string messageX = null;
            if (game.Player.EnergyGauge.EnergyLevel >= Hint.COST_SELECT_X)
            {
                messageX = nextHint.xHelpString();
            }

            // Render target
            RenderTarget2D RT2DHintDialog = game.RT2DHintDialog;
            gd.SetRenderTarget(RT2DHintDialog);
            // Cleared to transparent so that only the text and icons cover the dialog texture
            // behind.
            gd.Clear(Color.Transparent);

            // Final image
            spriteBatch.Begin();
            int y = 0;
            // Reset so that cost digits from a previous hint are not drawn against rows that no
            // longer exist.
            yCostA = -1;
            yCostX = -1;

            // Draw the main string
            if (s != null)
            {
                for (int i = 0; i < s.Length; i++)
                {
                    string st = s[i];
                    spriteBatch.DrawString(game.Font,
                                           st,
                                           new Vector2(0, y),
                                           Color.White);
                    // Each hint line takes 44 pixels. An 8 pixel gap follows before the button
                    // rows, which are 50 high to match the 50x50 icons.
                    y += 44;
                }
            }
            y += 8;

            // Draw A string
            if (messageA != null)
            {
                // Draw
                DrawHelper.drawButtonString(spriteBatch, game.Font,
                                            game.T2DButtonA, messageA, 0, y,
                                            Color.White);
                // This offset is within the render target; draw adds the text position to it.
                yCostA = y;
                y += 50;
            }

            // Draw X string
            if (messageX != null)
            {
                // Draw
                DrawHelper.drawButtonString(spriteBatch, game.Font,
                                            game.T2DButtonX, messageX, 0, y,
                                            Color.White);

                yCostX = y;
                y += 50;
            }

            // From B if we haven't rendered thanks
            if (thank != null)
            {
                DrawHelper.drawButtonString(spriteBatch, game.Font,
                                            game.T2DButtonB, thank, 0, y,
                                            Color.White);
                y += 50;
            }

            spriteBatch.End();
            // Switch back to the back buffer before the caller goes on drawing.
            gd.SetRenderTarget(null);

            // Set the current item
            t2dHintCurrent = RT2DHintDialog;
            // This is the full rendered height; update grows heightToShow up to it. nextHint is
            // cleared below so the same hint is not rendered again.
            hintHeight = y;

            // Set state
            dialogState = StateHintDialog.HintComingIn;

            // End
            nextHint = null;
        } // renderHintIfRequired

        /// <summary>
        /// Reset
        /// </summary>
        public static void reset()
        {
            // Reset state and hint
            dialogState = StateHintDialog.NoHint;
            nextHint = null;
        }

        /// <summary>
        /// Update
        /// 
        /// Slides in the dialog then if there's a dialog to show makes it
        /// If there's a dialog to go out starts going out
        /// </summary>
        public static void update()
        {
            if (dialogState == StateHintDialog.NoHint)
            {
                return;
            }

            // Could be a timer, but meh
            int increment = 8;

            if (dialogState == StateHintDialog.HintComingIn)
            {
                // Coming in opens the bottom, then the top, then the text body, 8 pixels per
                // update; going out reverses that order. A 250 pixel body takes 32 updates to
                // open.
                if (bottomToShow < t2dDialogBottom.Height)
                {
                    bottomToShow += increment;

                    if (bottomToShow > t2dDialogBottom.Height)
                    {
                        bottomToShow = t2dDialogBottom.Height;
                    }
                }
                else if (topToShow < t2dDialogTop.Height)
                {
                    topToShow += increment;

                    if (topToShow > t2dDialogTop.Height)
                    {
                        topToShow = t2dDialogTop.Height;
                    }
                }
                else
                {
                    heightToShow += increment;

                    if (heightToShow >= hintHeight)
                    {
                        heightToShow = hintHeight;
                        dialogState = StateHintDialog.HintShowing;
                    }
                }
                return;
            }

            if (dialogState == StateHintDialog.HintShowing)
            {
                return;
            }

            if (dialogState == StateHintDialog.HintGoingOut)
            {
                if (heightToShow > 0)
                {
                    heightToShow -= increment;
                    if (heightToShow <= 0)
                    {
                        heightToShow = 0;
                    }
                }
                else if (topToShow > 0)
                {
                    topToShow -= increment;
                    if (topToShow <= 0)
                    {
                        topToShow = 0;
                    }
                }
                else
                {
                    bottomToShow -= increment;
                    if (bottomToShow <= 0)
                    {
                        bottomToShow = 0;
                        // Only a full close reaches HintGone, the point where renderHintIfRequired
                        // may render the next hint.
                        dialogState = StateHintDialog.HintGone;
                    }
                }
                return;
            }
        } // update

        /// <summary>
        /// Draw dialog
        /// </summary>
        public static void draw(SpriteBatch spriteBatch,
                                GameTime gameTime, LaserLogicGame game,
                                int offset)
        {
            // No draw waiting to be made
            if (dialogState == StateHintDialog.NoHint)
            {
                return;
            }

            // Draw the dialog
            int centreX = game.InfoAreaCentreX;
            // middleY starts at the bottom of the middle section and moves up as pieces are
            // stacked.
            int middleY = LaserLogicGame.SAFE_Y + 380;

            // Draw bottom
            DrawHelper.drawBottomSlice(spriteBatch, t2dDialogBottom,
                                       centreX - t2dDialogBottom.Width / 2,
                                       middleY,
                                       bottomToShow,
                                       Color.White);

            // One middle piece is drawn per 10 pixels of shown text, rounded down, so a
            // heightToShow of 95 gives 9 pieces.
            int middleCount = heightToShow / 10;
            for (int i = 0; i < middleCount; i++)
            {
                middleY -= t2dDialogMiddle.Height;
                spriteBatch.Draw(t2dDialogMiddle,
                                 new Vector2(centreX - t2dDialogMiddle.Width / 2,
                                             middleY),
                                 Color.White);
            }

            // Draw top
            DrawHelper.drawBottomSlice(spriteBatch, t2dDialogTop,
                                       centreX - t2dDialogTop.Width / 2,
                                       middleY - t2dDialogTop.Height,
                                       topToShow,
                                       Color.White);

            // Draw the text
            int x = game.InfoAreaLeftX + 14;
            // The top piece is also drawn with drawBottomSlice, so it reveals from its lower edge
            // upward. The text starts 5 pixels above the top of the stack and shows only its first
            // heightToShow rows.
            int y = middleY - 5;
            spriteBatch.Draw(t2dHintCurrent,
                             new Vector2(x, y),
                             new Rectangle(0, 0,
                                           DIALOG_INTERNAL_WIDTH, heightToShow),
                             Color.White);

            // Can draw the costs for A and X if required
            if (dialogState == StateHintDialog.HintShowing)
            {
                // Cost digits go 36 right and 8 up from each button row. They appear only once the
                // dialog is fully shown and energy is not infinite.
                int xc = 36;
                int yc = - 8;
                Color col = game.WhiteAlphaPulse1;

                // Can draw cost for A and X if we have a player and energy
                if ((game.Player != null) &&
                    (game.Player.EnergyGauge.EnergyLevel != SavedData.ENERGY_LEVEL_INFINITY))
                {
                    // -1 means that row was not drawn for this hint.
                    if (yCostA != -1)
                    {
                        spriteBatch.Draw(EnergyGauge.energyGaugeDigit(Hint.COST_SELECT_A),
                                         new Vector2(x + xc, y + yCostA + yc), col);
                    }

                    if (yCostX != -1)
                    {
                        spriteBatch.Draw(EnergyGauge.energyGaugeDigit(Hint.COST_SELECT_X),
                                         new Vector2(x + xc, y + yCostX + yc), col);
                    }
                }
            }
        } // draw
	} // /HintDialog
} // LaserLogic
