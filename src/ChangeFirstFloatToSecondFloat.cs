/*
 * Moves a float in a straight line from a start value to an end value over a set number of
 * milliseconds. Each update call adds that frame's elapsed game time. The state enum reports
 * whether the value has not moved yet, is between the two ends, or has reached the end. In looping
 * mode the elapsed time wraps around the period, so the value restarts from the first float and
 * the At_Second state is never reached. Both constructors go through reset, which sets every
 * field.
 */
using System;
using Microsoft.Xna.Framework;

namespace LaserLogic {
    public enum StateChangeFirstToSecond {
        At_First,
        Between_First_and_Second,
        At_Second
    }

    class ChangeFirstFloatToSecondFloat {
        private float firstFloat;
        private float secondFloat;
        /// <summary>
        /// Cached as secondFloat - firstFloat in reset, so update only has to scale it by the
        /// fraction of time passed.
        /// </summary>
        private float distance;
        private double current;
        private StateChangeFirstToSecond state;
        private int timePeriodMS;
        /// <summary>
        /// Milliseconds gathered since reset. In looping mode the wrap in update keeps this within
        /// one period.
        /// </summary>
        private double timeTakenMS;
        private Boolean looping;

        public ChangeFirstFloatToSecondFloat(float float1, float float2, int durationMS) {
            this.reset(float1, float2, durationMS, false);
        }

        public ChangeFirstFloatToSecondFloat(float float1, float float2, int durationMS, Boolean doLoop) {
            this.reset(float1, float2, durationMS, doLoop);
        }

        public float FirstFloat {
            get { return firstFloat; }
        }

        public float SecondFloat {
            get { return secondFloat; }
        }

        public float Current {
            get { return (float)this.current; }
        }

        public Boolean NotStarted {
            get { return state == StateChangeFirstToSecond.At_First; }
        }

        public Boolean Moving {
            get { return state == StateChangeFirstToSecond.Between_First_and_Second; }
        }

        public Boolean Complete {
            get { return state == StateChangeFirstToSecond.At_Second; }
        }

        public Boolean Looping {
            get { return looping; }
        }

        /// <summary>
        /// Returns everything to the start: current goes back to float1, state to At_First and
        /// elapsed time to zero. NotStarted stays true until the next update.
        /// </summary>
        public void reset(float float1, float float2, int durationMS, Boolean doLoop) {
            this.firstFloat = float1;
            this.secondFloat = float2;
            this.timePeriodMS = durationMS;
            this.looping = doLoop;
            this.current = this.firstFloat;
            this.state = StateChangeFirstToSecond.At_First;
            this.timeTakenMS = 0;
            this.distance = secondFloat - firstFloat;
        }

        public void update(GameTime gameTime) {
            // Once a one-shot change has finished, further updates leave Current at secondFloat.
            if ((this.Complete) && (!looping)) {
                return;
            }
            this.timeTakenMS += gameTime.ElapsedGameTime.TotalMilliseconds;
            // Only a strict overshoot finishes a one-shot change. At exactly the period the code
            // falls through: Current equals secondFloat but the state is still
            // Between_First_and_Second, and a later update with time elapsed completes it.
            if ((this.timeTakenMS > this.timePeriodMS) && (!looping)) {
                this.state = StateChangeFirstToSecond.At_Second;
                this.current = this.secondFloat;
                return;
            }
            this.state = StateChangeFirstToSecond.Between_First_and_Second;
            // Only looping reaches here past the period. Whole periods are subtracted so the
            // remaining time lies inside one period; with a 1000 ms period, 2250 ms taken becomes
            // 250 ms.
            while (this.timeTakenMS > this.timePeriodMS) {
                this.timeTakenMS -= this.timePeriodMS;
            }
            // Example: with float1 = 0, float2 = 10 and 1000 ms, 250 ms taken gives percentTaken
            // 0.25 and Current 2.5.
            double percentTaken = this.timeTakenMS / (double)this.timePeriodMS;
            this.current = this.firstFloat + (this.distance * percentTaken);
        }
    }
}
