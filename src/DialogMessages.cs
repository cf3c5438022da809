/*
 * Keeps an ordered queue of dialog messages, of which only the front entry is drawn and answered.
 * Callers add a message at the end, or at the start to put it ahead of the one showing. They keep
 * the returned DialogMessage and poll its DialogResult. Each update reads input only from the pads
 * the front message lists, sets that message's result by its DialogType, and takes it off the
 * queue so the next message comes forward. drawNextMessage draws that same front entry, passing it
 * the game given at construction.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace LaserLogic {
    public enum DialogType {
        NoInput,
        Continue,
        YesNo,
        PuzzlePause,
        QuickHelp1,
        QuickHelp2,
        QuickHelp3,
        QuickHelp4,
        TutorialOrHelp,
        OK,
    }

    public enum DialogResult {
        AwaitingInput,
        Yes,
        No,
        ResetPuzzle,
        HelpScreens,
        AbortPuzzle,
        ResumePuzzle,
        Tutorial,
        Help
    }

    public class DialogMessages {
        private LaserLogicGame game;
        /// <summary>
        /// The order here is display order. Index 0 is the message being shown and answered.
        /// </summary>
        private List<DialogMessage> messagesToShow = new List<DialogMessage>();

        public DialogMessages(LaserLogicGame g) {
            this.game = g;
        }

        // Add a Message and return it to the caller so it can poll for the result
        public DialogMessage addMessageAtEnd(string line1, string line2, DialogType dt) {
            DialogMessage dm = new DialogMessage(line1, line2, dt);
            this.messagesToShow.Add(dm);
            return dm;
        }

        public DialogMessage addMessageAtEnd(string line1, string line2, DialogType dt, Sound s) {
            DialogMessage dm = new DialogMessage(line1, line2, dt, s);
            this.messagesToShow.Add(dm);
            return dm;
        }

        /// <summary>
        /// Inserting at index 0 makes this message the next one shown and answered, ahead of any
        /// message already on screen. The one it displaces comes back to the front once this one is
        /// removed.
        /// </summary>
        public DialogMessage addMessageAtStart(string line1, string line2, DialogType dt) {
            DialogMessage dm = new DialogMessage(line1, line2, dt);
            this.messagesToShow.Insert(0, dm);
            return dm;
        }

        public DialogMessage addMessageAtStart(string line1, string line2, DialogType dt, Sound s) {
            DialogMessage dm = new DialogMessage(line1, line2, dt, s);
            this.messagesToShow.Insert(0, dm);
            return dm;
        }

        /// <summary>
        /// pads goes to the DialogMessage constructor; update reads the answering pads back from
        /// the message's PadIndexes.
        /// </summary>
        public DialogMessage addMessageAtStart(string line1, string line2, DialogType dt, Sound s, int[] pads) {
            DialogMessage dm = new DialogMessage(line1, line2, dt, s, pads);
            this.messagesToShow.Insert(0, dm);
            return dm;
        }

        /// <summary>
        /// Removes only the first matching entry, wherever it sits in the queue. This method and
        /// clearAllMessages are the only ways out for messages whose type has no branch in update.
        /// </summary>
        public void removeMessage(DialogMessage dm) {
            this.messagesToShow.Remove(dm);
        }

        public void clearAllMessages() {
            this.messagesToShow.Clear();
        }

        public bool isMessageToShow() {
            return messagesToShow.Count > 0;
        }

        /// <summary>
        /// Needs at least one queued message, because the front entry is read without a check and
        /// indexing an empty list throws; callers check isMessageToShow first. At most one branch
        /// runs per call, and within a branch the earlier test wins, so if both A and B are
        /// reported, A answers a YesNo dialog. NoInput and OK have no branch, so update never
        /// answers or removes them.
        /// </summary>
        public void update(GameTime gameTime, InputStates iss) {
            DialogMessage dm = messagesToShow[0];
            int[] p = dm.PadIndexes;
            if (dm.DialogType == DialogType.Continue) {
                if (iss.wasA(p)) {
                    dm.DialogResult = DialogResult.Yes;
                    clearMessage(dm);
                    SoundManager.playSelectSound();
                }
            } else if (dm.DialogType == DialogType.YesNo) {
                if (iss.wasA(p)) {
                    dm.DialogResult = DialogResult.Yes;
                    clearMessage(dm);
                    SoundManager.playSelectSound();
                } else if (iss.wasB(p)) {
                    dm.DialogResult = DialogResult.No;
                    clearMessage(dm);
                    SoundManager.playSelectSound();
                }
            } else if (dm.DialogType == DialogType.PuzzlePause) {
                // Only the resume answer plays the select sound here; the help, reset and abort
                // answers remove the message silently.
                if (iss.wasA(p)) {
                    dm.DialogResult = DialogResult.HelpScreens;
                    clearMessage(dm);
                } else if (iss.wasB(p) || iss.wasStart(p)) {
                    dm.DialogResult = DialogResult.ResumePuzzle;
                    clearMessage(dm);
                    SoundManager.playSelectSound();
                } else if (iss.wasY(p)) {
                    dm.DialogResult = DialogResult.ResetPuzzle;
                    clearMessage(dm);
                } else if (iss.wasBack(p)) {
                    dm.DialogResult = DialogResult.AbortPuzzle;
                    clearMessage(dm);
                }
            } else if (dm.DialogType == DialogType.QuickHelp1) {
                if (iss.wasA(p)) {
                    dm.DialogResult = DialogResult.Yes;
                    clearMessage(dm);
                    SoundManager.playSelectSound();
                }
            } else if (dm.DialogType == DialogType.QuickHelp2) {
                if (iss.wasA(p)) {
                    dm.DialogResult = DialogResult.Yes;
                    clearMessage(dm);
                    SoundManager.playSelectSound();
                }
            } else if (dm.DialogType == DialogType.QuickHelp3) {
                if (iss.wasA(p)) {
                    dm.DialogResult = DialogResult.Yes;
                    clearMessage(dm);
                    SoundManager.playSelectSound();
                }
            } else if (dm.DialogType == DialogType.QuickHelp4) {
                if (iss.wasA(p)) {
                    dm.DialogResult = DialogResult.Yes;
                    clearMessage(dm);
                    SoundManager.playSelectSound();
                }
            } else if (dm.DialogType == DialogType.TutorialOrHelp) {
                // A asks for help, X for the tutorial, and B declines with No.
                if (iss.wasA(p)) {
                    dm.DialogResult = DialogResult.Help;
                    clearMessage(dm);
                    SoundManager.playSelectSound();
                } else if (iss.wasB(p)) {
                    dm.DialogResult = DialogResult.No;
                    clearMessage(dm);
                    SoundManager.playSelectSound();
                } else if (iss.wasX(p)) {
                    dm.DialogResult = DialogResult.Tutorial;
                    clearMessage(dm);
                    SoundManager.playSelectSound();
                }
            }   
        }

        /// <summary>
        /// Returns without drawing when the queue is empty. Otherwise it draws only the front
        /// message and leaves the rest waiting.
        /// </summary>
        public void drawNextMessage(SpriteBatch spriteBatch) {
            if (messagesToShow.Count == 0) {
                return;
            }

            DialogMessage dm = this.messagesToShow[0];
            dm.draw(spriteBatch, game);
        }

        /// <summary>
        /// Removes the front entry instead of searching for dm. update only ever passes the front
        /// message, so the two are the same.
        /// </summary>
        private void clearMessage(DialogMessage dm) {
            this.messagesToShow.RemoveAt(0);
        }
    }
}
