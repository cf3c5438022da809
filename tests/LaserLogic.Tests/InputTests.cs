using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static LaserLogic.Tests.GameScript;

namespace LaserLogic.Tests
{
    public class InputTests
    {
        [Fact]
        public void aKeyIsAButtonOfPlayerOnesPadAndOfNoOtherPad()
        {
            Guide.SimulateTrialMode = true;
            run(game => keys(game));
        }

        static IEnumerable<object> keys(LaserLogicGame game)
        {
            foreach (object step in toMainMenu(game)) { yield return step; }
            // a button with no key is pressed by no one, and a stick left alone is up in every direction
            Assert.Equal(InputStates.PAD_INDEX_PLAYER_NONE, new InputStates().whoPressedButton(Buttons.LeftShoulder));
            Assert.True(new GamePadState().IsButtonUp(Buttons.LeftThumbstickLeft, 0.5f));
            // a dialog that only pad two may answer is not answered by the keyboard, one that pad one may answer is
            DialogMessage padTwo = game.DialogMessages.addMessageAtStart("Pad two", null, DialogType.Continue,
                Sound.NO_SOUND, new[] { InputStates.PAD_INDEX_PLAYER_2 });
            yield return "a";
            // A on the keyboard is pad one, so the dialog only pad two may answer stays on show.
            Assert.Same(padTwo, dialog(game));
            DialogMessage padOne = game.DialogMessages.addMessageAtStart("Pads two and one", null, DialogType.Continue,
                Sound.NO_SOUND, new[] { InputStates.PAD_INDEX_PLAYER_2, InputStates.PAD_INDEX_PLAYER_1 });
            yield return "a";
            // Pad one's answer gives Yes and removes its dialog, so pad two's is first again.
            Assert.Equal(DialogResult.Yes, padOne.DialogResult);
            Assert.Same(padTwo, dialog(game));
            // Removed by hand, since no key answers it.
            game.DialogMessages.removeMessage(padTwo);

            // Versus asks who pressed B to leave and A to join: the keyboard is player one
            yield return "Down";
            yield return "a";
            foreach (object step in PlayTests.on(game, "ScreenPuzzleSelectionMulti")) { yield return step; }
            yield return "a";
            yield return "a";
            foreach (object step in PlayTests.on(game, "ScreenPlayMulti")) { yield return step; }
            object multi = field(game, "screenPlayMulti");
            Player[] players = (Player[])field(multi, "players");
            Assert.Same(game.Player, players[0]);
            yield return "b";
            // B as player one empties slot 0; A puts the same player back, on pad one.
            Assert.Null(players[0]);
            yield return "a";
            Assert.Same(game.Player, players[0]);
            Assert.Equal(InputStates.PAD_INDEX_PLAYER_1, ((int[])field(multi, "padIndexesPlayers"))[0]);
        }
    }
}
