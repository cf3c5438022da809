/*
 * Declares the AnimateWordWord values and the four StateAnimateWord stages, At_Start to At_End.
 */
using Microsoft.Xna.Framework;

namespace LaserLogic {
    public enum AnimateWordWord { GENERATING, LOADING, PRESS_START }
    public enum StateAnimateWord { At_Start, Animating_In, Animating_Out, At_End }
}
