/*
 * A read-only pairing of a NumberClue with a NumberClueSelection, set once in the constructor and
 * exposed as NC and NCS.
 */
namespace LaserLogic {
    public class NumberClueAndDirection {
        private NumberClue          my_nc;
        private NumberClueSelection my_ncs;

        public NumberClueAndDirection(NumberClue nc, NumberClueSelection ncs) {
            my_nc  = nc;
            my_ncs = ncs;
        }

        public NumberClue NC {
            get { return my_nc; }
        }

        public NumberClueSelection NCS {
            get { return my_ncs; }
        }
    } // class NumberClueAndDirection
} // namespace LaserLogic
