/*
 * Runs a System Link session in which each machine's player moves their own model and sees the
 * other players' models move. While no session exists, Update reads A or B to create or join one,
 * and Draw shows that menu plus any error. Once a session exists, every update moves each local
 * gamer's object from the keyboard, sends its position and rotation, pumps the session, and
 * applies remote gamers' packets to their objects. Each gamer is linked to its object through the
 * gamer's Tag, and SessionEnded or Dispose set networkSession back to null.
 */
using System;
using System.Globalization;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;

namespace ValdaLor
{
    public class PeertoPeerNetwork : Component
    {
        /// <summary>
        /// Null means menu mode; Update, Draw and UpdateLevel all branch on it.
        /// </summary>
        NetworkSession networkSession;
        /// <summary>
        /// One writer and one reader are reused for every packet. The writer is filled with
        /// Position and then EulerRotation, and the reader takes them back in that order.
        /// </summary>
        PacketWriter packetWriter = new PacketWriter();
        PacketReader packetReader = new PacketReader();
        /// <summary>
        /// Passed to NetworkSession.Create and Find: at most 16 gamers per session and 4 on one
        /// machine.
        /// </summary>
        const int maxGamers = 16;
        const int maxLocalGamers = 4;        
        KeyboardState currentKeyboardState;
        
        /// <summary>
        /// Every networked object gets these corners through SetBoundaryPoints: a cube 1024 units
        /// wide around the origin.
        /// </summary>
        private Vector3 min = new Vector3(-512, -512, -512);
        private Vector3 max = new Vector3(512, 512, 512);

        /// <summary>
        /// Set by a failed create or join and by the end of a session, and shown by DrawMenuScreen
        /// until it is replaced.
        /// </summary>
        private string errorMessage;

        /// <summary>
        /// Holds the most recently created player object; each gamer's own object is reached
        /// through its Tag.
        /// </summary>
        private GameObject arrow1;

        private Model hostModel, localModel;
        private GameScreen levelScreen;

        /// <summary>
        /// Kept between draws by DrawNetworkSession, so the collision test can pair the host's
        /// object with another gamer's object.
        /// </summary>
        private GameObject local, host;


        public PeertoPeerNetwork(Model hostModel, Model localModel, GameScreen parent):base(parent)
        {
            this.hostModel = hostModel;
            this.localModel = localModel;
            levelScreen = parent;
        }

        /// <summary>
        /// Swaps in the model for host objects created later and the target screen, then runs
        /// UpdateGamers, which reads networkSession and so needs a session to exist.
        /// </summary>
        public void UpdateTag(Model hostModel, GameScreen gameScreen)
        {
            this.hostModel = hostModel;
            levelScreen = gameScreen;

            UpdateGamers();

        }

        /// <summary>
        /// Objects created by later GamerJoined events go onto the new screen. With a session open,
        /// the handlers are hooked again, and the unhook step in HookSessionEvents keeps one of
        /// each.
        /// </summary>
        public void UpdateLevel(GameScreen gameScreen)
        {
            levelScreen = gameScreen;
            if (networkSession != null)
                HookSessionEvents();
        }

        /// <summary>
        /// For the local host gamer, disables the object held in its Tag and rehooks the session
        /// events; other local gamers are left as they are.
        /// </summary>
        public void UpdateGamers()
        {
            for (int i = 0; i < networkSession.LocalGamers.Count; i++)
            {
                if (networkSession.LocalGamers[i].IsHost == true)
                {
                    ((GameObject)networkSession.LocalGamers[i].Tag).DisableComponent();
                    HookSessionEvents();
                }
            }
        }

        public override void Update()
        {            
            HandleInput();

            if (networkSession == null)
            {
                UpdateMenuScreen();
            }
            else
            {
                UpdateNetworkSession();
            }
        }


        /// <summary>
        /// With no signed-in gamer, nothing starts. Otherwise A is checked before B, so holding
        /// both creates a session.
        /// </summary>
        void UpdateMenuScreen()
        {
            if (Gamer.SignedInGamers.Count == 0)
            {
            }
            else if (IsPressed(Keys.A, Buttons.A))
            {
                CreateSession();
            }
            else if (IsPressed(Keys.B, Buttons.B))
            {
                JoinSession();
            }

        }


        /// <summary>
        /// Creates a System Link session hosted here. On an exception, the message is kept for the
        /// menu and networkSession stays null, so the menu remains.
        /// </summary>
        void CreateSession()
        {
            DrawMessage("Creating session...");

            try
            {
                networkSession = NetworkSession.Create(
                        NetworkSessionType.SystemLink,
                        maxLocalGamers, 
                        maxGamers
                    );

                HookSessionEvents();
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
            }
        }


        void JoinSession()
        {
            DrawMessage("Joining session...");

            try
            {
                // Searches for System Link sessions with no property filter. The using block
                // disposes the found collection once the join is made or the search comes up
                // empty.
                using (AvailableNetworkSessionCollection availableSessions =
                        NetworkSession.Find(NetworkSessionType.SystemLink,
                                            maxLocalGamers, null))
                {
                    if (availableSessions.Count == 0)
                    {
                        errorMessage = "No network sessions found.";
                        return;
                    }

                    // The first session found is joined; no choice is offered when several exist.
                    networkSession = NetworkSession.Join(availableSessions[0]);

                    HookSessionEvents();
                }
            }
            catch (Exception e)
            {                                
                errorMessage = e.Message;
            }
        }

