namespace LaserLogic
{
    /// <summary>
    /// Indexes of the letter textures used by AnimateWord
    /// </summary>
    public static class Letters
    {
        public const int A = 0;
        public const int D = 1;
        public const int E = 2;
        public const int ELLIPSES = 3;
        public const int G = 4;
        public const int I = 5;
        public const int L = 6;
        public const int N = 7;
        public const int O = 8;
        public const int P = 9;
        public const int R = 10;
        public const int S = 11;
        public const int T = 12;
        /// <summary>
        /// One past the highest index (T = 12). A new letter must take the next index and raise
        /// this count.
        /// </summary>
        public const int N_LETTERS = 13;

        /// <summary>
        /// Not a letter: a space that is skipped when drawing
        /// </summary>
        public const int GAP = -1;
    }
}
