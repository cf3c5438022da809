/*
 * Moves a value linearly from a first int to a second over a set number of milliseconds, driven by
 * the elapsed game time passed to update. Both constructors call reset, which can also restart a
 * run later, and the state properties report whether the value is at the start, moving or done. In
 * looping mode the value never completes but wraps back to the first int each period.
 */
using Microsoft.Xna.Framework;

namespace LaserLogic {
    class ChangeFirstIntToSecondInt {

        private int firstInt;
        private int secondInt;
        private int distance;
        private double current;
        private StateChangeFirstToSecond state;
        private int timePeriodMS;
        private double timeTakenMS;
        private bool looping;
        

        public ChangeFirstIntToSecondInt(int int1, int int2, int durationMS) {
            reset(int1, int2, durationMS, false);               
        }

        public ChangeFirstIntToSecondInt(int int1, int int2, int durationMS, bool doLoop) {
            reset(int1, int2, durationMS, doLoop);   
        }


        public int FirstInt {
            get { return firstInt; }
        }

        public int SecondInt {
            get { return secondInt; }
        }

        public int Current {
            // The cast truncates toward zero, so a value of 49.9 reads as 49.
            get { return (int) current; }
        }

        public bool NotStarted {
            get { return state == StateChangeFirstToSecond.At_First;}
        }

        public bool Moving {
            get { return state == StateChangeFirstToSecond.Between_First_and_Second; }
        }

        public bool Complete {
            get { return state == StateChangeFirstToSecond.At_Second; }
        }

        public bool Looping {
            get { return looping; }
        }

        public void reset(int int1, int int2, int durationMS, bool doLoop) {
            this.firstInt = int1;
            this.secondInt = int2;
            this.timePeriodMS = durationMS;
            this.looping = doLoop;

            // The value starts exactly at the first int with no time elapsed; distance is signed,
            // so a second int below the first makes the value count down.
            this.current = firstInt;
            this.state = StateChangeFirstToSecond.At_First;
            this.timeTakenMS = 0;
            this.distance = secondInt - firstInt;
        }

        
        public void update(GameTime gameTime) {

            if (Complete && !looping) {
                return;
            }
            timeTakenMS += gameTime.ElapsedGameTime.TotalMilliseconds;

            // Example: from 0 to 100 over 500 ms, after 250 ms current is 50; once total time
            // passes 500 ms without looping, current snaps to exactly 100 and later calls return
            // early.
            if (timeTakenMS > timePeriodMS && !looping) {
                state = StateChangeFirstToSecond.At_Second;
                current = secondInt;
                return;
            }

            state = StateChangeFirstToSecond.Between_First_and_Second;

            // Looping removes whole periods so the proportion stays between 0 and 1: at 600 ms
            // into a 500 ms period the value restarts 100 ms in, 20% of the way.
            while (timeTakenMS > timePeriodMS) {
                timeTakenMS -= timePeriodMS;
            }

            double proportion = timeTakenMS / timePeriodMS;
            current = firstInt + distance * proportion;
        }             
    }
}
