// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.GamerServices): gamers, a service; the console's local offline profile, signed in from the start.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    public abstract class Gamer
    {
        private static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        internal Gamer(string gamertag)
        {
            Gamertag = gamertag;
        }

        /// <summary>
        /// Holds the local gamer (named after the OS user) at PlayerIndex.One from the start.
        /// </summary>
        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        public string Gamertag { get; private set; }

        public object Tag { get; set; }
    }

    public class SignedInGamer : Gamer
    {
        internal SignedInGamer(string gamertag, PlayerIndex playerIndex)
            : base(gamertag)
        {
            PlayerIndex = playerIndex;
            // Every gamer gets a male avatar description, not the profile's own avatar as in XNA.
            Avatar = new AvatarDescription(AvatarBodyType.Male);
            GameDefaults = new GameDefaults();
        }

        public static event EventHandler<SignedInEventArgs> SignedIn;

        public static event EventHandler<SignedOutEventArgs> SignedOut;

        public PlayerIndex PlayerIndex { get; private set; }

        public AvatarDescription Avatar { get; private set; }

        public GameDefaults GameDefaults { get; private set; }

        internal static void RaiseSignedIn(SignedInGamer gamer)
        {
            if (SignedIn != null)
            {
                SignedIn(null, new SignedInEventArgs(gamer));
            }
        }
    }

    public class GameDefaults
    {
        internal GameDefaults()
        {
        }

        public bool InvertYAxis
        {
            // Always false in this stub; XNA reads this from the gamer's profile settings.
            get { return false; }
        }
    }

    public class GamerCollection<T> : ReadOnlyCollection<T> where T : Gamer
    {
        internal GamerCollection(IList<T> gamers)
            : base(gamers)
        {
        }
    }

    public class SignedInGamerCollection : GamerCollection<SignedInGamer>
    {
        internal SignedInGamerCollection()
            : base(new List<SignedInGamer> { new SignedInGamer(Environment.UserName, PlayerIndex.One) })
        {
        }

        /// <summary>
        /// Null when no gamer is signed in at that index.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                foreach (SignedInGamer gamer in this)
                {
                    if (gamer.PlayerIndex == index)
                    {
                        return gamer;
                    }
                }
                return null;
            }
        }

        internal void SignIn(SignedInGamer gamer)
        {
            Items.Add(gamer);
            SignedInGamer.RaiseSignedIn(gamer);
        }
    }

    public class SignedInEventArgs : EventArgs
    {
        internal SignedInEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    /// <summary>
    /// Never raised: the local profile stays signed in.
    /// </summary>
    public class SignedOutEventArgs : EventArgs
    {
        public SignedInGamer Gamer { get; private set; }
    }

    /// <summary>
    /// Pumps nothing: the guide answers at once.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }
}
