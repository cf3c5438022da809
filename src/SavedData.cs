namespace LaserLogic
{
    /// <summary>
    /// The options and user profile data that will be saved
    /// </summary>
    public class SavedData
    {
        // Limits for the music, SFX and energy levels
        private static int MUSIC_LEVEL_MIN = 0;
        private static int MUSIC_LEVEL_MAX = 10;
        private static int SOUNDFX_LEVEL_MIN = 0;
        private static int SOUNDFX_LEVEL_MAX = 10;
        private static int ENERGY_LEVEL_MIN = 0;
        public static int ENERGY_LEVEL_MAX = 100;
        public static int ENERGY_LEVEL_INFINITY = 1000;
        /// <summary>
        /// Energy moves in steps of this size between the minimum and the maximum. The infinity
        /// value is a separate setting above the maximum, not part of that range.
        /// </summary>
        private static int ENERGY_LEVEL_DELTA = 10;

        // Music, SFX and energy levels
        public int musicLevel = 8;
        public int soundEffectsLevel = 8;
        /// <summary>
        /// New data starts at the maximum finite energy, not at infinity.
        /// </summary>
        public int energyLevel = ENERGY_LEVEL_MAX;

        // Rows of profiles. Each profile will have a gamertag, a list
        // of puzzles that they have unlocked, their options, and boolean flags telling us
        // whether they have viewed the quick help and tutorial screens.
        public string[] gamerTags = new string[3];
        /// <summary>
        /// These four arrays are parallel: index i in each belongs to gamerTags[i], and findIndex
        /// keeps their lengths equal.
        /// </summary>
        public int[][] unlockedPuzzlesByGamer = new int[3][];
        public int[][] optsByGamer = new int[3][];
        public bool[][] boolsByGamer = new bool[3][];

        // Whether to save data
        public bool saveDataToDisk;
        /// <summary>
        /// Accesses the field to see if data is saved to disk
        /// </summary>
        public bool SaveDataToDisk
        {
            get { return saveDataToDisk; }
            set { saveDataToDisk = value; }
        }


        /// <summary>
        /// Asks if the demo's music level can be reduced
        /// </summary>
        /// <returns></returns>
        public bool canDecrementMusicLevel()
        {
            return musicLevel != MUSIC_LEVEL_MIN;

        }

        /// <summary>
        /// Reduces the demo's music level
        /// </summary>
        public void decrementMusicLevel()
        {
            if (canDecrementMusicLevel())
            {
                musicLevel--;
            }

            // Volume is reapplied and the option sound plays even when the level is already at its
            // limit.
            setMusicLevel();
        }

        /// <summary>
        /// Asks if the demo's music level can be increased
        /// </summary>
        /// <returns></returns>
        public bool canIncrementMusicLevel()
        {
            return musicLevel != MUSIC_LEVEL_MAX;

        }

        /// <summary>
        /// Increases the demo's music level and plays the option sound.
        /// </summary>
        public void incrementMusicLevel()
        {
            if (canIncrementMusicLevel())
            {
                musicLevel++;
            }

            setMusicLevel();
        }

        private void setMusicLevel()
        {
            SoundManager.setMusicVolume(musicLevel);
            SoundManager.playChangeOptionSound();
        }


        /// <summary>
        /// Asks if the demo's sound effects level can be reduced
        /// </summary>
        /// <returns></returns>
        public bool canDecrementSoundEffectsLevel()
        {
            return soundEffectsLevel != SOUNDFX_LEVEL_MIN;

        }

        /// <summary>
        /// Reduces the demo's sound effect level
        /// </summary>
        public void decrementSoundEffectsLevel()
        {
            if (canDecrementSoundEffectsLevel())
            {
                soundEffectsLevel--;
            }

            // As with music, the volume is reapplied and the sound plays even at a limit.
            setSoundEffectsLevel();
        }

        /// <summary>
        /// Asks if the demo's sound effects level can be increased
        /// </summary>
        /// <returns></returns>
        public bool canIncrementSoundEffectsLevel()
        {
            return soundEffectsLevel != SOUNDFX_LEVEL_MAX;

        }

        /// <summary>
        /// Increases the demo's sound effects level, then ssets the sound effect's volume
        /// and plays the sound for changing the option.
        /// </summary>
        public void incrementSoundEffectsLevel()
        {
            if (canIncrementSoundEffectsLevel())
            {
                soundEffectsLevel++;
            }

            setSoundEffectsLevel();
        }

        private void setSoundEffectsLevel()
        {
            SoundManager.setSoundFXVolume(soundEffectsLevel);
            SoundManager.playChangeOptionSound();
        }


        /// <summary>
        /// Asks if the energy level can be reduced
        /// </summary>
        /// <returns>True whether it can, false otherwise</returns>
        public bool canDecrementEnergyLevel()
        {
            return energyLevel > ENERGY_LEVEL_MIN;

        }

        /// <summary>
        /// Reduces the energy level
        /// </summary>
        public void decrementEnergyLevel()
        {
            if (canDecrementEnergyLevel())
            {
                // Infinity sits outside the stepped range, so stepping down from it lands on the
                // maximum (100), not 990.
                if (energyLevel == ENERGY_LEVEL_INFINITY)
                {
                    energyLevel = ENERGY_LEVEL_MAX;
                }
                else
                {
                    energyLevel -= ENERGY_LEVEL_DELTA;

                    // From 5 a step gives -5, which is clamped to 0.
                    if (energyLevel < ENERGY_LEVEL_MIN)
                    {
                        energyLevel = ENERGY_LEVEL_MIN;
                    }
                }

            }
        }

        /// <summary>
        /// Asks if the energy level can be increased
        /// </summary>
        /// <returns>True whether it can, false otherwise</returns>
        public bool canIncrementEnergyLevel()
        {
            // Every finite level can be raised, the maximum included, because the step from there
            // is infinity.
            return energyLevel < ENERGY_LEVEL_INFINITY;

        }

        /// <summary>
        /// Increases the energy level
        /// </summary>
        public void incrementEnergyLevel()
        {
            if (canIncrementEnergyLevel())
            {
                // Stepping up from the maximum jumps straight to infinity instead of adding a
                // step.
                if (energyLevel == ENERGY_LEVEL_MAX)
                {
                    energyLevel = ENERGY_LEVEL_INFINITY;
                }
                else
                {
                    energyLevel += ENERGY_LEVEL_DELTA;

                    // A level off the 10-step grid, such as 95, becomes 105 and is clamped back to
                    // 100; only the next step reaches 1000.
                    if (energyLevel > ENERGY_LEVEL_MAX)
                    {
                        energyLevel = ENERGY_LEVEL_MAX;
                    }
                }

            }

        }


        /// <summary>
        /// Adds a list of unlocked puzzles for a gamertag, along with the current options
        /// </summary>
        /// <param name="gamer">The gamertag to add</param>
        /// <param name="puzzles">The unlocked puzzles</param>
        public void addUnlockedPuzzles(string gamer, int[] puzzles)
        {
            int i = findIndex(gamer, true);
            // Stores the caller's array itself, so later changes the caller makes to it show up
            // here.
            unlockedPuzzlesByGamer[i] = puzzles;

            // The order music, sound effects, energy must match the reads in getUnlockedPuzzles. A
            // fresh array is built on each call, so later option changes do not alter the saved
            // snapshot.
            int[] oInts = new int[3];
            oInts[0] = musicLevel;
            oInts[1] = soundEffectsLevel;
            oInts[2] = energyLevel;

            optsByGamer[i] = oInts;
        }

        /// <summary>
        /// Adds a list of boolean values
        /// </summary>
        /// <param name="gamer">The gamertag to add the values to</param>
        /// <param name="bools">The boolean flags</param>
        public void addBools(string gamer, bool[] bools)
        {
            // Creates the profile if needed, so a gamer can have flags before any puzzles or
            // options are stored.
            int i = findIndex(gamer, true);
            boolsByGamer[i] = bools;
        }

        /// <summary>
        /// Returns a list of unlocked puzzles for any given gamertag, restoring that gamertag's options
        /// </summary>
        /// <param name="gamer">The gamertag to search for</param>
        /// <returns>If the gamertag is found, a list of unlocked puzzles for that gamertag. If the
        /// gamertag is not found, null is returned</returns>
        public int[] getUnlockedPuzzles(string gamer)
        {
            int i = findIndex(gamer, false);

            if (i == -1) return null;

            // Restoring replaces the current options with the profile's snapshot; the new volumes
            // are not passed to SoundManager here. A profile created only through addBools has no
            // snapshot and leaves the current options unchanged.
            int[] oInts = optsByGamer[i];

            if (oInts != null)
            {
                musicLevel = oInts[0];
                soundEffectsLevel = oInts[1];
                energyLevel = oInts[2];
            }

            // May be null for a profile that so far has only flags.
            return unlockedPuzzlesByGamer[i];
        }

        /// <summary>
        /// Returns a list of flags for a gamertag
        /// </summary>
        /// <param name="gamer">The gamertag to search for</param>
        /// <returns>If the gamertag is found, a list of bools for that gamertag. If the
        /// gamertag is not found, null is returned</returns>
        public bool[] getBools(string gamer)
        {
            int i = findIndex(gamer, false);

            if (i == -1) return null;

            return boolsByGamer[i];
        }

        /// <summary>
        /// Returns the index in the arrays of lists for a gamertag. If the gamertag is not found
        /// and we are asked to create a new entry for it, a gamertag will be created
        /// </summary>
        /// <param name="gamer">The gamertag to search for</param>
        /// <param name="create">If the gamertag cannot be found, create one</param>
        /// <returns>The index if the profile is found, -1 if not found</returns>
        private int findIndex(string gamer, bool create)
        {
            // Look for existing profiles first
            for (int j = 0; j < gamerTags.Length; j++)
            {
                // Strings compare by value and case here. A null gamer matches the first unused
                // slot and gets that index back without any tag being stored in it.
                if (gamerTags[j] == gamer)
                {
                    return j;
                }
            }

            // Only create a new entry when asked to
            if (!create)
            {
                // Lookups never add a profile, so for unknown gamers this returns -1 and the
                // getters return null.
                return -1;
            }

            for (int j = 0; j < gamerTags.Length; j++)
            {
                // Look for empty entry
                if (gamerTags[j] == null)
                {
                    gamerTags[j] = gamer;
                    return j;
                }
            }

            // Last option. Expand array out
            int oldLength = gamerTags.Length;
            // All four arrays grow together by three slots, so an index keeps naming the same
            // profile in each. For example, 3 slots become 6, the new profile takes index 3, and 4
            // and 5 stay null.
            int newLength = oldLength + 3;

            string[] newGamerTags = new string[newLength];
            int[][] newUnlockedPuzzlesByGamer = new int[newLength][];
            int[][] newOptsByGamer = new int[newLength][];

            bool[][] newBoolsByGamer = new bool[newLength][];


            for (int j = 0; j < oldLength; j++)
            {
                newGamerTags[j] = gamerTags[j];
                newUnlockedPuzzlesByGamer[j] = unlockedPuzzlesByGamer[j];
                newOptsByGamer[j] = optsByGamer[j];
                newBoolsByGamer[j] = boolsByGamer[j];
            }

            gamerTags = newGamerTags;
            unlockedPuzzlesByGamer = newUnlockedPuzzlesByGamer;
            optsByGamer = newOptsByGamer;
            boolsByGamer = newBoolsByGamer;

            gamerTags[oldLength] = gamer;

            return oldLength;

        }




    }
}
