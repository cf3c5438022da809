/*
 * Lists the sound identifiers. NO_SOUND is the first member, so it has the value zero and is the
 * default of an unset Sound field.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace LaserLogic {
    public enum Sound {
        NO_SOUND,
        ChangeOption,
        Chime,
        CorrectGuess,
        CursorMove,
        EnergyDown,
        EnergyUp,
        GameMusic,
        HideShow,
        LaserDown,
        NotAllowed,
        Plop,
        SelectA,
        ScreenSlide,
        Swack,
        Whoosh,
        WrongGuess
    }
}
