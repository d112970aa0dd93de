using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ValdaLor
{
    /// <summary>
    /// A GameObject that plays named clips of its skinned model: one clip in loops, or one clip
    /// once and then another in loops. The yaw is set on its own through Euler_Rotation.
    /// </summary>
    public class AnimationGameObject : GameObject
    {
        /// <summary>
        /// The length every clip is given: the model content carries no skinning data to read
        /// real clip lengths from. Longer than an avatar clip (1 s), so 003's hit reaction to the
        /// troll's blow ends before the next blow and the player can punch back.
        /// </summary>
        static readonly TimeSpan clipLength = TimeSpan.FromSeconds(2);

        string action;
        string nextAction;
        bool loop;
        TimeSpan clipPosition;

        public AnimationGameObject(Game game, ref Model model, ref Effect skinEffect, Vector3 position,
            string modelName, BoundingBoxTypes boundingBoxType, GameScreen parent)
            : base(ref model, position, boundingBoxType, parent)
        {
            Name = modelName;
            ChangeEffectTo(skinEffect, false);
        }

        /// <summary>
        /// Rotation about Y, in radians.
        /// </summary>
        public float Euler_Rotation
        {
            get { return EulerRotation.Y; }
            set { EulerRotation = new Vector3(EulerRotation.X, value, EulerRotation.Z); }
        }

        /// <summary>
        /// True while a clip started by PlayAnimation has not yet ended. A looping clip does not
        /// count.
        /// </summary>
        public bool IsPlaying
        {
            get { return action != null && !loop; }
        }

        /// <summary>
        /// The name of the clip now playing.
        /// </summary>
        public string Action
        {
            get { return action; }
        }

        /// <summary>
        /// Loops the clip. Asking again for the clip already looping does not restart it.
        /// </summary>
        public void playAnimationInLoops(string clip)
        {
            if (action == clip && loop)
            {
                return;
            }
            action = clip;
            nextAction = null;
            loop = true;
            clipPosition = TimeSpan.Zero;
        }

        /// <summary>
        /// Plays the clip once from its start, then loops thenClip.
        /// </summary>
        public void PlayAnimation(string clip, string thenClip)
        {
            action = clip;
            nextAction = thenClip;
            loop = false;
            clipPosition = TimeSpan.Zero;
        }

        public override void Update()
        {
            base.Update();
            clipPosition += Engine.GameTime.ElapsedGameTime;
            if (clipPosition >= clipLength)
            {
                if (loop)
                {
                    clipPosition -= clipLength;
                }
                else
                {
                    action = nextAction;
                    loop = true;
                    clipPosition = TimeSpan.Zero;
                }
            }
        }
    }
}
