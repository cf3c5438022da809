/*
 * Saves options to the save file in the full game and loads them back, and checks that a save
 * asked for in trial mode is refused with a dialog and writes no file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;
using static LaserLogic.Tests.GameScript;

namespace LaserLogic.Tests
{
    public class StorageTests
    {
        /// <summary>
        /// The file the saved data is written to, under the script's data folder.
        /// </summary>
        static string savedFile = Path.Combine(dataFolder, "Laser Logic Save Data", "saveddata.xml");

        [Fact]
        public void optionsSavedInTheFullGameAreLoadedOnTheFirstVisitToTheMenu()
        {
            Guide.SimulateTrialMode = false;
            run(game => saveAndLoad(game));
        }

        static IEnumerable<object> saveAndLoad(LaserLogicGame game)
        {
            foreach (object step in toMainMenu(game)) { yield return step; }
            yield return (Func<bool>)(() => game.IsInitSavedDataLoadComplete);
            foreach (string key in new[] { "Down", "Down", "a" }) { yield return key; }
            yield return (Func<bool>)(() => screen(game) == "ScreenOptions");
            yield return "Left";
            int saved = game.SavedData.musicLevel;
            yield return "x";
            // The save is done once IsSavingData is false and the file exists; the second Left
            // then changes music only in memory.
            yield return (Func<bool>)(() => !game.IsSavingData && File.Exists(savedFile));
            yield return "Left";
            // The old SavedData reference is kept so that a load shows as its replacement.
            // Clearing InitialLoadAttempted makes the return to the main menu load again, and the
            // loaded music level must be the saved one, not the one changed afterwards.
            SavedData before = game.SavedData;
            ((ScreenMainMenu)field(game, "screenMainMenu")).InitialLoadAttempted = false; // as after a sign-out
            yield return "b";
            yield return (Func<bool>)(() => game.SavedData != before);
            Assert.Equal(saved, game.SavedData.musicLevel);
        }

        [Fact]
        public void theTrialRefusesToSave()
        {
            Guide.SimulateTrialMode = true;
            run(game => saveInTrial(game));
        }

        static IEnumerable<object> saveInTrial(LaserLogicGame game)
        {
            foreach (object step in toMainMenu(game)) { yield return step; }
            game.saveSavedData();
            Assert.Equal("Saving of Game Data not available in Trial Mode", text(dialog(game)));
            // Ten frames let any save start before the checks that none is running and no file was
            // written.
            yield return 10;
            Assert.False(game.IsSavingData);
            Assert.False(File.Exists(savedFile));
        }
    }
}