        void HookSessionEvents()
        {
            // Unhooked first, so hooking the same session again leaves each handler on it once.
            networkSession.GamerJoined -= GamerJoinedEventHandler;
            networkSession.SessionEnded -= SessionEndedEventHandler;
            // This event is fired when a user joins the networksession
            networkSession.GamerJoined +=
                    new EventHandler<GamerJoinedEventArgs>(
                            GamerJoinedEventHandler);
            // This event is fired when connection with the networksession is ended
            networkSession.SessionEnded +=
                    new EventHandler<NetworkSessionEndedEventArgs>(
                            SessionEndedEventHandler);            
        }

        /// <summary>
        /// Builds the object that stands for the joining gamer and stores it in the Tag, where the
        /// update, packet and draw code look it up. The host starts at the origin with hostModel,
        /// everyone else at (10,0,0) with localModel, and all are bounded by min and max.
        /// </summary>
        void GamerJoinedEventHandler(object sender, GamerJoinedEventArgs e)
        {
            if (e.Gamer.IsHost)
            {
                
                    arrow1 = new GameObject(ref hostModel, new Vector3(0, 0, 0),
                        BoundingBoxTypes.MovingSphere, levelScreen);
                    arrow1.SetBoundaryPoints(min, max);
                    
                e.Gamer.Tag = arrow1;
            }
            else
            {                
                    arrow1 = new GameObject(ref localModel, new Vector3(10, 0, 0),
                            BoundingBoxTypes.MovingSphere, levelScreen);
                    arrow1.SetBoundaryPoints(min, max);
                    
                e.Gamer.Tag = arrow1;
            }
        }

        /// <summary>
        /// Records the end reason for the menu, then disposes and clears the session, so the next
        /// Update and Draw show the menu.
        /// </summary>
        void SessionEndedEventHandler(object sender, NetworkSessionEndedEventArgs e)
        {
            errorMessage = e.EndReason.ToString(
                CultureInfo.InvariantCulture);

            networkSession.Dispose();
            networkSession = null;
        }

        /// <summary>
        /// Local objects are moved and sent before networkSession.Update pumps the network. That
        /// pump can raise SessionEnded, which nulls the field, so the check after it stops packet
        /// reading on a closed session.
        /// </summary>
        void UpdateNetworkSession()
        {
            for (int i = 0; i < networkSession.LocalGamers.Count; i++)
            {
                UpdateLocalGamer(networkSession.LocalGamers[i]);
            }

            networkSession.Update();

            if (networkSession == null)
                return;            

            // Read any packets telling us the other tanks have changed.
            for (int i = 0; i < networkSession.LocalGamers.Count; i++)
            {
                ReadIncomingPackets(networkSession.LocalGamers[i]);
            }
        }
                
        

        void UpdateLocalGamer(LocalNetworkGamer gamer)
        {
            // Relies on GamerJoined having put a GameObject in the Tag; the as cast yields null
            // for anything else.
            GameObject gameObject = gamer.Tag as GameObject;

            // Read inputs that are stored in the LocalInput property of the gameObject.
            ReadTankInputs(gameObject, gamer.SignedInGamer.PlayerIndex);

            // Update the gameObject.
            gameObject.Update();
           
            // Write the gameObject's network state to a packet.            
            packetWriter.Write(gameObject.Position);
            // Each packet holds two Vector3 values, and ReadIncomingPackets must read them in this
            // same order.
            packetWriter.Write(gameObject.EulerRotation);            

            // Send that packet to everyone.
            // Deny allowing out-of-order delivery to save bandwidth
            gamer.SendData(packetWriter,SendDataOptions.InOrder);
        }



        /// <summary>
        /// Drains every waiting packet for this local gamer. Packets from gamers on this machine
        /// are skipped because UpdateLocalGamer has already moved their objects.
        /// </summary>
        void ReadIncomingPackets(LocalNetworkGamer gamer)
        {
            while (gamer.IsDataAvailable)
            {
                NetworkGamer sender;
                gamer.ReceiveData(packetReader, out sender);

                // Discard packets sent locally.
                if (sender.IsLocal)
                    continue;

                GameObject remoteRamer = sender.Tag as GameObject;                

                // Position comes first and rotation second, matching the writes in
                // UpdateLocalGamer; when several packets arrive, the object keeps the values from
                // the last one.
                remoteRamer.Position = packetReader.ReadVector3();
                remoteRamer.EulerRotation = packetReader.ReadVector3();
            }
        }
        public override void Draw()
        {
            if (networkSession == null)
            {
                DrawMenuScreen();
            }
            else
            {
                DrawNetworkSession();
            }          
        }

