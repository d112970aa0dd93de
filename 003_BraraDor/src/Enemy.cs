/*
 * Runs an enemy that appears at a series of terrain blocks, one after another. UpDate acts as a
 * state machine: an idle or dead enemy comes back at its current spawn block once the target
 * player is close enough. It then walks toward the player, attacks when within 2 units, and dies
 * when health reaches 0. After dying it moves on to its next spawn block until the list is used
 * up. CheckHealth also places the on-screen health bar that Draw paints. Reset sends the enemy
 * back to its first spawn block and makes it visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdaLor;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace BraraDor
{
    enum Move
    {
        None,
        Forward,
        BackWard,
        SitIdle,
    }
    class Enemy
    {
        #region Fields & Properties
        public enum EnemyState
        {
            None,
            Alive,
            Dead,
            Attack,
            Walk,
            Attacked,
        }
        /// <summary>
        /// The enemy starts in None, so it waits for the activation check in UpDate before it
        /// moves.
        /// </summary>
        public EnemyState state = EnemyState.None;
        internal AnimationGameObject body = null;

        internal float health;
        internal float Speed;
        private TerrainBlocks platForm;
        public TerrainBlocks PlatForm
        {
            get { return platForm; }
            set { platForm = value; }
        }
        private Block currentBlock;
        private Block firstBlock;
        private Player target;

        private Vector3 firstPosition;
        private float firstRotation;
        internal int CheckPoint;

        Move currentMove;

        private int currentEnemyBlock;
        /// <summary>
        /// Holds the indices of the terrain blocks where the enemy appears, in order. It must have
        /// at least one entry before UpDate or Reset is called.
        /// </summary>
        public List<int> lstEnemyBlock = new List<int>();
        #endregion

        /// <summary>
        /// firstPosition is never assigned here; Reset puts back the rotation given here.
        /// </summary>
        public Enemy(Game game, Vector3 position, float rotation, Player target, string modelName, Scene scene)
        {

            health = 100;
            Speed = 0.06f;
            #region Animations and Positions

            Model enemyModel = Engine.Content.Load<Model>("Content/" + modelName);
            Effect Boneskin = Engine.Content.Load<Effect>("Content/Player/skinFX");
            body = new AnimationGameObject(game, ref enemyModel, ref Boneskin, position, modelName, BoundingBoxTypes.BoundingBox, scene.Screen);
            body.SetBoundaryPoints(TerrainBlocks.minPos, TerrainBlocks.maxPos);
            body.playAnimationInLoops("walk");
            body.Euler_Rotation = rotation;
            firstRotation = rotation;
            // The enemy starts hidden. Reset is what makes it visible.
            body.Visible = false;
            body.IsDisposable = false;
            body.Scale = new Vector3(1.2f);

            this.target = target;

            healthText = ValdaLor.Util.DrawRectangle(Color.DarkGreen);
            healthBakText = ValdaLor.Util.DrawRectangle(Color.Yellow);
            // Both bars are 10 pixels high. The background bar is fixed at 100 pixels, which
            // matches full health because CheckHealth sets the front bar's width to the health
            // value.
            rect.Height = 10;
            bakRect.Height = 10;
            bakRect.Width = 100;

        }
        #endregion

        public void UpDate()
        {
            switch (state)
            {
                case EnemyState.None:
                case EnemyState.Dead:
                    // The enemy comes back once the spawn block's index minus the player's block
                    // index is 1 or less. For example, with a spawn block of 7 and the player on
                    // block 6, the result is 1, so the enemy appears. A player already past the
                    // block, such as on block 10, gives -3 and also triggers the spawn.
                    if (!enemyFinised && ((lstEnemyBlock[currentEnemyBlock] - target.CurrentBlock.Index) <= 1))
                    {
                        state = EnemyState.Walk;
                        health = 100f;
                        body.Position = new Vector3(TerrainBlocks.Blocks[lstEnemyBlock[currentEnemyBlock]].Position.X, 0, 0);
                        currentBlock = TerrainBlocks.Blocks[lstEnemyBlock[currentEnemyBlock]];
                        previousBlockIndex = currentBlock.Index - 1;
                        nextBlockIndex = currentBlock.Index + 1;
                    }
                    break;
                case EnemyState.Walk:
                    MoveEnemy();
                    break;
                case EnemyState.Attack:
                    Attack();
                    break;
                case EnemyState.Attacked:
                    // The hit animation plays only when nothing is playing or an attack animation
                    // is running. Either way the state goes straight back to Walk on the same
                    // update.
                    if (!body.IsPlaying || (body.Action == "attack" || body.Action == "attack0"))
                        body.PlayAnimation("getHit", "getHit0");
                    state = EnemyState.Walk;

                    break;
            }
            // Skipping the health check while Dead means the death branch runs once per death, so
            // currentEnemyBlock moves forward only one step each time.
            if (state != EnemyState.Dead)
            {
                CheckHealth();
            }

        }

        internal Texture2D healthText;
        internal Texture2D healthBakText;
        private Rectangle rect;
        private Rectangle bakRect;
        private bool enemyFinised;
        private String dieType;

        private void CheckHealth()
        {
            // The bars are drawn at the body's screen projection, 150 pixels above it.
            bakRect.X = rect.X = (int)ValdaLorUtilities.Convert3DTo2D(body.Position).X;
            bakRect.Y = rect.Y = (int)ValdaLorUtilities.Convert3DTo2D(body.Position).Y - 150;
            rect.Width = (int)health;
            if (health <= 0)
            {
                state = EnemyState.Dead;
                body.PlayAnimation("die", "stayDead");
                // Releases the player's movement, which MoveEnemy blocked when the attack began.
                target.blockMov = false;
                if (currentEnemyBlock < (lstEnemyBlock.Count - 1))
                {
                    currentEnemyBlock++;
                }
                else
                {
                    enemyFinised = true;
                }
            }
        }

        #region Move
        internal int previousBlockIndex;
        internal int nextBlockIndex;
        /// <summary>
        /// Tests only the blocks directly before and after the current one, so currentBlock moves
        /// at most one block per check in each direction. On blocks of type 2 or 4, the body's Y is
        /// snapped to the block's height.
        /// </summary>
        private void CheckPosition()
        {
            if (previousBlockIndex >= 0)
            {
                if (TerrainBlocks.Blocks[previousBlockIndex].boundingBox.Contains(body.Position) == ContainmentType.Contains)
                {
                    currentBlock = TerrainBlocks.Blocks[previousBlockIndex];
                    previousBlockIndex = currentBlock.Index - 1;
                    nextBlockIndex = currentBlock.Index + 1;

                    if (currentBlock.Type == 2 || currentBlock.Type == 4)
                    {
                        body.Position = new Vector3(body.Position.X, currentBlock.height, body.Position.Z);
                    }
                }
            }
            if (nextBlockIndex < TerrainBlocks.Blocks.Count)
            {
                if (TerrainBlocks.Blocks[nextBlockIndex].boundingBox.Contains(body.Position) == ContainmentType.Contains)
                {
                    currentBlock = TerrainBlocks.Blocks[nextBlockIndex];
                    previousBlockIndex = currentBlock.Index - 1;
                    nextBlockIndex = currentBlock.Index + 1;

                    if (currentBlock.Type == 2 || currentBlock.Type == 4)
                    {
                        body.Position = new Vector3(body.Position.X, currentBlock.height, body.Position.Z);
                    }
                }
            }
        }
        private void MoveEnemy()
        {
            CheckPosition();


            // The enemy always heads toward the player along X. It turns to +1.57 or -1.57
            // radians, which is about a quarter turn each way, and moves Speed (0.06) per update.
            if (body.Position.X - target.Position.X > 0)
            {
                currentMove = Move.BackWard;
            }
            else
            {
                currentMove = Move.Forward;
            }
            switch (currentMove)
            {
                case Move.Forward:
                    if (body.Euler_Rotation != 1.57f)
                    {
                        body.Euler_Rotation = 1.57f;
                    }
                    body.playAnimationInLoops("walk");

                    body.Position += new Vector3(Speed, 0, 0);

                    break;
                case Move.BackWard:
                    if (body.Euler_Rotation != -1.57f)
                    {
                        body.Euler_Rotation = -1.57f;
                    }
                    body.playAnimationInLoops("walk");
                    body.Position -= new Vector3(Speed, 0, 0);

                    break;
            }

            // Within 2 units, the enemy switches to Attack and stops the player moving. It also
            // sets the player's isHitwithObject flag.
            if (Vector3.Distance(body.Position, target.Position) <= 2f)
            {
                target.blockMov = true;
                state = EnemyState.Attack;
                attackType = "attack" + ValdaLor.RandomVarClass.GetRandomInt(0, 4);
                  body.PlayAnimation("attack", "attack0");
                target.isHitwithObject = true;
            }
        }
        private String attackType;

        #endregion
        #region Attack
        private void Attack()
        {
            {
                // Moving 2 units or more away sends the enemy back to Walk. The rest of this
                // update still runs, so the player takes one more round of damage.
                if (Vector3.Distance(body.Position, target.Position) >= 2f)
                {
                    state = EnemyState.Walk;
                    target.blockMov = false;
                }
                // A new attack animation starts only after the previous one has finished.
                if (!body.IsPlaying)
                {
                    attackType = "attack" + ValdaLor.RandomVarClass.GetRandomInt(0, 4);
                    body.PlayAnimation("attack", "idle0");
                    target.isHitwithObject = true;
                }
                // Drains the player's health by 0.01 on every update spent in Attack.
                target.health -= 0.01f;
            }
        }
        #endregion

        public void Reset()
        {
            currentEnemyBlock = 0;
            enemyFinised = false;
            body.Euler_Rotation = firstRotation;
            body.Position = new Vector3(TerrainBlocks.Blocks[lstEnemyBlock[currentEnemyBlock]].Position.X, 0, 0);
            body.Visible = true;
            state = EnemyState.None;
            health = 100;
        }

        public void Draw()
        {
            // The health bar shows only in Walk, Attack and Attacked.
            if (!(state != EnemyState.Walk && state != EnemyState.Attack && state != EnemyState.Attacked))
            {
                Engine.SpriteBatch.Draw(healthBakText, bakRect, Color.White);
                Engine.SpriteBatch.Draw(healthText, rect, Color.White);
            }
        }
    }
}
