using Microsoft.Xna.Framework.Audio;

namespace LaserLogic
{
    /// <summary>
    /// Helper class for playing sounds and music through XACT
    /// </summary>
    class SoundManager
    {
        // Keep references to all system objects.
        private static AudioEngine audioEngine;
        private static WaveBank waveBank;
        private static SoundBank soundBank;

        // categories
        private static AudioCategory defaultCategory;
        private static AudioCategory musicCategory;

        private static Cue musicCue;

        /// <summary>
        /// Private constructor to restrict SoundManager instantiation to this class.
        /// </summary>
        private SoundManager()
        {
        }

        /// <summary>
        /// Initialize the sound bank, wave bank and engine
        /// PLEASE SET BUILD ACTION TO NONE FOR .xgs FILES OR THERE WILL BE NO SOUND
        /// </summary>
        public static void Initialize()
        {
            // need to wrap this up otherwise Trial Mode will crash
            try
            {
                // Paths are relative to the working directory, and the engine must be created
                // before either bank.
                audioEngine = new AudioEngine(@"Content\audio\LaserLogic.xgs");
                if (audioEngine == null)
                {
                    return;
                }
                waveBank = new WaveBank(audioEngine, @"Content\audio\WaveBank.xwb");
                if (waveBank == null)
                {
                    return;
                }
                // The sound bank is assigned only after the engine and wave bank load. The other
                // methods check soundBank, so a failure at any earlier step makes them all do
                // nothing.
                soundBank = new SoundBank(audioEngine, @"Content\audio\SoundBank.xsb");

                defaultCategory = audioEngine.GetCategory("Default");
                musicCategory = audioEngine.GetCategory("Music");
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Get the xact sound cue for a particular sound name
        /// </summary>
        /// <param name="soundName">name of sound to find</param>
        /// <returns>cue for that sound</returns>
        public static Cue getCue(string soundName)
        {
            // Returns null when audio never initialised or the name is not in the bank, so callers
            // must check for null.
            if (soundBank == null)
            {
                return null;
            }
            Cue cue = null;
            try
            {
                cue = soundBank.GetCue(soundName);
            }
            catch (System.Exception)
            {
            }
            return cue;
        }

        /// <summary>
        /// Get the xact sound cue for a particular sound
        /// </summary>
        /// <param name="sound">the sound to find</param>
        /// <returns>cue for that sound</returns>
        public static Cue getCue(Sound sound)
        {
            // The cue name is sound.ToString(), so each Sound value's text must match a cue name
            // in the sound bank.
            return getCue(sound.ToString());
        }

        /// <summary>
        /// Play a cue. This can also be used to stop a cue
        /// </summary>
        /// <param name="soundName">name of sound to play</param>
        public static void playCue(string soundName)
        {
            if (soundBank == null)
            {
                return;
            }
            try
            {
                // PlayCue plays a cue without handing it back, so this sound cannot be stopped
                // later. Use getCue when it needs to be.
                soundBank.PlayCue(soundName);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Play a cue. This can also be used to stop a cue
        /// </summary>
        /// <param name="sound">sound to play</param>
        public static void playCue(Sound sound)
        {
            playCue(sound.ToString());
        }

        /// <summary>
        /// Play background music. This will override and stop any background music
        /// that is currently playing.
        /// </summary>
        /// <param name="musicName">name of music cue to play</param>
        public static void playMusic(string musicName)
        {
            if (soundBank == null)
            {
                return;
            }
            // Stop and dispose the current cue before musicCue is overwritten, so the old cue is
            // never left playing with nothing referencing it.
            stopMusic();
            try
            {
                musicCue = soundBank.GetCue(musicName);
            }
            catch (System.Exception)
            {
                // A missing cue name leaves musicCue null, so the Play below is skipped and a
                // later stopMusic does nothing.
                musicCue = null;
            }
            if (musicCue != null)
            {
                musicCue.Play();
            }
        }

        /// <summary>
        /// Play background music. This will override and stop any background music
        /// that is currently playing.
        /// </summary>
        /// <param name="sound">the sound to play</param>
        public static void playMusic(Sound sound)
        {
            playMusic(sound.ToString());
        }

        /// <summary>
        /// Stops whatever music is currently playing in the background
        /// </summary>
        public static void stopMusic()
        {
            if (musicCue != null)
            {
                // The cue is stopped before it is disposed, and the field is cleared afterwards so
                // calling stopMusic again does nothing.
                musicCue.Stop(AudioStopOptions.Immediate);
                musicCue.Dispose();
                musicCue = null;
            }
        }

        /// <summary>
        /// set the volume of the sound FX
        /// </summary>
        /// <param name="volume">level from 0 to 10</param>
        public static void setSoundFXVolume(int volume)
        {
            // Clamping happens before the soundBank check, so out-of-range values such as -3 or 15
            // become 0 or 10.
            if (volume < 0)
            {
                volume = 0;
            }
            if (volume > 10)
            {
                volume = 10;
            }
            if (soundBank == null)
            {
                return;
            }
            // Effects map 0..10 onto 0.0..1.0, for example 7 gives 0.7.
            defaultCategory.SetVolume(volume / 10.0f);
        }

        /// <summary>
        /// Set the music volume
        /// </summary>
        /// <param name="volume">level between 0 and 10</param>
        public static void setMusicVolume(int volume)
        {
            if (volume < 0)
            {
                volume = 0;
            }
            if (volume > 10)
            {
                volume = 10;
            }
            if (soundBank == null)
            {
                return;
            }
            // Music is divided by 5, not 10, so 5 gives 1.0 and 10 gives 2.0.
            musicCategory.SetVolume(volume / 5.0f);
        }

        /// <summary>
        /// Play action is not allowed
        /// </summary>
        public static void playNotAllowedSound()
        {
            playCue(Sound.NotAllowed);
        }

        /// <summary>
        /// Play cursor move
        /// </summary>
        public static void playCursorMoveSound()
        {
            playCue(Sound.CursorMove);
        }

        /// <summary>
        /// Play a select A option sound
        /// </summary>
        public static void playSelectSound()
        {
            playCue(Sound.SelectA);
        }

        /// <summary>
        /// Play a change option sound
        /// </summary>
        public static void playChangeOptionSound()
        {
            playCue(Sound.ChangeOption);
        }

        /// <summary>
        /// Play a hide / show sound
        /// </summary>
        public static void playHideShowSound()
        {
            playCue(Sound.HideShow);
        }

        /// <summary>
        /// Play a chime sound, for teleports
        /// </summary>
        public static void playChimeSound()
        {
            playCue(Sound.Chime);
        }

        /// <summary>
        /// Play a sound indicating hint energy has increased
        /// </summary>
        public static void playEnergyUpSound()
        {
            playCue(Sound.EnergyUp);
        }

        /// <summary>
        /// Play a sound indicating hint energy has decreased, or increased in negative terms!
        /// </summary>
        public static void playEnergyDownSound()
        {
            playCue(Sound.EnergyDown);
        }

        /// <summary>
        /// play correct guess in versus mode
        /// </summary>
        public static void playCorrectGuess()
        {
            playCue(Sound.CorrectGuess);
        }

        /// <summary>
        /// Play whoosh in credits
        /// </summary>
        public static void playWhoosh()
        {
            playCue(Sound.Whoosh);
        }

        /// <summary>
        /// Play plop in credits
        /// </summary>
        public static void playPlop()
        {
            playCue(Sound.Plop);
        }

        /// <summary>
        /// Play swack in credits
        /// </summary>
        public static void playSwack()
        {
            playCue(Sound.Swack);
        }

        /// <summary>
        /// Update the SoundManager once per frame.
        /// </summary>
        public static void update()
        {
            // This checks the engine rather than the sound bank, because the engine can exist even
            // when a bank failed to load.
            if (audioEngine == null)
            {
                return;
            }
            // Call this once per frame. XACT only advances cue playback when the engine is
            // updated.
            audioEngine.Update();
        }
    }
}