        /// <summary>
        /// Draws the start menu.
        /// </summary>
        void DrawMenuScreen()
        {
            // The error block breaks at each ". " so every sentence gets its own line; "No network
            // sessions found." has no break inside and shows as one line under "Error:".
            string message = string.Empty;
            if (!string.IsNullOrEmpty(errorMessage))
                message += "Error:\n" + errorMessage.Replace(". ", ".\n") + "\n\n";

            message += "A = create session\n" +
                       "B = join session";            

            Engine.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            // The black copy, one pixel down and right and drawn first, sits under the white copy
            // as a shadow.
            Engine.SpriteBatch.DrawString(Engine.Services.GetService<FontManager>().GetFont(), message, new Vector2(161, 161), Color.Black);
            Engine.SpriteBatch.DrawString(Engine.Services.GetService<FontManager>().GetFont(), message, new Vector2(160, 160), Color.White);
            Engine.SpriteBatch.End();
        }

        /// <summary>
        /// Draws the gameplay screen.
        /// </summary>
        void DrawNetworkSession()
        {
            
            // Each gamer's object fills either the host slot or the other slot by IsHost, so with
            // several non-host gamers the last one listed is the one tested. The slots persist
            // across frames, and once both are set, the red notice is drawn at (10,10) whenever
            // the two objects collide.
            for (int i = 0; i < networkSession.AllGamers.Count; i++)
            {
                GameObject networkTag = networkSession.AllGamers[i].Tag as GameObject;

                if(networkSession.AllGamers[i].IsHost == true)
                    host = networkTag;
                else
                    local = networkTag;

                if (host != null && local != null)
                {
                    if (ValdaLorUtilities.TestCollision(host, local))
                    {
                        Engine.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                        Engine.SpriteBatch.DrawString(Engine.Services.GetService<FontManager>().GetFont(), "Collision happend",
                        new Vector2(10f, 10f), Color.Red);
                        Engine.SpriteBatch.End();
                    }
                }
            }
        }

        /// <summary>
        /// Draws the same shadowed text as the menu, in its own Begin/End pair, for one-off
        /// notices.
        /// </summary>
        static void DrawMessage(string message)
        {
            Engine.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            Engine.SpriteBatch.DrawString(Engine.Services.GetService<FontManager>().GetFont(), message, new Vector2(161, 161), Color.Black);
            Engine.SpriteBatch.DrawString(Engine.Services.GetService<FontManager>().GetFont(), message, new Vector2(160, 160), Color.White);
            Engine.SpriteBatch.End();
        }

        void HandleInput()
        {
            // Keeps a snapshot in currentKeyboardState; the key checks in this class go through
            // the KeyboardDevice service.
            currentKeyboardState = Keyboard.GetState();
        }

        static bool IsPressed(Keys key, Buttons button)
        {
            // The result comes from the KeyboardDevice service alone.
            return (Engine.Services.GetService<KeyboardDevice>().IsKeyDown(key));
        }

        static void ReadTankInputs(GameObject gameObject, PlayerIndex playerIndex)
        {
            /// pressing Lefy-Arrow Key moves Arrow1 in negative X axis
            /// pressing Right-Arrow Key moves Arrow1 in positive X axis
            /// pressing Up-Arrow Key moves Arrow1 in positive Y axis
            /// pressing Down-Arrow Key moves Arrow1 in negative Y axis

            KeyboardDevice keyboard = Engine.Services.GetService<KeyboardDevice>();

           
            // Left wins over Right and Up over Down, so each axis moves at most 1 unit per update,
            // and a diagonal press moves the object by (±1, ±1, 0).
            if (keyboard.IsKeyDown(Keys.Left)) { gameObject.Position -= new Vector3(1, 0, 0); }           
            else if(keyboard.IsKeyDown(Keys.Right)) { gameObject.Position += new Vector3(1, 0, 0); }

            if (keyboard.IsKeyDown(Keys.Up)) { gameObject.Position += new Vector3(0, 1, 0); }            
            else if (keyboard.IsKeyDown(Keys.Down)) { gameObject.Position -= new Vector3(0, 1, 0); }

            // R wins over L; the Z rotation changes by 0.01 per update.
            if (keyboard.IsKeyDown(Keys.R)) { gameObject.EulerRotation += new Vector3(0, 0, 0.01f); }
            else if (keyboard.IsKeyDown(Keys.L)) { gameObject.EulerRotation -= new Vector3(0, 0, 0.01f); }
            
        }

        public override void Dispose()
        {
            Dispose(true);

            // Tell the garbage collection that we already freed out memory,
            // so it doesn't have to call the destructor for us.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Takes the lock on this instance, unhooks both handlers before disposing the session, and
        /// nulls the field so later Update and Draw calls fall back to the menu.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Make sure that only one thread is trying to dispose of the object at a given time.
            lock (this)
            {
                if (disposing)
                {
                    if (networkSession != null)
                    {
                        networkSession.GamerJoined -= GamerJoinedEventHandler;
                        networkSession.SessionEnded -= SessionEndedEventHandler;
                        networkSession.Dispose();
                        networkSession = null;
                    }
                }
            }
        }
    }
}
