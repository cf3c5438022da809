/*
 * Declares the five computer levels in order, Easy through Extreme.
 */
using Microsoft.Xna.Framework;

namespace LaserLogic {
    public enum ComputerLevel {
        Easy,
        Medium,
        Hard,
        Expert,
        Extreme
    }
}
