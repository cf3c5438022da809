/*
 * Drives the hint computer's display: a strip of symbol images scrolls left through a fixed
 * 119-pixel window next to a wipe-down effect. Three slots hold texture indices, with -1 meaning
 * empty, and their widths. Each update moves a window offset two pixels, drops the first slot once
 * it has scrolled past, and appends a new image when the queued widths no longer cover the window.
 * startAnimation and stopAnimation drive a three-state machine; stopping queues the flat image at
 * index 0 and settles once that image reaches the first slot. loadContent must run before any
 * other call.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace LaserLogic {
    class HintComputer {

        public static int PLAYER_TO_COMPUTER_X = -265;
        public static int PLAYER_TO_COMPUTER_Y = 14;

        private static Texture2D t2dWhite;
        private static Texture2D t2dDialogComputerFrame;
        private static Texture2D t2dDialogComputerBackground;
        private static Texture2D[] t2dDialogAnimations;
        private static Texture2D t2dEnergyGaugePipe;
        private static Texture2D t2dWipeDown;

        private static WipeDown wipedown;

        /// <summary>
        /// The slots form a queue read left to right: animation1 is drawn from windowX on, then
        /// slots 2 and 3 follow with no gap; an empty slot has width zero.
        /// </summary>
        private static int animation1 = 0;
        private static int animation2 = -1;        
        private static int animation3 = -1;

        private static int animation1Width = 0;
        private static int animation2Width = 0;
        private static int animation3Width = 0;

        /// <summary>
        /// Pixel offset into the first slot's image where the visible window begins.
        /// </summary>
        private static int windowX;        
        private static StateHintComputer state = StateHintComputer.Stopped;

        private static int WIDTH = 119;
        private static int DELTA = 2;

        public static void loadContent(ContentManager Content, Texture2D w) {
            t2dWhite = w;
            t2dDialogComputerFrame = Content.Load<Texture2D>("hint\\dialogue-computer-frame");
            t2dDialogComputerBackground = Content.Load<Texture2D>("hint\\dialogue-computer-background");
            t2dEnergyGaugePipe = Content.Load<Texture2D>("energygauge\\energygauge-computerpipe");
            t2dWipeDown = Content.Load<Texture2D>("hint\\computer-wipedown");

            // Index 0 is the flat image used when idle or stopping; indices 1 to 12 are the symbol
            // images picked at random while alive.
            t2dDialogAnimations = new Texture2D[13];
            t2dDialogAnimations[0] = Content.Load<Texture2D>("hint\\computeranimation-flat");
            t2dDialogAnimations[1] = Content.Load<Texture2D>("hint\\computeranimation-01");
            t2dDialogAnimations[2] = Content.Load<Texture2D>("hint\\computeranimation-02");
            t2dDialogAnimations[3] = Content.Load<Texture2D>("hint\\computeranimation-03");
            t2dDialogAnimations[4] = Content.Load<Texture2D>("hint\\computeranimation-04");
            t2dDialogAnimations[5] = Content.Load<Texture2D>("hint\\computeranimation-05");
            t2dDialogAnimations[6] = Content.Load<Texture2D>("hint\\computeranimation-06");
            t2dDialogAnimations[7] = Content.Load<Texture2D>("hint\\computeranimation-07");
            t2dDialogAnimations[8] = Content.Load<Texture2D>("hint\\computeranimation-08");
            t2dDialogAnimations[9] = Content.Load<Texture2D>("hint\\computeranimation-09");
            t2dDialogAnimations[10] = Content.Load<Texture2D>("hint\\computeranimation-10");
            t2dDialogAnimations[11] = Content.Load<Texture2D>("hint\\computeranimation-11");
            t2dDialogAnimations[12] = Content.Load<Texture2D>("hint\\computeranimation-12");

            wipedown = new WipeDown(t2dWipeDown);

            // The queue starts with only the flat image, so draw has a valid first slot before any
            // animation starts.
            animation1 = 0;
            animation1Width = animationWidth(animation1);

            animation2 = -1;
            animation2Width = 0;

            animation3 = -1;
            animation3Width = 0;        
        }

        public static void startWipeDown() {
            SoundManager.playCue(Sound.LaserDown);
            wipedown.start();
        }
        public static void startAnimation() {
            // Only a full stop resets the window; calling this while stopping just resumes. The
            // offset lines the window's right edge up with the end of the first image, so a
            // 150-pixel image gives windowX 31.
            if (state == StateHintComputer.Stopped) {
                windowX = animation1Width - WIDTH;
            }
            state = StateHintComputer.Alive;
        }
        
        public static void stopAnimation() {
            // Stopping is entered only from Alive; scrolling carries on until the flat image has
            // reached the first slot.
            if (state == StateHintComputer.Alive) {
                state = StateHintComputer.Stopping;
            }
        }

        public static void update() {
            wipedown.update();

            if (state != StateHintComputer.Stopped) {
                windowX += DELTA;

                // When the window start passes the end of the first image, every slot shifts left
                // by one and the window restarts at the left edge of the new first image.
                if (windowX > animation1Width) {
                    windowX = 0;
                    animation1 = animation2;
                    animation1Width = animation2Width;
                    animation2 = animation3;
                    animation2Width = animation3Width;
                    animation3 = -1;
                    animation3Width = 0;
                }

                // The sum minus windowX is how many pixels of queued image remain from the window
                // start; below 119 one image is appended per update, into the first empty slot.
                if (animation1Width + animation2Width + animation3Width - windowX < WIDTH) {
                    if (state == StateHintComputer.Stopping) {
                        addAnimation(0);
                    }
                    else {
                        // With 13 textures the argument is 11, and the result is shifted up by
                        // one, which keeps a non-negative result away from the flat image at index
                        // 0.
                        addAnimation(Puzzle.randomNumber(t2dDialogAnimations.Length - 2) + 1);
                    }
                }

                // The stop completes only once the flat image heads the queue.
                if (state == StateHintComputer.Stopping && animation1 == 0) {
                    state = StateHintComputer.Stopped; 
                }
            }
        }

        
        public static void draw(SpriteBatch spriteBatch,int x, int y) {
            //draw computer and symbols
            spriteBatch.Draw(t2dDialogComputerBackground, new Vector2(x, y), Color.White);
            // The wipe-down sits at the same x as the symbol strip, 19 pixels higher, drawn over
            // the background.
            wipedown.draw(spriteBatch, x + 58, y + 15);

            //draw symbols
            int drawnWidth = 0; //includes blank space drawn
            int widthToDraw = WIDTH;
            int animationX = x + 58;
            int animationY = y + 34;

            // The first slot is clipped from windowX on and to at most WIDTH pixels; later slots
            // start at their own left edge and take only what width remains. Example: a 150-wide
            // first image at windowX 100 gives 50 pixels, leaving 69 for the second.
            int subwidth = animation1Width - windowX;
            if (subwidth > widthToDraw) {
                subwidth = widthToDraw;
            }
            spriteBatch.Draw(t2dDialogAnimations[animation1], new Vector2(animationX, animationY), new Rectangle(windowX, 0, subwidth, t2dDialogAnimations[animation1].Height), Color.White);
            drawnWidth += subwidth;
            widthToDraw -= subwidth;

            if (widthToDraw > 0 && animation2 != -1) {
                subwidth = animation2Width;
                if (subwidth > widthToDraw) {
                    subwidth = widthToDraw;
                }
                spriteBatch.Draw(t2dDialogAnimations[animation2], new Vector2(animationX + drawnWidth, animationY), new Rectangle(0, 0, subwidth, t2dDialogAnimations[animation2].Height), Color.White);
                drawnWidth += subwidth;
                widthToDraw -= subwidth;

                if (widthToDraw > 0 && animation3 != -1) {
                    subwidth = animation3Width;
                    if (subwidth > widthToDraw) {
                        subwidth = widthToDraw;
                    }
                    spriteBatch.Draw(t2dDialogAnimations[animation3], new Vector2(animationX + drawnWidth, animationY), new Rectangle(0, 0, subwidth, t2dDialogAnimations[animation3].Height), Color.White);                    
                }
            }

            //draw computer line.
            spriteBatch.Draw(t2dDialogComputerFrame, new Vector2(x, y), Color.White);
            // The frame, drawn just before, and this pipe go over the strip; the pipe is placed 42
            // pixels inside the frame's right edge.
            spriteBatch.Draw(t2dEnergyGaugePipe, new Vector2(x + t2dDialogComputerFrame.Width - 42, y + 30), Color.White);
        }

        private static int animationWidth(int animation) {
            if (animation == -1) {
                return 0;
            }
            return t2dDialogAnimations[animation].Width;
        }

        private static void addAnimation(int animation) {
            // Fills the first empty slot; when all three are full the third is overwritten.
            if (animation1 == -1) {
                animation1 = animation;
                animation1Width = animationWidth(animation);
            } else if (animation2 == -1) {
                animation2 = animation;
                animation2Width = animationWidth(animation);
            } else { 
                animation3 = animation;
                animation3Width = animationWidth(animation);
            }
        }
    }
}
