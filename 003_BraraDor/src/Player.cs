/*
 * Drives the player character for the scene selected by scene.index. UpDate dispatches to a
 * per-scene routine: scenes 0, 2 and 3 copy the static RollerCoaster position, while scene 1 reads
 * left/right input and walks the player across the terrain blocks. Each attack routine uses
 * isPlaying to let one animation run to its end before it accepts another, and treats
 * isHitwithObject as a one-shot hit signal that it clears. After the scene routine, UpDate places
 * a health bar at the player's projected screen position, and Draw renders the rectangles that
 * UpDate computed.
 */
using System;
using System.Linq;
using ValdaLor;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace BraraDor
{
    /// <summary>
    /// scene must be assigned before UpDate. Scene 1 movement also reads currentBlock, which is
    /// first set through CurrentBlock or Reset.
    /// </summary>
    class Player
    {

        Move currentMove;
        KeyboardDevice keyboardDevice;
        Camera camera;
        TerrainBlocks platForm;
        Block currentBlock;
        AnimationGameObject body;
        /// <summary>
        /// Selects the alternate attack and hit animations and sounds in every scene's attack
        /// routine.
        /// </summary>
        bool hasLanvaVik;
        /// <summary>
        /// Copied from the avatar's animationAtMiddle while an animation plays. A hit that arrives
        /// while it is true plays no reaction animation.
        /// </summary>
        internal bool isAttacking;
        internal Scene scene;
        /// <summary>
        /// Captured at construction; Reset uses them to pose the avatar in scene 0.
        /// </summary>
        Vector3 firstPosition;
        float firstRotation;
        /// <summary>
        /// Cleared by the active attack routine after it reacts, so each time it is set produces
        /// one reaction.
        /// </summary>
        public bool isHitwithObject;
        /// <summary>
        /// In scene 1 this stops forward steps and the forward walk animation, and in scenes 1 and
        /// 2 it stops camera panning. Backward steps in scene 1 ignore it.
        /// </summary>
        internal bool blockMov;
        internal Texture2D healthText;
        internal Texture2D healthBakText;
        /// <summary>
        /// rect is the health fill and bakRect the background behind it. UpDate sets their
        /// positions and widths each update, and the constructor fixes both heights at 10.
        /// </summary>
        Rectangle rect;
        Rectangle bakRect;
        int heightOffset;
        int widthOffset;

        public AnimationGameObject Body
        {
            get { return body; }
            set { body = value; }
        }

        public TerrainBlocks PlatForm
        {
            get { return platForm; }
            set { platForm = value; }
        }

        public CustomAvatar PlayerAvatar
        {
            get { return playerAvatar; }
            set { playerAvatar = value; }
        }

        /// <summary>
        /// Setting the block also primes the neighbour indices that CheckPosition tests next, so
        /// previousBlockIndex can be -1 and nextBlockIndex can equal the block count.
        /// </summary>
        public Block CurrentBlock
        {
            get { return currentBlock; }
            set { currentBlock = value; previousBlockIndex = currentBlock.Index - 1; nextBlockIndex = currentBlock.Index + 1; }
        }

        public bool HasLanvaVik
        {
            get { return hasLanvaVik; }
            set { hasLanvaVik = value; }
        }

        private Vector3 minPos = new Vector3(-100f, -100f, -100f);
        private Vector3 maxPos = new Vector3(500f, 100f, 100f);
        /// <summary>
        /// World units moved along X per update while walking. The camera pans by the same amount
        /// so the view keeps pace with the player.
        /// </summary>
        internal float Speed = 0.1f;
        /// <summary>
        /// Starts at 100. The bar width is (int)health / 2, so full health fills the 50-pixel
        /// background.
        /// </summary>
        internal float health = 100f;
        internal Vector3 Position;
        internal Vector3 rotation;
        private bool isAlive = true;
        private float scale = 1f;
        private CustomAvatar playerAvatar;
        /// <summary>
        /// True while a one-shot attack or hit animation runs, and cleared when the avatar reports
        /// endOfAnimation. New attack input is ignored while it is set.
        /// </summary>
        private bool isPlaying;
        internal int previousBlockIndex;
        internal int nextBlockIndex;

        public Player(Game game, Vector3 position, float rotation, GameScreen screen)
        {
            playerAvatar = new CustomAvatar(true, screen);
            playerAvatar.IsDisposable = false;

            firstPosition = position;
            firstRotation = rotation;
            Position = position;
            // Only the Y angle is taken from the constructor argument; X and Z start at zero.
            this.rotation = new Vector3(0f, rotation, 0f); ;
            keyboardDevice = Engine.Services.GetService<KeyboardDevice>();
            camera = Engine.Services.GetService<Camera>();
            healthText = Util.DrawRectangle(Color.DarkGreen);
            healthBakText = Util.DrawRectangle(Color.Yellow);
            rect.Height = 10;
            bakRect.Height = 10;
        }

        public void AssignParent(GameScreen gameScreen)
        {
            playerAvatar.AssignParent(gameScreen);
        }

        #region "Framework Functions"

        /// <summary>
        /// The player rides the coaster by copying its current position and rotation each update.
        /// The world matrix rotates about X, then Y, then Z, scales by 0.3, and then translates.
        /// </summary>
        void MainSceneUpdate()
        {
            Position = RollerCoaster.CurrentPosition;
            rotation = RollerCoaster.CurrentRotation;
            AttackMainScene();
            playerAvatar.world = Matrix.CreateRotationX(rotation.X) * Matrix.CreateRotationY(rotation.Y) *
            Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateScale(0.3f) * Matrix.CreateTranslation(Position);
        }

        /// <summary>
        /// Order matters: input sets currentMove, CheckPosition updates the block from last frame's
        /// position, and MovePlayer consumes currentMove and resets it. Once isAlive is false, none
        /// of these run and the avatar's world matrix stops changing.
        /// </summary>
        void Scene1Update()
        {
            if (isAlive)
            {
                HandleInput();
                CheckPosition();
                AttackScene1();
                MovePlayer();
            }
            else
            {
            }
        }

        void Scene2Update()
        {
            if (isAlive)
            {
                
                AttackScene2();
                // Places the avatar offset from the coaster point by (1.0, 3.5, 0). Adding 3.14 to
                // the Y rotation turns it by about half a turn.
                Position = RollerCoaster.CurrentPosition - new Vector3(1.0f, 3.5f, 0f);
                playerAvatar.world = Matrix.CreateRotationX(rotation.X) * Matrix.CreateRotationY(rotation.Y + 3.14f) *
            Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateScale(2f) * Matrix.CreateTranslation(Position);
            }
        }

        void Scene3Update()
        {
            if (isAlive)
            {
                
                AttackScene3();
                Position = RollerCoaster.CurrentPosition;
                // Overwrites the stored Y rotation on every update, so scene 3 always faces the
                // same way.
                rotation.Y = 3.14f;
                playerAvatar.world = Matrix.CreateRotationX(rotation.X) * Matrix.CreateRotationY(rotation.Y) *
            Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateScale(4f) * Matrix.CreateTranslation(Position);
            }
        }

        

        /// <summary>
        /// widthOffset and heightOffset shift the bar from the projected point by a different
        /// amount in each scene. An index outside 0 to 3 runs no scene routine and keeps the
        /// previous offsets.
        /// </summary>
        public void UpDate()
        {
            switch (scene.index)
            {

                case 0:
                    // check the input and update the player position

                    MainSceneUpdate();
                    widthOffset = 25;
                    heightOffset = 250;
                    break;

                case 1:
                    Scene1Update();
                    widthOffset = 40;
                    heightOffset = 180;
                    break;
                case 2:
                    Scene2Update();
                    widthOffset = 40;
                    heightOffset = 150;
                    break;
                case 3:
                    Scene3Update();
                    widthOffset = 40;
                    heightOffset = 140;
                    break;
            }
            // In scene 4 the rectangles keep whatever values they last had.
            if (scene.index != 4)
            {
                // Example: a projected point of (640, 400) in scene 1 puts both rectangles at
                // (600, 220).
                rect.X = bakRect.X = (int)ValdaLorUtilities.Convert3DTo2D(Position).X - widthOffset;
                rect.Y = bakRect.Y = (int)ValdaLorUtilities.Convert3DTo2D(Position).Y - heightOffset;
                bakRect.Width = 50;
                // The cast happens before the integer division, so a health of 37.5 gives 37 / 2 =
                // 18 pixels.
                rect.Width = (int)health / 2;
            }

        }

        void AttackMainScene()
        {
            // An attack starts on a NumPad1 key release or an A button press, and only when no
            // animation is already playing.
            if ((keyboardDevice.WasKeyReleased(Keys.NumPad1) || Engine.GamePadDevice.WasButtonPressed(Buttons.A)) && !isPlaying)
            {
                if (!isPlaying)
                {
                    if (hasLanvaVik)
                    {
                        playerAvatar.CurrentAnimationType = AnimationType.SteppingOnTheAss;
                        Engine.GameSound.SoundName = "kick1";
                        Engine.GameSound.PlaySound();
                    }
                    else
                    {
                        playerAvatar.CurrentAnimationType = AnimationType.Kick;
                        Engine.GameSound.SoundName = "kick2";
                        Engine.GameSound.PlaySound();
                    }
                }
                isPlaying = true;
            }
            if (isPlaying)
            {
                isAttacking = playerAvatar.animationAtMiddle;
            }
            // Whether or not a reaction animation plays, the hit marks isPlaying, so the current
            // animation is waited out before the idle pose returns.
            if (isHitwithObject)
            {
                if (!isAttacking)
                {
                    if (hasLanvaVik)
                    {
                        playerAvatar.CurrentAnimationType = AnimationType.BlockingKick;
                        Engine.GameSound.SoundName = "kick2";
                        Engine.GameSound.PlaySound();
                    }
                    else
                    {
                        playerAvatar.CurrentAnimationType = AnimationType.Kicked;
                        Engine.GameSound.SoundName = "kick2";
                        Engine.GameSound.PlaySound();
                    }
                }
                isHitwithObject = false;
                isPlaying = true;
            }
            // Health at or below zero switches to a non-looping fall. This scene does not clear
            // isAlive.
            if (health <= 0f)
            {
                playerAvatar.CurrentAnimationType = AnimationType.Falling;
                playerAvatar.loop = false;

            }

            // When the animation ends, FlyingKick becomes this scene's resting animation.
            if (isPlaying && playerAvatar.endOfAnimation)
            {
                isPlaying = false;
                playerAvatar.CurrentAnimationType = AnimationType.FlyingKick;
            }
        }

        /// <summary>
        /// The background is drawn first and the fill over it, so the yellow part shows the health
        /// that has been lost. This uses the engine's shared SpriteBatch, so it must be called
        /// inside that batch's Begin/End pair.
        /// </summary>
        public void Draw()
        {
            Engine.SpriteBatch.Draw(healthBakText, bakRect, Color.White);
            Engine.SpriteBatch.Draw(healthText, rect, Color.White);
        }

        /// <summary>
        /// Right is checked after Left, so holding both gives Forward. With no input, currentMove
        /// stays as it is, and MovePlayer resets it to None after each move.
        /// </summary>
        void HandleInput()
        {
            if (keyboardDevice.IsKeyDown(Keys.Left) || Engine.GamePadDevice.IsButtonDown(Buttons.LeftThumbstickLeft) ||
                Engine.GamePadDevice.IsButtonDown(Buttons.DPadLeft))
            {
                currentMove = Move.BackWard;
            }

            if (keyboardDevice.IsKeyDown(Keys.Right) || Engine.GamePadDevice.IsButtonDown(Buttons.LeftThumbstickRight) ||
                Engine.GamePadDevice.IsButtonDown(Buttons.DPadRight))
            {
                currentMove = Move.Forward;
            }
        }

        /// <summary>
        /// Only the blocks just before and after the current one are tested, and the player's
        /// position must lie fully inside a block's bounding box for that block to become current.
        /// Entering a block re-centres the neighbour indices on it.
        /// </summary>
        void CheckPosition()
        {
            if (previousBlockIndex >= 0)
            {
                if (TerrainBlocks.Blocks[previousBlockIndex].body.BoundingBox.Contains(Position) == ContainmentType.Contains)
                {
                    currentBlock = TerrainBlocks.Blocks[previousBlockIndex];
                    previousBlockIndex = currentBlock.Index - 1;
                    nextBlockIndex = currentBlock.Index + 1;
                    // On blocks of type 2 or 4, the player's height snaps to the block's height.
                    if (currentBlock.Type == 2 || currentBlock.Type == 4)
                    {
                        Position = new Vector3(Position.X, currentBlock.height, Position.Z);
                    }

                    // The block two steps behind receives a body if it lacks one, taken from the
                    // lstInitialblocks entry at index Type - 1, so Type counts from 1. That body
                    // is then placed at the block's position.
                    if (currentBlock.Index - 2 >= 0)
                    {
                        if (TerrainBlocks.Blocks[currentBlock.Index - 2].body == null)
                        {
                            TerrainBlocks.Blocks[currentBlock.Index - 2].body = platForm.lstInitialblocks[TerrainBlocks.Blocks[currentBlock.Index - 2].Type - 1].body;
                        }
                        TerrainBlocks.Blocks[currentBlock.Index - 2].body.Position = TerrainBlocks.Blocks[currentBlock.Index - 2].Position; ;
                    }
                }

            }
            // nextBlockIndex can equal the block count at the last block, and this bound stops the
            // lookup there.
            if (nextBlockIndex < TerrainBlocks.Blocks.Count)
            {
                if (TerrainBlocks.Blocks[nextBlockIndex].body.BoundingBox.Contains(Position) == ContainmentType.Contains)
                {
                    currentBlock = TerrainBlocks.Blocks[nextBlockIndex];
                    previousBlockIndex = currentBlock.Index - 1;
                    nextBlockIndex = currentBlock.Index + 1;
                    if (currentBlock.Type == 2 || currentBlock.Type == 4)
                    {
                        Position = new Vector3(Position.X, currentBlock.height, Position.Z);
                    }

                    // Moving forward into block 5, for example, makes 4 and 6 the neighbours and
                    // places the body for block 7.
                    if (currentBlock.Index + 2 < TerrainBlocks.Blocks.Count)
                    {
                        if (TerrainBlocks.Blocks[currentBlock.Index + 2].body == null)
                        {
                            TerrainBlocks.Blocks[currentBlock.Index + 2].body = platForm.lstInitialblocks[TerrainBlocks.Blocks[currentBlock.Index + 2].Type - 1].body;
                        }
                        TerrainBlocks.Blocks[currentBlock.Index + 2].body.Position = TerrainBlocks.Blocks[currentBlock.Index + 2].Position; ;
                    }
                }

            }
        }

        /// <summary>
        /// Forward or backward movement plays the walk. Standing still plays breathing, but only
        /// when no one-shot animation is running, so an attack is not cut short.
        /// </summary>
        void PlayAnimation()
        {


            switch (currentMove)
            {
                case Move.Forward:
                case Move.BackWard:

                    playerAvatar.CurrentAnimationType = AnimationType.Walking;

                    break;

                case Move.None:

                    if (!isPlaying) playerAvatar.CurrentAnimationType = AnimationType.Breathing;

                    break;
            }

        }

        /// <summary>
        /// In scene 1, the camera position and look-at move together by Speed in X and by Speed
        /// times the block's Inclin in Y, so the view follows the slope. With Speed 0.1 and Inclin
        /// 0.5 the shift is (0.1, 0.05, 0). Panning happens only while the player's X lies between
        /// -31 and 35 past the last block.
        /// </summary>
        void UpdateCamera()
        {
            if (scene.index == 1)
            {
                if (currentMove == Move.Forward &&
                    Position.X <= TerrainBlocks.Blocks[TerrainBlocks.Blocks.Count - 1].Position.X + 35
                    && Position.X >= -31 && !blockMov)
                {
                    camera.Position += new Vector3(Speed, Speed * currentBlock.Inclin, 0f);
                    camera.LookAt += new Vector3(Speed, Speed * currentBlock.Inclin, 0f);
                }
                if (currentMove == Move.BackWard &&
                    Position.X <= TerrainBlocks.Blocks[TerrainBlocks.Blocks.Count - 1].Position.X + 35
                    && Position.X >= -31 && !blockMov)
                {
                    camera.Position -= new Vector3(Speed, Speed * currentBlock.Inclin, 0f);
                    camera.LookAt -= new Vector3(Speed, Speed * currentBlock.Inclin, 0f);
                }
            }
            else if (scene.index == 2)
            {
                if (currentMove == Move.Forward && !blockMov)
                {
                    camera.Position += new Vector3(Speed, 0f, 0f);
                    camera.LookAt += new Vector3(Speed, 0f, 0f);
                }
                if (currentMove == Move.BackWard && !blockMov)
                {
                    camera.Position -= new Vector3(Speed, 0f, 0f);
                    camera.LookAt -= new Vector3(Speed, 0f, 0f);
                }
            }
            
        }

        void MovePlayer()
        {
            if (currentMove == Move.Forward)
            {
                if (scene.index == 1)
                {
                    // Turns the model to face the forward direction, about -π/2, before stepping.
                    if (rotation.Y != -1.57f)
                    {
                        rotation.Y = -1.57f;
                    }
                    if (!isPlaying && !blockMov)
                    {
                        PlayAnimation();
                    }
                    if (!blockMov)
                    {
                        Position += new Vector3(Speed, 0f, 0f);
                    }
                }
                else if (scene.index == 2)
                {
                    Position += new Vector3(Speed, 0f, 0f);
                }

                UpdateCamera();
                // Resetting the move means the player advances only on updates where HandleInput
                // sees the key or button held.
                currentMove = Move.None;
            }
            else if (currentMove == Move.BackWard)
            {
                if (scene.index == 1)
                {
                    // Backward steps stop near X = -37: from -36.95, one step of 0.1 reaches
                    // -37.05, and after that no further backward step is taken.
                    if (Position.X >= -37)
                    {
                        if (rotation.Y != 1.57f)
                        {
                            rotation.Y = 1.57f;
                        }
                        if (!isPlaying)
                        {
                            PlayAnimation();
                        }
                        Position -= new Vector3(Speed, 0f, 0f);
                    }
                }
                else if (scene.index == 2)
                {
                    Position -= new Vector3(Speed, 0f, 0f);
                }

                UpdateCamera();
                currentMove = Move.None;
            }
            else
            {
                PlayAnimation();
            }

            // The world matrix is rebuilt on every call at scale 2, including when the player
            // stands still.
            playerAvatar.world = Matrix.CreateRotationX(rotation.X) * Matrix.CreateRotationY(rotation.Y) *
            Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateScale(2f) * Matrix.CreateTranslation(Position);
        }

        void AttackScene1()
        {
            if (keyboardDevice.WasKeyReleased(Keys.NumPad1) || Engine.GamePadDevice.WasButtonPressed(Buttons.A))
            {
                if (!isPlaying)
                {
                    if (hasLanvaVik)
                    {
                        playerAvatar.CurrentAnimationType = AnimationType.HardPunch;
                        if (!isPlaying)
                        {
                            Engine.GameSound.SoundName = "kick1";
                            Engine.GameSound.PlaySound();
                        }
                    }
                    else
                    {
                        playerAvatar.CurrentAnimationType = AnimationType.FrontKick;
                        if (!isPlaying)
                        {
                            Engine.GameSound.SoundName = "kick2";
                            Engine.GameSound.PlaySound();
                        }
                        // In this scene, each kick made without hasLanvaVik costs 0.1 health.
                        health -= 0.1f;
                    }
                }
                isPlaying = true;
            }
            if (isPlaying)
            {
                isAttacking = playerAvatar.animationAtMiddle;
            }
            // A hit costs 0.1 health with hasLanvaVik and 0.2 without, so from 100 it takes about
            // 500 unprotected hits to reach zero.
            if (isHitwithObject)
            {
                if (!isAttacking)
                {
                    if (hasLanvaVik)
                    {
                        playerAvatar.CurrentAnimationType = AnimationType.GettingReadyForKick;
                        Engine.GameSound.SoundName = "kick2";
                        Engine.GameSound.PlaySound();
                        health -= 0.1f;
                    }
                    else
                    {
                        playerAvatar.CurrentAnimationType = AnimationType.BeingHitRising;
                        Engine.GameSound.SoundName = "dieFalling";
                        Engine.GameSound.PlaySound();
                        health -= 0.2f;
                    }
                }
                isHitwithObject = false;
                isPlaying = true;
            }
            // Only this scene clears isAlive. After that, Scene1Update stops calling this routine,
            // so the non-looping animation is the last one set.
            if (health <= 0f)
            {
                playerAvatar.CurrentAnimationType = AnimationType.BeingHitRising;
                playerAvatar.loop = false;
                isAlive = false;

            }

            // Breathing is this scene's resting animation after any attack or hit.
            if (isPlaying && playerAvatar.endOfAnimation)
            {
                isPlaying = false;
                playerAvatar.CurrentAnimationType = AnimationType.Breathing;
            }
        }

        void AttackScene2()
        {
            if (keyboardDevice.WasKeyReleased(Keys.NumPad1) || Engine.GamePadDevice.WasButtonPressed(Buttons.A))
            {
                if (!isPlaying)
                {
                    if (hasLanvaVik)
                    {
                        playerAvatar.CurrentAnimationType = AnimationType.AttackStandingWithPeanut;
                        if (!isPlaying)
                        {
                            Engine.GameSound.SoundName = "kick1";
                            Engine.GameSound.PlaySound();
                        }
                    }
                    else
                    {
                        playerAvatar.CurrentAnimationType = AnimationType.AttackStandingWithoutPeanut;
                        if (!isPlaying)
                        {
                            Engine.GameSound.SoundName = "kick2";
                            Engine.GameSound.PlaySound();
                        }
                    }
                }
                isPlaying = true;
            }
            if (isPlaying)
            {
                isAttacking = playerAvatar.animationAtMiddle;
            }
            // In this scene, hit sounds play only when no animation was already running, and hits
            // cost no health.
            if (isHitwithObject)
            {
                if (!isAttacking)
                {
                    if (hasLanvaVik)
                    {
                        playerAvatar.CurrentAnimationType = AnimationType.BeingHitStandingWithPeanut;
                        if (!isPlaying)
                        {
                            Engine.GameSound.SoundName = "kick2";
                            Engine.GameSound.PlaySound();
                        }
                    }
                    else
                    {
                        playerAvatar.CurrentAnimationType = AnimationType.BeingHitStandingWithoutPeanut;
                        if (!isPlaying)
                        {
                            Engine.GameSound.SoundName = "kick2";
                            Engine.GameSound.PlaySound();
                        }
                    }
                }
                isHitwithObject = false;
                isPlaying = true;
            }
            if (health <= 0f)
            {
                playerAvatar.CurrentAnimationType = AnimationType.Falling;
                playerAvatar.loop = false;

            }

            // Pain is this scene's resting animation once an attack or hit finishes.
            if (isPlaying && playerAvatar.endOfAnimation)
            {
                isPlaying = false;
                playerAvatar.CurrentAnimationType = AnimationType.Pain;
            }
        }

        void AttackScene3()
        {
            if (keyboardDevice.WasKeyReleased(Keys.NumPad1) || Engine.GamePadDevice.WasButtonPressed(Buttons.A))
            {
                if (!isPlaying)
                {
                    if (hasLanvaVik)
                    {
                        playerAvatar.CurrentAnimationType = AnimationType.StompingOnTheBack;
                        if (!isPlaying)
                        {
                            Engine.GameSound.SoundName = "kick1";
                            Engine.GameSound.PlaySound();
                        }
                    }
                    else
                    {
                        playerAvatar.CurrentAnimationType = AnimationType.SideKick;
                        if (!isPlaying)
                        {
                            Engine.GameSound.SoundName = "kick2";
                            Engine.GameSound.PlaySound();
                        }
                    }
                }
                isPlaying = true;
            }
            if (isPlaying)
            {
                isAttacking = playerAvatar.animationAtMiddle;
            }
            // With hasLanvaVik, a hit in this scene answers with a SideKick instead of a
            // knockdown.
            if (isHitwithObject)
            {
                if (!isAttacking)
                {
                    if (hasLanvaVik)
                    {
                        playerAvatar.CurrentAnimationType = AnimationType.SideKick;
                        if (!isPlaying)
                        {
                            Engine.GameSound.SoundName = "kick2";
                            Engine.GameSound.PlaySound();
                        }
                    }
                    else
                    {
                        playerAvatar.CurrentAnimationType = AnimationType.KnockedOutInFront;
                        if (!isPlaying)
                        {
                            Engine.GameSound.SoundName = "dieFalling";
                            Engine.GameSound.PlaySound();
                        }
                    }
                }
                isHitwithObject = false;
                isPlaying = true;
            }
            if (health <= 0f)
            {
                playerAvatar.CurrentAnimationType = AnimationType.KnockedOutInFront;
                playerAvatar.loop = false;

            }

            // FightingStance is this scene's resting animation.
            if (isPlaying && playerAvatar.endOfAnimation)
            {
                isPlaying = false;
                playerAvatar.CurrentAnimationType = AnimationType.FightingStance;
            }
        }
        #endregion

/// <summary>
/// Going through CurrentBlock resets the neighbour indices to -1 and 1. Each initial body is moved
/// back to the block at the same index, which requires TerrainBlocks.Blocks to hold at least as
/// many entries as lstInitialblocks. isAlive is restored, but health keeps its current value.
/// </summary>
public void Reset()
        {
            if (scene.index == 0)
            {
                // Scene 0 poses the avatar at its starting position, turned by π plus the starting
                // rotation, at scale 1.5.
                playerAvatar.world = Matrix.CreateRotationY(MathHelper.Pi + firstRotation) *
                                        Matrix.CreateScale(1.5f) * Matrix.CreateTranslation(firstPosition);
            }
            CurrentBlock = TerrainBlocks.Blocks[0];
            currentMove = Move.None;
            isAlive = true;
            for (int i = 0; i < platForm.lstInitialblocks.Count; i++)
            {
                platForm.lstInitialblocks[i].body.Position = TerrainBlocks.Blocks[i].Position;
            }
        }

    }
}
