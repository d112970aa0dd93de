/*
 * Drives the player avatar riding the coaster. Each UpDate takes the avatar's rotation from
 * RollerCoaster.CurrentRotation, handles attack input and hit reactions, moves thrown knives,
 * rebuilds the avatar's world matrix and places a health bar above the avatar's projected screen
 * position; Draw then paints that bar. Knives live in a static list shared by all Player instances
 * and cycle through the None, Active and InActive states. The scene field must be assigned before
 * Reset is called, because Reset reads scene.index.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ValdaLor;

namespace CrazyRideWithZombies
{
    class Player
    {
        private KeyboardDevice keyboardDevice;
        private Camera camera;

        //player movement
        internal float Speed = 0.1f;
        internal bool isAttacking;

        private Vector3 minPos = new Vector3(-100, -100, -100);
        private Vector3 maxPos = new Vector3(500, 100, 100);
        internal Scene scene;

        private CustomAvatar playerAvatar;
        /// <summary>
        /// Health bar width is health/2 pixels, so the full 100 exactly fills the 50-pixel
        /// background.
        /// </summary>
        internal float health=100;
        private float view = 0;
        private float dynamiteRange=30f;
        private Vector3 firstPosition;
        private float firstRotation;
        /// <summary>
        /// Set from outside to report a hit; AttackMainScene consumes it on the next update and
        /// clears it together with isHitwithSnowBall.
        /// </summary>
        public bool isHitwithObject=false;
        internal Texture2D healthText;
        internal Texture2D healthBakText;
        private Rectangle rect;
        private Rectangle bakRect;
        private int heightOffset;
        private int widthOffset;
        private Vector3 forwardOffset = new Vector3(1, 0, 0);
        private Vector3 rightOffset = new Vector3(0, 0, 1);

        internal Vector3 Position;
        internal Vector3 rotation;

        /// <summary>
        /// True while an attack or hit animation runs; new attack input is ignored until the avatar
        /// reports endOfAnimation.
        /// </summary>
        public bool isPlaying;
        private int knifeAvailable;
        public bool isHitwithSnowBall;

        public CustomAvatar PlayerAvatar
        {
            get { return playerAvatar; }
            set { playerAvatar = value; }
        }

        public Player(Game game,Vector3 position,float rotation,GameScreen screen)
        {
            playerAvatar = new CustomAvatar(true, screen);
            playerAvatar.IsDisposable = false;
            firstPosition = position;
            firstRotation = rotation;
            Position = position;
            this.rotation = new Vector3(0, rotation, 0);

            keyboardDevice = Engine.Services.GetService<KeyboardDevice>();

            camera = Engine.Services.GetService<Camera>();
            // Two solid-colour textures are used: dark green for remaining health, drawn over a
            // yellow background.
            healthText = Util.DrawRectangle(Color.DarkGreen);
            healthBakText = Util.DrawRectangle(Color.Yellow);
            rect.Height = 10;
            bakRect.Height = 10;
            knifeAvailable = 100;
        }
        
        /// <summary>
        /// This list is static, so every Player instance shares and updates the same knives.
        /// </summary>
        internal static List<Knife> lstKnifes=new List<Knife>();
        /// <summary>
        /// Consumed by UpDateKnife, which launches a knife only once the avatar's animation reaches
        /// its middle and then clears this flag.
        /// </summary>
        internal bool throwKnife;
        private Matrix rotationMatrix;
        private Vector3 heading;
        private Vector3 normalizedHeading;

        public void AssignParent(GameScreen gameScreen)
        {
            playerAvatar.AssignParent(gameScreen);
        }

        private void MainSceneUpdate()
        {
            // Rotation is overwritten from the coaster on every update, so the avatar faces the
            // track direction.
            rotation = RollerCoaster.CurrentRotation;

            // Attack handling runs before knife updates, and the world matrix is built last from
            // the resulting rotation and Position.
            AttackMainScene();
            UpDateKnife();

            // Scale 0.35 is the in-ride size; UpdatePlayerAvatarWorld uses 1.75 and Reset uses
            // 1.5.
            playerAvatar.world = Matrix.CreateRotationX(rotation.X) * Matrix.CreateRotationY(rotation.Y) *
                                 Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateScale(0.35f)
                                 *Matrix.CreateTranslation(Position);
        }
        internal void UpdatePlayerAvatarWorld()
        {
            playerAvatar.world = Matrix.CreateRotationX(rotation.X) * Matrix.CreateRotationY(rotation.Y) *
                                 Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateScale(1.75f)
                                 * Matrix.CreateTranslation(Position);
        }

        private void UpDateKnife()
        {
            for (int i = 0; i < lstKnifes.Count; i++)
            {
                switch (lstKnifes[i].state)
                {
                    case HurdleState.None:
                        // Only the first knife found in None launches per throw, because
                        // throwKnife is cleared inside this branch.
                        if (throwKnife && playerAvatar.animationAtMiddle)
                        {
                            lstKnifes[i].state = HurdleState.Active;
                            Engine.GameSound.SoundName = "selection";
                            Engine.GameSound.PlaySound();
                            // Here heading is (0.1,0,0) rotated 135 degrees beyond the avatar's
                            // yaw; startPos is placed 0.04 units along it and 0.2 units up.
                            rotationMatrix = Matrix.CreateRotationY(rotation.Y + MathHelper.ToRadians(135));
                            heading = Vector3.Transform(new Vector3(0.1f, 0f, 0f), rotationMatrix);
                            
                            lstKnifes[i].startPos = Position + heading*0.4f+new Vector3(0,0.2f,0);
                            lstKnifes[i].body.position = lstKnifes[i].startPos;

                            lstKnifes[i].body.Rotation = rotation;
                             // The flight direction is 90 degrees beyond the yaw; with a heading
                             // length of 0.1, endPos lies 50 units from the player.
                             rotationMatrix = Matrix.CreateRotationY(rotation.Y + MathHelper.ToRadians(90));
                            heading = Vector3.Transform(new Vector3(0.1f, 0f, 0f), rotationMatrix);
                            lstKnifes[i].endPos = Position +
                                (heading*(500));
                            lstKnifes[i].body.PlayAnimation("Rotate", TimeSpan.FromSeconds(0.1f));
                            throwKnife=false;
                            normalizedHeading = Vector3.Normalize(heading);
                            // This overrides the position set from startPos, so the flight begins
                            // from this offset relative to the player.
                            lstKnifes[i].body.position = Position + Vector3.Transform(new Vector3(0f, 0.1f, -0.1f), rotationMatrix);
                        }
                        break;
                    case HurdleState.Active:
                        // The knife moves 0.75 units per update toward endPos, so a 50-unit flight
                        // takes about 67 updates. It stops within 0.5 units of the target, or once
                        // the knife reaches Y at or below zero.
                        if (Vector3.Distance(lstKnifes[i].body.position, lstKnifes[i].endPos) >= 0.5f && (lstKnifes[i].body.position.Y > 0))
                        {
                            lstKnifes[i].body.position += Vector3.Normalize(lstKnifes[i].endPos - lstKnifes[i].body.position) * (0.75f);
                        }
                        else
                        {
                            lstKnifes[i].state = HurdleState.InActive;
                        }
                        break;
                    // InActive lasts exactly one update: it resets the knife to the origin with
                    // the Idle clip so it can be thrown again.
                    case HurdleState.InActive:
                        lstKnifes[i].state = HurdleState.None;
                        lstKnifes[i].body.position = Vector3.Zero;
                        lstKnifes[i].body.PlayAnimation("Idle", TimeSpan.FromSeconds(0.1f));
                        break;
                }
                // Rebuilt every update for every knife in any state: rotation in Y, X, Z order,
                // then scale, then translation.
                lstKnifes[i].body.AnimationSceneObject.World = Matrix.CreateRotationY(lstKnifes[i].body.Rotation.Y)*Matrix.CreateRotationX(lstKnifes[i].body.Rotation.X)*Matrix.CreateRotationZ(lstKnifes[i].body.Rotation.Z)*
                    Matrix.CreateScale(lstKnifes[i].body.scale) *
                    Matrix.CreateTranslation(lstKnifes[i].body.position);
            }
        }

        public void UpDate()
        {

            MainSceneUpdate();
            // The bar is drawn 25 pixels left of and 250 pixels above the projected position; a
            // projected point (400,300) puts its top-left corner at (375,50).
            widthOffset = 25;
heightOffset = 250;
rect.X = bakRect.X = (int)ValdaLorUtilities.Convert3DTo2D(Position).X - widthOffset;
rect.Y = bakRect.Y = (int)ValdaLorUtilities.Convert3DTo2D(Position).Y - heightOffset;
bakRect.Width = 50;
// The cast applies before the division, so health 41.7 gives a width of 20.
rect.Width = (int)health / 2;
        }
        

        private void AttackMainScene()
        {
            // Triggered by releasing NumPad1 or pressing gamepad A, and only when no animation is
            // already running.
            if ((keyboardDevice.WasKeyReleased(Keys.NumPad1) || Engine.GamePadDevice.WasButtonPressed(Buttons.A))&&!isPlaying)
            {
                if (!isPlaying)
                {
                    playerAvatar.CurrentAnimationType = AnimationType.Attack;
                    Engine.GameSound.SoundName = "kick1";
                    Engine.GameSound.PlaySound();
                }
                isPlaying = true;
            }
            // isAttacking is recomputed only while isPlaying is set, so between animations it
            // keeps its last value.
            if (isPlaying)
            {
               // The attack only counts as a hit during the middle of the attack animation.
               isAttacking = playerAvatar.animationAtMiddle && playerAvatar.CurrentAnimationType == AnimationType.Attack;
            }
            
            if (isHitwithObject)
            {
                // A hit during the attack's middle does not interrupt the attack, but the hit
                // flags are still cleared below.
                if (!isAttacking)
                {
                    if (isHitwithSnowBall)
                    {
                        playerAvatar.CurrentAnimationType = AnimationType.HitObject;
                    }
                    else
                    {
                        playerAvatar.CurrentAnimationType = AnimationType.BreakPots;
                    }
                    Engine.GameSound.SoundName = "kick1";
                    Engine.GameSound.PlaySound();
                }
                isHitwithSnowBall = false;
                isHitwithObject = false;
                isPlaying = true;
            }
            // This check comes after the hit handling, so Dizzy replaces any animation chosen
            // above in the same update.
            if (health <= 0)
            {
                playerAvatar.CurrentAnimationType = AnimationType.Dizzy;
                playerAvatar.loop = false;
            }
            // Runs last: when the running animation ends, the avatar returns to Idle and a new
            // attack can start.
            if (isPlaying && playerAvatar.endOfAnimation)
            {
                isPlaying = false;
                playerAvatar.CurrentAnimationType = AnimationType.Idle;
            }
        }

        public void Draw()
        {
            // The background is drawn first so the green health part covers it; both use the
            // rectangles computed in UpDate.
            Engine.SpriteBatch.Draw(healthBakText, bakRect, Color.White);
            Engine.SpriteBatch.Draw(healthText, rect, Color.White);
        
        }

        public void Reset()
        {
            isAttacking = false;
            isPlaying = false;
            // Only scene index 0 restores the avatar's starting world, turned by Pi from the
            // starting rotation and scaled 1.5.
            if (scene.index == 0)
            {
                playerAvatar.world = Matrix.CreateRotationY(MathHelper.Pi + firstRotation) * Matrix.CreateScale(1.5f) * Matrix.CreateTranslation(firstPosition);
            }
        }
    }
}
