/*
 * Declares the three StateHint values, HintState1 to HintState3, in order.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace LaserLogic {
    public enum StateHint { HintState1, HintState2, HintState3 }
}
