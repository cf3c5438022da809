using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LaserLogic
{
    /// <summary>
    /// Animate a word into and out of view
    /// </summary>
    public class AnimateWord
    {
        /// <summary>
        /// Class variables
        /// </summary>
        static Texture2D t2dWhite = null;

        /// <summary>
        /// Array of textures for each letter
        /// </summary>
        static Texture2D[] t2dLetters = null;

        /// <summary>
        /// State of animation
        /// </summary>
        StateAnimateWord state;

        /// <summary>
        /// Array of letters, we'll index into the textures array
        /// </summary>
        int[] letters;

        /// <summary>
        /// Array of letters animations
        /// </summary>
        MoveFromA2B_WithAlpha[] letterMoves;

        /// <summary>
        /// Scale of blitted bitmap
        /// </summary>
        double scale;

        /// <summary>
        /// Letter width
        /// </summary>
        static int letterWidth;

        /// <summary>
        /// Draw letters whose animation has not started yet
        /// </summary>
        bool drawNotStarted;

        /// <summary>
        /// Construct based on theWord
        /// </summary>
        public AnimateWord(AnimateWordWord theWord, double the_scale)
        {
            // Set the scale
            scale = the_scale;
            // Set the letters
            if (theWord == AnimateWordWord.GENERATING)
            {
                // Each entry indexes t2dLetters. GAP has no texture and gets no move, but every
                // entry, gap included, takes one letter width of spacing.
                letters = new int[11];
                letters[0] = Letters.G;
                letters[1] = Letters.E;
                letters[2] = Letters.N;
                letters[3] = Letters.E;
                letters[4] = Letters.R;
                letters[5] = Letters.A;
                letters[6] = Letters.T;
                letters[7] = Letters.I;
                letters[8] = Letters.N;
                letters[9] = Letters.G;
                letters[10] = Letters.ELLIPSES;
            }
            else if (theWord == AnimateWordWord.LOADING)
            {
                letters = new int[8];
                letters[0] = Letters.L;
                letters[1] = Letters.O;
                letters[2] = Letters.A;
                letters[3] = Letters.D;
                letters[4] = Letters.I;
                letters[5] = Letters.N;
                letters[6] = Letters.G;
                letters[7] = Letters.ELLIPSES;
            }
            else if (theWord == AnimateWordWord.PRESS_START)
            {
                letters = new int[12];
                letters[0] = Letters.P;
                letters[1] = Letters.R;
                letters[2] = Letters.E;
                letters[3] = Letters.S;
                letters[4] = Letters.S;
                letters[5] = Letters.GAP;
                letters[6] = Letters.S;
                letters[7] = Letters.T;
                letters[8] = Letters.A;
                letters[9] = Letters.R;
                letters[10] = Letters.T;
                letters[11] = Letters.ELLIPSES;
            }

            // Create the animation moves
            letterMoves = new MoveFromA2B_WithAlpha[letters.Length];
            // GAP entries keep a null move, so update, draw and setAnimationMoves skip them while
            // still counting their slot.
            for (int i = 0; i < letterMoves.Length; i++)
            {
                if (letters[i] != Letters.GAP) 
                {
                    // Placeholder values; resetAnimation below sets the real start and end for
                    // every move.
                    letterMoves[i] = new MoveFromA2B_WithAlpha(0, 0, 0f,
                                                               0, 0, 0f,
                                                               0);
                }
            }

            // Sets up the in-phase. Each letter rises from 80 px below its place while alpha goes
            // from 0.4 to 1 over 180 ms. This reads letterWidth, so loadContent must run first;
            // otherwise letterWidth is 0 and every letter sits at x 0.
            resetAnimation();
        }

        /// <summary>
        /// Load content
        /// </summary>
        public static void loadContent(ContentManager Content, Texture2D w)
        {
            // Must run before any word is constructed, measured or drawn. Spacing for every letter
            // comes from the A texture's width, not from each letter's own texture.
            t2dWhite = w;

            // Sized to N_LETTERS so any letter id can index it. Only the letters used by the three
            // words get a texture, and GAP is never looked up.
            t2dLetters = new Texture2D[Letters.N_LETTERS];
            t2dLetters[Letters.A] =
                Content.Load<Texture2D>("letters\\alphabet-a");
            t2dLetters[Letters.D] =
                Content.Load<Texture2D>("letters\\alphabet-d");
            t2dLetters[Letters.E] =
                Content.Load<Texture2D>("letters\\alphabet-e");
            t2dLetters[Letters.ELLIPSES] =
                Content.Load<Texture2D>("letters\\alphabet-ellipses");
            t2dLetters[Letters.G] =
                Content.Load<Texture2D>("letters\\alphabet-g");
            t2dLetters[Letters.I] =
                Content.Load<Texture2D>("letters\\alphabet-i");
            t2dLetters[Letters.L] =
                Content.Load<Texture2D>("letters\\alphabet-l");
            t2dLetters[Letters.N] =
                Content.Load<Texture2D>("letters\\alphabet-n");
            t2dLetters[Letters.O] =
                Content.Load<Texture2D>("letters\\alphabet-o");
            t2dLetters[Letters.P] =
                Content.Load<Texture2D>("letters\\alphabet-p");
            t2dLetters[Letters.R] =
                Content.Load<Texture2D>("letters\\alphabet-r");
            t2dLetters[Letters.S] =
                Content.Load<Texture2D>("letters\\alphabet-s");
            t2dLetters[Letters.T] =
                Content.Load<Texture2D>("letters\\alphabet-t");

            // Set the letter size
            letterWidth = t2dLetters[Letters.A].Width;
        }

        /// <summary>
        /// Is the animation not started
        /// </summary>
        public bool NotStarted
        {
            get {
                // state stays At_Start for the whole in-phase and only changes once every letter
                // has arrived, so this is true until the word starts going out.
                return (state == StateAnimateWord.At_Start);
            }
        }

        /// <summary>
        /// Is the animation complete
        /// </summary>
        public bool Complete
        {
            get {
                return (state == StateAnimateWord.At_End);
            }
        }
        
        /// <summary>
        /// Get the width of the word
        /// </summary>
        public int Width
        {
            get
            {
                // Counts every slot, gap and ellipses included, at the A texture's width. E.g.
                // PRESS START has 12 slots; with letterWidth 40 and scale 0.5 this gives 240.
                return (int)(letters.Length * letterWidth * scale);
            }
        }

        /// <summary>
        /// Reset animation
        /// </summary>
        public void resetAnimation()
        {
            // Set the state
            state = StateAnimateWord.At_Start;

            // Set the up
            setAnimationMoves(0, 80, 0.4f,
                              0, 0, 1.0f,
                              180);

            // No draw of word not started
            drawNotStarted = false;
        }

        /// <summary>
        /// Update animation
        /// </summary>
        /// <param name="gameTime"></param>
        public void update(GameTime gameTime)
        {
            // Nothing to update if we've complete
            if (Complete)
            {
                // Once At_End nothing moves again until resetAnimation.
                return;
            }

            // Look for last active animation in letters
            bool allLettersComplete = true;
            // Only the first unfinished letter advances each frame, so letters animate one after
            // another rather than together. The frame that finishes the last letter still counts
            // as incomplete, so the phase change happens on the following update.
            for (int i = 0; i < letterMoves.Length; i++)
            {
                MoveFromA2B_WithAlpha ml = letterMoves[i];
                if (ml != null)
                {
                    if (!ml.Complete)
                    {
                        allLettersComplete = false;
                        ml.update(gameTime);
                        break;
                    }
                }
            }

            // Animation complete
            if (allLettersComplete)
            {
                // Animation completely ended
                if (state == StateAnimateWord.Animating_Out)
                {
                    // The second pass over the letters has finished, so the word has gone out.
                    state = StateAnimateWord.At_End;
                    return;
                }

                // Finished going in, set going out
                state = StateAnimateWord.Animating_Out;

                // Set animation up to go out of view
                setAnimationMoves(0, 0, 1.0f,
                                  0, -10, 0.0f,
                                  50);

                // Don't miss one out
                drawNotStarted = true;
                // The out-phase has been set up. Letters rise 10 px and fade from 1 to 0 over 50
                // ms each, again one at a time. drawNotStarted keeps the waiting letters visible
                // instead of hiding them.
                return;
            }
        }

        /// <summary>
        /// Draw the word
        /// </summary>
        public void draw(SpriteBatch spriteBatch, int x, int y)
        {
            // Loop drawing letters
            Texture2D t2d;
            // x and y are the word's top-left corner; each letter is drawn at its move's offset
            // from there, scaled by its own texture size.
            for (int i = 0; i < letterMoves.Length; i++)
            {
                // Get scaled position etch
                MoveFromA2B_WithAlpha ml = letterMoves[i];

                // Only draw letter movements (dunno why)
                if (ml != null)
                {
                    // Don't render letters not shown
                    if (!drawNotStarted && ml.NotStarted)
                    {
                        // In the in-phase, letters not yet reached are hidden so the word appears
                        // letter by letter.
                        continue;
                    }

                    // Get the letter id
                    int id = letters[i];

                    // Skip gap
                    if (id == Letters.GAP)
                    {
                        continue;
                    }

                    // Get the letter to draw
                    t2d = t2dLetters[id];

                    // Can draw this letter
                    spriteBatch.Draw(t2d, new Rectangle(x + ml.X,
                                                        y + ml.Y,
                                                        (int)(t2d.Width * scale),
                                                        (int)(t2d.Height * scale)),
                                     Color.White * ml.Alpha);

                } // Only render letter moves (dunno why)
            }
        }

        /// <summary>
        /// Set the animation moves
        /// </summary>
        public void setAnimationMoves(int x1, int y1, float alpha1,
                                      int x2, int y2, float alpha2,
                                      int ms)
        {
            // Loop stowing the animation positions
            for (int i = 0; i < letterMoves.Length; i++)
            {
                // x1 advances for every slot, gaps included, so letter i starts at i * letterWidth
                // * scale. E.g. 40 px wide at scale 0.5 puts letter 3 at x 60.
                MoveFromA2B_WithAlpha ml = letterMoves[i];
                if (ml != null)
                {
                    // Reset the position
                    ml.reset(x1, y1, alpha1,
                             x1, y2, alpha2,
                             ms, false);
                }

                // Move accross for next letter
                x1 += (int)(letterWidth * scale);
            }
        }
    } // AnimateWord
} // LaserLogic
