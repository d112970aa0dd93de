// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Net): System Link sessions, a service kept in this process; sessions made here are found and joined here.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    /// <summary>
    /// Only SystemLink is defined here; XNA also has Local, PlayerMatch and Ranked sessions.
    /// </summary>
    public enum NetworkSessionType
    {
        SystemLink = 1,
    }

    /// <summary>
    /// XNA has further end reasons; this stub only ever ends a session because the host left.
    /// </summary>
    public enum NetworkSessionEndReason
    {
        HostEndedSession = 1,
    }

    /// <summary>
    /// Only InOrder is defined here; XNA also has None, Reliable, ReliableInOrder and Chat.
    /// </summary>
    [Flags]
    public enum SendDataOptions
    {
        InOrder = 2,
    }

    /// <summary>
    /// Search properties; sessions here carry none.
    /// </summary>
    public class NetworkSessionProperties
    {
    }

    /// <summary>
    /// One machine's view of a session. Every view of a session shares its members; each view has its own gamer
    /// objects (so Tag is per view), and its events are raised in its Update.
    /// </summary>
    public class NetworkSession : IDisposable
    {
        private static readonly object sync = new object();
        private static readonly List<NetworkSessionCore> sessions = new List<NetworkSessionCore>();
        private readonly NetworkSessionCore core;
        private readonly List<NetworkGamer> allGamers = new List<NetworkGamer>();
        private readonly List<LocalNetworkGamer> localGamers = new List<LocalNetworkGamer>();
        private readonly List<EventArgs> pendingEvents = new List<EventArgs>();

        private NetworkSession(NetworkSessionCore core, bool isHost)
        {
            this.core = core;
            IsHost = isHost;
            AllGamers = new GamerCollection<NetworkGamer>(allGamers);
            LocalGamers = new GamerCollection<LocalNetworkGamer>(localGamers);
        }

        private EventHandler<GamerJoinedEventArgs> gamerJoined;

        /// <summary>
        /// As in XNA, a handler added hears at once of every gamer already in the session; the joins
        /// queued for them are dropped, so none is announced twice.
        /// </summary>
        public event EventHandler<GamerJoinedEventArgs> GamerJoined
        {
            add
            {
                NetworkGamer[] present;
                lock (sync)
                {
                    gamerJoined += value;
                    pendingEvents.RemoveAll(e => e is GamerJoinedEventArgs);
                    present = allGamers.ToArray();
                }
                foreach (NetworkGamer gamer in present)
                {
                    value(this, new GamerJoinedEventArgs(gamer));
                }
            }
            remove
            {
                gamerJoined -= value;
            }
        }

        public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded;

        public GamerCollection<NetworkGamer> AllGamers { get; private set; }

        public GamerCollection<LocalNetworkGamer> LocalGamers { get; private set; }

        public bool IsHost { get; private set; }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Hosts a session with the signed-in gamers (up to maxLocalGamers); the first is the host.
        /// </summary>
        public static NetworkSession Create(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers)
        {
            lock (sync)
            {
                NetworkSessionCore core = new NetworkSessionCore(sessionType, maxGamers);
                sessions.Add(core);
                NetworkSession session = new NetworkSession(core, true);
                session.JoinSignedInGamers(maxLocalGamers);
                return session;
            }
        }

        /// <summary>
        /// The open sessions of that type made in this process.
        /// </summary>
        public static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType, int maxLocalGamers, NetworkSessionProperties searchProperties)
        {
            // The search properties and maxLocalGamers play no part in the match, unlike XNA,
            // which filters sessions by the properties.
            lock (sync)
            {
                List<AvailableNetworkSession> found = new List<AvailableNetworkSession>();
                foreach (NetworkSessionCore core in sessions)
                {
                    if (core.Type == sessionType && !core.Ended && core.Members.Count < core.MaxGamers)
                    {
                        found.Add(new AvailableNetworkSession(core, maxLocalGamers));
                    }
                }
                return new AvailableNetworkSessionCollection(found);
            }
        }

        public static NetworkSession Join(AvailableNetworkSession availableSession)
        {
            lock (sync)
            {
                NetworkSession session = new NetworkSession(availableSession.Core, false);
                session.JoinSignedInGamers(availableSession.MaxLocalGamers);
                return session;
            }
        }

        /// <summary>
        /// Raises the events queued since the last call.
        /// </summary>
        public void Update()
        {
            // Unlike XNA, where Update also sends and receives queued packets, this only raises
            // the queued events. Packets reach the inboxes during SendData itself.
            EventArgs[] events;
            lock (sync)
            {
                events = pendingEvents.ToArray();
                pendingEvents.Clear();
            }
            foreach (EventArgs e in events)
            {
                if (e is GamerJoinedEventArgs && gamerJoined != null)
                {
                    gamerJoined(this, (GamerJoinedEventArgs)e);
                }
                else if (e is NetworkSessionEndedEventArgs && SessionEnded != null)
                {
                    SessionEnded(this, (NetworkSessionEndedEventArgs)e);
                }
            }
        }

        /// <summary>
        /// Leaves the session; when the host leaves, the session ends for every view.
        /// </summary>
        public void Dispose()
        {
            lock (sync)
            {
                if (IsDisposed)
                {
                    return;
                }
                IsDisposed = true;
                core.Views.Remove(this);
                // Leaving gamers vanish from the other views' lists without any GamerLeft event,
                // which XNA raises; this stub has no such event.
                foreach (LocalNetworkGamer gamer in localGamers)
                {
                    core.Members.Remove(gamer.Member);
                    foreach (NetworkSession view in core.Views)
                    {
                        view.allGamers.Remove(view.FindGamer(gamer.Member));
                    }
                }
                if (IsHost && !core.Ended)
                {
                    core.Ended = true;
                    sessions.Remove(core);
                    foreach (NetworkSession view in core.Views)
                    {
                        view.pendingEvents.Add(new NetworkSessionEndedEventArgs(NetworkSessionEndReason.HostEndedSession));
                    }
                }
            }
        }

        private void JoinSignedInGamers(int maxLocalGamers)
        {
            foreach (NetworkMember member in core.Members)
            {
                AddMember(member, false);
            }
            core.Views.Add(this);
            int count = 0;
            foreach (SignedInGamer signedIn in Gamer.SignedInGamers)
            {
                if (count++ == maxLocalGamers)
                {
                    break;
                }
                NetworkMember member = new NetworkMember(signedIn, IsHost && core.Members.Count == 0);
                core.Members.Add(member);
                foreach (NetworkSession view in core.Views)
                {
                    view.AddMember(member, view == this);
                }
            }
        }

        private void AddMember(NetworkMember member, bool isLocal)
        {
            NetworkGamer gamer;
            if (isLocal)
            {
                LocalNetworkGamer local = new LocalNetworkGamer(this, member);
                localGamers.Add(local);
                gamer = local;
            }
            else
            {
                gamer = new NetworkGamer(member);
            }
            allGamers.Add(gamer);
            pendingEvents.Add(new GamerJoinedEventArgs(gamer));
        }

        private NetworkGamer FindGamer(NetworkMember member)
        {
            foreach (NetworkGamer gamer in allGamers)
            {
                if (gamer.Member == member)
                {
                    return gamer;
                }
            }
            return null;
        }

        /// <summary>
        /// Gives the packet to every local gamer of every view, the sender's own included.
        /// </summary>
        internal void Send(NetworkMember sender, byte[] data)
        {
            lock (sync)
            {
                foreach (NetworkSession view in core.Views)
                {
                    foreach (LocalNetworkGamer gamer in view.localGamers)
                    {
                        gamer.Receive(data, view.FindGamer(sender));
                    }
                }
            }
        }
    }

    internal class NetworkSessionCore
    {
        public readonly NetworkSessionType Type;
        public readonly int MaxGamers;
        public readonly List<NetworkMember> Members = new List<NetworkMember>();
        public readonly List<NetworkSession> Views = new List<NetworkSession>();
        public bool Ended;

        public NetworkSessionCore(NetworkSessionType type, int maxGamers)
        {
            Type = type;
            MaxGamers = maxGamers;
        }
    }

    /// <summary>
    /// A gamer in a session, whatever view sees it.
    /// </summary>
    internal class NetworkMember
    {
        public readonly SignedInGamer SignedInGamer;
        public readonly bool IsHost;

        public NetworkMember(SignedInGamer signedInGamer, bool isHost)
        {
            SignedInGamer = signedInGamer;
            IsHost = isHost;
        }
    }

    public class AvailableNetworkSession
    {
        internal AvailableNetworkSession(NetworkSessionCore core, int maxLocalGamers)
        {
            Core = core;
            MaxLocalGamers = maxLocalGamers;
        }

        internal NetworkSessionCore Core { get; private set; }

        internal int MaxLocalGamers { get; private set; }
    }

    public sealed class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>, IDisposable
    {
        internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> sessions)
            : base(sessions)
        {
        }

        /// <summary>
        /// This is empty because the stub has no resources to release, unlike XNA's collection.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class NetworkGamer : Gamer
    {
        internal NetworkGamer(NetworkMember member)
            : base(member.SignedInGamer.Gamertag)
        {
            Member = member;
        }

        internal NetworkMember Member { get; private set; }

        public bool IsHost
        {
            get { return Member.IsHost; }
        }

        public virtual bool IsLocal
        {
            get { return false; }
        }
    }

    public sealed class LocalNetworkGamer : NetworkGamer
    {
        private readonly NetworkSession session;
        private readonly Queue<KeyValuePair<byte[], NetworkGamer>> inbox = new Queue<KeyValuePair<byte[], NetworkGamer>>();

        internal LocalNetworkGamer(NetworkSession session, NetworkMember member)
            : base(member)
        {
            this.session = session;
        }

        public override bool IsLocal
        {
            get { return true; }
        }

        public SignedInGamer SignedInGamer
        {
            get { return Member.SignedInGamer; }
        }

        public bool IsDataAvailable
        {
            get
            {
                lock (inbox)
                {
                    return inbox.Count > 0;
                }
            }
        }

        /// <summary>
        /// Sends the packet to every gamer in the session (this one included) and empties the writer.
        /// </summary>
        public void SendData(PacketWriter data, SendDataOptions options)
        {
            // The options are ignored, and the packet is copied into every inbox now rather than
            // on the next Update as in XNA.
            session.Send(Member, data.TakeData());
        }

        /// <summary>
        /// Puts the oldest packet into the reader, read from its start; returns its length.
        /// </summary>
        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            KeyValuePair<byte[], NetworkGamer> packet;
            lock (inbox)
            {
                packet = inbox.Dequeue();
            }
            data.Fill(packet.Key);
            sender = packet.Value;
            return packet.Key.Length;
        }

        internal void Receive(byte[] data, NetworkGamer sender)
        {
            lock (inbox)
            {
                inbox.Enqueue(new KeyValuePair<byte[], NetworkGamer>(data, sender));
            }
        }
    }

    public class PacketWriter : BinaryWriter
    {
        public PacketWriter()
            : base(new MemoryStream())
        {
        }

        /// <summary>
        /// XNA's PacketWriter also has overloads for other math types; this stub writes only
        /// Vector3.
        /// </summary>
        public void Write(Vector3 value)
        {
            Write(value.X);
            Write(value.Y);
            Write(value.Z);
        }

        internal byte[] TakeData()
        {
            MemoryStream stream = (MemoryStream)BaseStream;
            byte[] data = stream.ToArray();
            stream.SetLength(0);
            return data;
        }
    }

    public class PacketReader : BinaryReader
    {
        public PacketReader()
            : base(new MemoryStream())
        {
        }

        /// <summary>
        /// XNA's PacketReader also has read methods for other math types; this stub reads only
        /// Vector3.
        /// </summary>
        public Vector3 ReadVector3()
        {
            float x = ReadSingle();
            float y = ReadSingle();
            float z = ReadSingle();
            return new Vector3(x, y, z);
        }

        internal void Fill(byte[] data)
        {
            MemoryStream stream = (MemoryStream)BaseStream;
            stream.SetLength(0);
            stream.Write(data, 0, data.Length);
            stream.Position = 0;
        }
    }

    public class GamerJoinedEventArgs : EventArgs
    {
        internal GamerJoinedEventArgs(NetworkGamer gamer)
        {
            Gamer = gamer;
        }

        public NetworkGamer Gamer { get; private set; }
    }

    public class NetworkSessionEndedEventArgs : EventArgs
    {
        internal NetworkSessionEndedEventArgs(NetworkSessionEndReason endReason)
        {
            EndReason = endReason;
        }

        public NetworkSessionEndReason EndReason { get; private set; }
    }
}
