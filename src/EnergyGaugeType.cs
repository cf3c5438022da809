/*
 * Declares what a gauge shows (Energy, OptionsMusic or OptionsSFX) and the two StateEnergyGauge
 * modes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LaserLogic {
    public enum EnergyGaugeType {
        Energy,
        OptionsMusic,
        OptionsSFX
    }

    public enum StateEnergyGauge {
        Wandering,
        ShowEnergyLevel
    }
}
