// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (Xbox LIVE sign-in and marketplace),
// which MonoGame does not provide. Nobody is ever signed in (players are guests) and the game
// always runs as the unpaid trial: only a test may switch SimulateTrialMode off.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        public static bool SimulateTrialMode = true;

        public static bool IsTrialMode
        {
            get { return SimulateTrialMode; }
        }

        public static bool IsVisible
        {
            get { return false; }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
        }
    }

    public class Gamer
    {
        public static List<SignedInGamer> SignedInGamers = new List<SignedInGamer>();

        public string Gamertag { get; set; }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; set; }
    }

    public class GamerProfile
    {
        public Stream GetGamerPicture()
        {
            return null;
        }
    }

    public class SignedInGamer : Gamer
    {
        public static event EventHandler<SignedInEventArgs> SignedIn { add { } remove { } }
        public static event EventHandler<SignedOutEventArgs> SignedOut { add { } remove { } }

        public PlayerIndex PlayerIndex { get; set; }
        public bool IsSignedInToLive { get; set; }
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();

        public GamerProfile GetProfile()
        {
            return null;
        }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInGamer Gamer { get; set; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedInGamer Gamer { get; set; }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game)
        {
        }
    }
}
