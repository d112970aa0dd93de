/*
 * Animates and draws one avatar, and exposes its bone positions so that prop models can be
 * attached to it. The constructor loads 41 keyframed custom clips and 27 preset avatar animations,
 * picks a random idle and reads the camera from the engine's services. Setting PlayerIndex runs
 * LoadAvatar, which builds an AvatarRenderer from the signed-in gamer's avatar or from a random
 * one. Until that renderer exists, Update and Draw skip all avatar work. Each new game time,
 * Update pushes the camera and world matrices to the renderer, advances the clip chosen by
 * CurrentAnimationType, and rebuilds 71 world-space bone matrices that DrawProp multiplies into
 * each prop's transform. Callers steer the avatar through CurrentAnimationType, loop and world,
 * and read endOfAnimation and animationAtMiddle to react to clip progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using CustomAvatarAnimation;

namespace ValdaLor
{
    /// <summary>
    /// A Component owned by a GameScreen. The base constructor receives the parent, and
    /// AssignParent can add the avatar to another screen's component list later.
    /// </summary>
    public class CustomAvatar : Component
    {
        /// <summary>
        /// Fetched once in the constructor from Engine.Services. Update and DrawProp read its
        /// current ViewMatrix and ProjectionMatrix every time, so camera moves are picked up
        /// without reassigning this field.
        /// </summary>
        Camera camera;
        /// <summary>
        /// The avatar's root transform. UpdateAvatarMovement copies it to the renderer each Update,
        /// and BonesToWorldSpace uses that renderer World as the parent of every bone whose parent
        /// index is -1, so moving this matrix moves the drawn body and every attached prop.
        /// </summary>
        public Matrix world;
        Matrix view;
        /// <summary>
        /// A snapshot of the camera projection taken in the constructor. It is handed to each newly
        /// created renderer, and the next Update then replaces it with the camera's current
        /// projection.
        /// </summary>
        Matrix projection;
        /// <summary>
        /// Null until LoadAvatar creates it, and set back to null by UnloadAvatar. Update and Draw
        /// both test for null and skip the avatar while no renderer exists.
        /// </summary>
        public AvatarRenderer avatarRenderer;
        /// <summary>
        /// Holds either the signed-in gamer's avatar or a random male description, whichever
        /// TryToLoadUserAvatar or LoadRandomAvatar last produced.
        /// </summary>
        public AvatarDescription avatarDescription;
        IList<Matrix> currentAnimationPose;
        /// <summary>
        /// Four preset idles built from the first four AvatarAnimationPreset values. AnimationType
        /// values 0 to 3 fall through to the default case in PlayAnimation, which uses the type
        /// value as the index into this array, so those two orders must match.
        /// </summary>
        AvatarAnimation[] idleAnimations = new AvatarAnimation[4];
        /// <summary>
        /// Preset animations at fixed slots. Each named case in PlayAnimation hard-codes its slot,
        /// for example Celebrate reads slot 0 and Wave reads slot 22, so changing the order here
        /// means editing those cases too.
        /// </summary>
        AvatarAnimation[] otherAnimations = new AvatarAnimation[23];
        /// <summary>
        /// One player per custom clip. The slot number is the only link between a loaded asset and
        /// its PlayAnimation case, and ResetAnimations touches every slot, so all 41 must be filled
        /// before it runs.
        /// </summary>
        CustomAvatarAnimationPlayer[] customAnimations = new CustomAvatarAnimationPlayer[41];
        /// <summary>
        /// The custom player that PlayAnimation advanced most recently. Preset and idle cases do
        /// not assign it, so after switching to one of those it still points at the previous custom
        /// clip.
        /// </summary>
        public CustomAvatarAnimationPlayer currentCustomAvatarAnimationPlayer;
        /// <summary>
        /// Passed to the renderer on every Draw together with the current pose. Callers can change
        /// its facial values at any time and the next frame shows them.
        /// </summary>
        public AvatarExpression customExpression = new AvatarExpression();
        /// <summary>
        /// The pose that Draw renders and BonesToWorldSpace converts. Whichever animation
        /// PlayAnimation advanced last supplies it. It stays null until the first PlayAnimation
        /// call that reaches the switch.
        /// </summary>
        public IList<Matrix> currentBoneTransforms;
        AnimationType currentAnimationType;
        /// <summary>
        /// Used only by PlayRandomIdle to choose among the idle slots.
        /// </summary>
        Random random = new Random();

        PlayerIndex playerIndex;
        /// <summary>
        /// Set at the end of the constructor. It decides whether a signed-in gamer's own avatar may
        /// be used, and it blocks the random-avatar fallback in LoadAvatar.
        /// </summary>
        public bool IsUserAvatar = false;
        /// <summary>
        /// Display names for random avatars, chosen by RandomVarClass.GetRandomInt(0, 4) and
        /// written to Name.
        /// </summary>
        List<string> maleNames = new List<string>(5)
        {
            "John", "Ryan", "Jamie", "Joe", " Khan"
        };
        /// <summary>
        /// Name list used when a random avatar's BodyType is not Male.
        /// </summary>
        List<string> femaleNames = new List<string>(5) 
        {
            "Mary", "Julie", "Carie", "Rosy", "Cathy"
        };

        /// <summary>
        /// Handed to PlayAnimation each Update. Only the Die, SkateFall, FallDown, GandolaFall,
        /// MineBlastDie, SpiderKill, Throw and HitBack2 players receive it. Every other custom clip
        /// is always updated with true.
        /// </summary>
        public bool loop = true;
        /// <summary>
        /// Records that the current animation reported or reached its end. For idles, a true value
        /// makes the next PlayAnimation call switch to a new random idle. For other types it is
        /// cleared at the start of each call and, for custom clips, reassigned from the player. The
        /// CurrentAnimationType setter also clears it.
        /// </summary>
        public bool endOfAnimation = false;
        /// <summary>
        /// Copied from the custom player only in the cases that read it. A clip whose case does not
        /// copy it leaves the value from the previous clip in place, so callers should read it only
        /// while such a clip is playing.
        /// </summary>
        public bool animationAtMiddle = false;
        /// <summary>
        /// The return value of TryToLoadUserAvatar. It is true whenever a gamer is signed in at
        /// playerIndex, even when that attempt fell back to a random avatar.
        /// </summary>
        bool userLoaded;
        /// <summary>
        /// World-space matrices for the avatar's 71 bones, in the renderer's bone order. The
        /// constructor fills them with identity so DrawProp has valid data before the renderer
        /// loads. After that, each Update rebuilds them once the renderer reports IsLoaded.
        /// </summary>
        List<Matrix> bonesWorldSpace;

        /// <summary>
        /// Each assignment reloads the avatar, even when the value is unchanged. The old renderer
        /// is disposed first, and a new one is built for the gamer at the new index or a random
        /// one, subject to LoadAvatar's conditions.
        /// </summary>
        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
            set
            {
                playerIndex = value;
                LoadAvatar();
            }
        }

        /// <summary>
        /// The setter clears endOfAnimation, so a finished clip does not make the next
        /// PlayAnimation call jump straight to a random idle. It does not rewind any animation;
        /// ResetAnimations or PlayRandomIdle do that.
        /// </summary>
        public AnimationType CurrentAnimationType
        {
            get 
            { 
                return currentAnimationType; 
            }
            set
            {
                currentAnimationType = value;
                endOfAnimation = false;
            }
        }
        #region Constructor
        /// <summary>
        /// All content loads here run synchronously on the calling thread, so Engine.Content must
        /// be ready and every listed asset must exist. The Camera service must also be registered
        /// before construction, because its matrices are read at the end.
        /// </summary>
        public CustomAvatar(bool isUserAvatar,GameScreen parent)
            : base(parent)
        {
            #region Loading Animations
            // Each asset is read as CustomAvatarAnimationData and wrapped in a player from its
            // Name, Length and Keyframes. The array slot chosen here is the key that PlayAnimation
            // uses, not the asset path.
            CustomAvatarAnimationData animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/walk");
            customAnimations[0] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/Jump");
            customAnimations[1] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/Aim");
            customAnimations[2] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/roundkick");
            customAnimations[3] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);
            // Limits are set only on clips whose PlayAnimation case also copies animationAtMiddle.
            // Here they are 0.1 and 0.9, a wider pair than the 0.2 and 0.7 used by most of the
            // other attack clips.
            customAnimations[3].lowerLimit = 0.1f;
            customAnimations[3].uppeLimit = 0.9f;

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/sitidle");
            customAnimations[4] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/sitopenhand");
            customAnimations[5] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/sitpunch");
            customAnimations[6] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);
            // The sit punch uses 0.2 and 0.9, and the sit defend below uses 0.2 and 0.7. Each pair
            // keeps the lower value below the upper one, with both inside 0 to 1.
            customAnimations[6].lowerLimit = 0.2f;
            customAnimations[6].uppeLimit = 0.9f;

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/sitdefend");
            customAnimations[7] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);
            customAnimations[7].lowerLimit = 0.2f;
            customAnimations[7].uppeLimit = 0.7f;

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/sitheadtilt_less");
            customAnimations[8] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/sitheadtilt_more");
            customAnimations[9] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/standheadtilt_less");
            customAnimations[10] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/normalkick");
            customAnimations[11] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);
            customAnimations[11].lowerLimit = 0.2f;
            customAnimations[11].uppeLimit = 0.7f;

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/die");
            customAnimations[12] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/standheadtilt_more");
            customAnimations[13] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/flying");
            customAnimations[14] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/skate_idle");
            customAnimations[15] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/skate_punch");
            customAnimations[16] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);
            customAnimations[16].lowerLimit = 0.2f;
            customAnimations[16].uppeLimit = 0.7f;

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/skate_tilt");
            customAnimations[17] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/skate_fall");
            customAnimations[18] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/gondola_idle");
            customAnimations[19] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/gondola_punch");
            customAnimations[20] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);
            customAnimations[20].lowerLimit = 0.2f;
            customAnimations[20].uppeLimit = 0.7f;

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/gondola_moveback");
            customAnimations[21] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/gondola_kick");
            customAnimations[22] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);
            customAnimations[22].lowerLimit = 0.2f;
            customAnimations[22].uppeLimit = 0.7f;

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/gondola_squeeze");
            customAnimations[23] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/falling_down");
            customAnimations[24] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/hit_back");
            customAnimations[25] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/hit_back1");
            customAnimations[26] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/thinking");
            customAnimations[27] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/gondola_falling");
            customAnimations[28] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/punch");
            customAnimations[29] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);
            customAnimations[29].lowerLimit = 0.2f;
            customAnimations[29].uppeLimit = 0.7f;

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/custom_idle1");
            customAnimations[30] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/custom_walk1");
            customAnimations[31] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/chopping_down");
            customAnimations[32] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/chopping_up");
            customAnimations[33] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/gethit_bat");
            customAnimations[34] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);


            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/gethit_swingingball");
            customAnimations[35] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/avatar_die_mineblast");
            customAnimations[36] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/avatar_gethit_side");
            customAnimations[37] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/avatar_spiderkilling");
            customAnimations[38] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/avatar_knifeattack");
            customAnimations[39] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);
            // The knife attack's window runs from 0.6 to the full 1.0, later than every other clip
            // given limits. Its case also passes the loop field rather than true.
            customAnimations[39].lowerLimit = 0.6f;
            customAnimations[39].uppeLimit = 1.0f;

            animationData = Engine.Content.Load<CustomAvatarAnimationData>("Content/AvatarAnimations/hit_back2");
            customAnimations[40] = new CustomAvatarAnimationPlayer(animationData.Name, animationData.Length, animationData.Keyframes);
            #endregion

            // Casts 0, 1, 2 and 3 straight to AvatarAnimationPreset, so the idle presets are
            // whatever the enum's first four values are. Slot i then plays for AnimationType value
            // i.
            for (int i = 0; i < idleAnimations.Length; i++)
            {
                idleAnimations[i] = new AvatarAnimation((AvatarAnimationPreset)i);
            }


            // The twenty-three preset slots, 0 through 22, must keep the order that the matching
            // PlayAnimation cases index.
            otherAnimations[0] = new AvatarAnimation(AvatarAnimationPreset.Celebrate);

            otherAnimations[1] = new AvatarAnimation(AvatarAnimationPreset.Clap);

            otherAnimations[2] = new AvatarAnimation(AvatarAnimationPreset.FemaleAngry);

            otherAnimations[3] = new AvatarAnimation(AvatarAnimationPreset.FemaleConfused);

            otherAnimations[4] = new AvatarAnimation(AvatarAnimationPreset.FemaleCry);

            otherAnimations[5] = new AvatarAnimation(AvatarAnimationPreset.FemaleIdleCheckNails);

            otherAnimations[6] = new AvatarAnimation(AvatarAnimationPreset.FemaleIdleFixShoe);

            otherAnimations[7] = new AvatarAnimation(AvatarAnimationPreset.FemaleIdleLookAround);

            otherAnimations[8] = new AvatarAnimation(AvatarAnimationPreset.FemaleIdleShiftWeight);

            otherAnimations[9] = new AvatarAnimation(AvatarAnimationPreset.FemaleLaugh);

            otherAnimations[10] = new AvatarAnimation(AvatarAnimationPreset.FemaleShocked);

            otherAnimations[11] = new AvatarAnimation(AvatarAnimationPreset.FemaleYawn);

            otherAnimations[12] = new AvatarAnimation(AvatarAnimationPreset.MaleAngry);

            otherAnimations[13] = new AvatarAnimation(AvatarAnimationPreset.MaleConfused);

            otherAnimations[14] = new AvatarAnimation(AvatarAnimationPreset.MaleCry);

            otherAnimations[15] = new AvatarAnimation(AvatarAnimationPreset.MaleIdleCheckHand);

            otherAnimations[16] = new AvatarAnimation(AvatarAnimationPreset.MaleIdleLookAround);

            otherAnimations[17] = new AvatarAnimation(AvatarAnimationPreset.MaleIdleShiftWeight);

            otherAnimations[18] = new AvatarAnimation(AvatarAnimationPreset.MaleIdleStretch);

            otherAnimations[19] = new AvatarAnimation(AvatarAnimationPreset.MaleLaugh);

            otherAnimations[20] = new AvatarAnimation(AvatarAnimationPreset.MaleSurprised);

            otherAnimations[21] = new AvatarAnimation(AvatarAnimationPreset.MaleYawn);

            otherAnimations[22] = new AvatarAnimation(AvatarAnimationPreset.Wave);

            // Only sets the animation type and rewinds one idle, so it can run before the camera
            // and renderer exist.
            PlayRandomIdle();

            #region Loading avatar
            // The view and projection are read once here. Update and DrawProp later read the
            // camera directly.
            camera = Engine.Services.GetService<Camera>();
            view = camera.ViewMatrix;
            projection = camera.ProjectionMatrix;
            world = Matrix.Identity;
            #endregion

            // The count 71 must match the fixed loop bound in BonesToWorldSpace and any bone
            // number passed to DrawProp. Pre-adding identity matrices lets BonesToWorldSpace
            // assign by index instead of adding entries.
            bonesWorldSpace = new List<Matrix>(71);
            for (int i = 0; i < 71; i++)
                bonesWorldSpace.Add(Matrix.Identity);

            // No avatar is loaded during construction, so this flag first takes effect when
            // PlayerIndex is assigned.
            IsUserAvatar = isUserAvatar;
        }
        #endregion
        /// <summary>
        /// The Contains check keeps the avatar from appearing twice in one screen's list. A
        /// duplicate entry would call Update and Draw twice per frame, and only the Update call
        /// would be deduplicated by lastUpdateTime.
        /// </summary>
        public void AssignParent(GameScreen parent)
        {
            if (!parent.components.Contains(this))
            {
                parent.components.Add(this);
            }
        }
        private void PlayRandomIdle()
        {
            // random.Next(3) yields 0, 1 or 2, so the fourth idle slot is never chosen here. Set
            // through CurrentAnimationType, which clears endOfAnimation, so the new idle plays.
            CurrentAnimationType = (AnimationType)random.Next(3);
            // The idle is updated with loop false and detected as finished when CurrentPosition
            // equals Length. Without this rewind, an idle chosen again after it ended would still
            // sit at its end and be reported finished on the next frame.
            idleAnimations[(int)currentAnimationType].CurrentPosition = TimeSpan.Zero;
        }
        /// <summary>
        /// Starting at TimeSpan.MinValue guarantees the first Update call differs from it and runs.
        /// </summary>
        TimeSpan lastUpdateTime = TimeSpan.MinValue;
        public override void Update()
        {
            // Its screens and the games both call Update: the animation advances once a frame, so
            // the frame a clip ends is the one the game sees.
            if (Engine.GameTime.TotalGameTime == lastUpdateTime)
                return;
            lastUpdateTime = Engine.GameTime.TotalGameTime;
            if (avatarRenderer != null)
            {
                // Refreshed every frame so that camera movement reaches the renderer without the
                // camera having to know about the avatar.
                avatarRenderer.View = camera.ViewMatrix;
                avatarRenderer.Projection = camera.ProjectionMatrix;
                // Runs before BonesToWorldSpace so the renderer World used as the root of the bone
                // chain is this frame's world matrix.
                UpdateAvatarMovement();
                // The same loop field is passed in every frame, so a change to loop takes effect
                // on the next Update.
                PlayAnimation(currentAnimationType, loop);
                // BindPose and ParentBones are usable only after the renderer reports it has
                // loaded. Until then, bonesWorldSpace keeps its last values, which are identity
                // for a new avatar, and props attached to bones are drawn relative to the world
                // origin.
                if (avatarRenderer.IsLoaded)
                    BonesToWorldSpace(avatarRenderer, currentBoneTransforms, bonesWorldSpace);
            }
            base.Update();
        }
        /// <summary>
        /// Rewinds only the 41 custom players, setting both the keyframe index and the time
        /// position to zero. The preset and idle animations keep their positions.
        /// </summary>
        public void ResetAnimations()
        {
            for (int i = 0; i < customAnimations.Length; i++)
            {
                customAnimations[i].currentKeyframe = 0;
                customAnimations[i].CurrentPosition = TimeSpan.Zero;
            }
        }
        private void PlayAnimation(AnimationType currentType, bool loop)
        {
            // endOfAnimation is cleared every call, so for a clip the flag reflects only this
            // frame's Update result. An idle (values 0 to 3) that reached its end keeps it, so the
            // else branch picks the next random idle.
            if ((int)currentType >= idleAnimations.Length)
                endOfAnimation = false;
        // Worked example: idle slot 1 reaches its Length, so the default case sets endOfAnimation.
        // The next call does not clear it, because 1 is below 4, and it takes the else branch.
        // That branch picks a new idle, clears the flag and rewinds the idle, but advances no
        // bones, so the previous pose is drawn for one extra frame.
        if(!endOfAnimation)
        {
            // Every custom case follows the same steps. It records the player as current, advances
            // it by this frame's elapsed time, stores the player's end result in endOfAnimation,
            // and takes the player's BoneTransforms as the pose to draw.
            switch(currentType)
            {
                #region WALK START
                case AnimationType.Walk:
                    currentCustomAvatarAnimationPlayer = customAnimations[0];
                    // The walk clip always receives true, so whether it repeats does not depend on
                    // the loop field. Its end result is still written to endOfAnimation, which
                    // callers may read for this frame.
                    endOfAnimation = customAnimations[0].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = customAnimations[0].BoneTransforms;
                    break;
                case AnimationType.Jump:
                    currentCustomAvatarAnimationPlayer = customAnimations[1];
                    endOfAnimation = customAnimations[1].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = customAnimations[1].BoneTransforms;
                    break;
                case AnimationType.Aim:
                    currentCustomAvatarAnimationPlayer = customAnimations[2];
                    endOfAnimation = customAnimations[2].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = customAnimations[2].BoneTransforms;
                    break;
                case AnimationType.RoundKick:
                    currentCustomAvatarAnimationPlayer = customAnimations[3];
                    endOfAnimation = customAnimations[3].Update(Engine.GameTime.ElapsedGameTime, true);
                    // Attack cases such as this one copy animationAtMiddle after the update, so
                    // the value reflects the position the clip has just reached.
                    animationAtMiddle = customAnimations[3].animationAtMiddle;
                    currentBoneTransforms = customAnimations[3].BoneTransforms;
                    break;
                #endregion WALK END

                #region SIT START
                case AnimationType.SitIdle:
                    currentCustomAvatarAnimationPlayer = customAnimations[4];
                    endOfAnimation = customAnimations[4].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = customAnimations[4].BoneTransforms;
                break;
                case AnimationType.SitWave:
                    currentCustomAvatarAnimationPlayer = customAnimations[5];
                    endOfAnimation = customAnimations[5].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = customAnimations[5].BoneTransforms;
                break;
                case AnimationType.SitPunch:
                    currentCustomAvatarAnimationPlayer = customAnimations[6];
                    endOfAnimation = customAnimations[6].Update(Engine.GameTime.ElapsedGameTime, true);
                    animationAtMiddle = customAnimations[6].animationAtMiddle;
                    currentBoneTransforms = customAnimations[6].BoneTransforms;
                break;
                case AnimationType.SitDefend:
                    currentCustomAvatarAnimationPlayer = customAnimations[7];
                    endOfAnimation = customAnimations[7].Update(Engine.GameTime.ElapsedGameTime, true);
                    animationAtMiddle = customAnimations[7].animationAtMiddle;
                    currentBoneTransforms = customAnimations[7].BoneTransforms;
                break;
                case AnimationType.SitHeadTiltLess:
                    currentCustomAvatarAnimationPlayer = customAnimations[8];
                    endOfAnimation = customAnimations[8].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = customAnimations[8].BoneTransforms;
                break;
                case AnimationType.SitHeadTiltMore:
                    currentCustomAvatarAnimationPlayer = customAnimations[9];
                    endOfAnimation = customAnimations[9].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = customAnimations[9].BoneTransforms;
                    break;
                #endregion SIT END

                case AnimationType.StandHeadTiltLess:
                    currentCustomAvatarAnimationPlayer = customAnimations[10];
                    endOfAnimation = customAnimations[10].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = customAnimations[10].BoneTransforms;
                    break;
                case AnimationType.NormalKick:
                    currentCustomAvatarAnimationPlayer = customAnimations[11];
                    endOfAnimation = customAnimations[11].Update(Engine.GameTime.ElapsedGameTime, true);
                    animationAtMiddle = customAnimations[11].animationAtMiddle;
                    currentBoneTransforms = customAnimations[11].BoneTransforms;
                    break;
                case AnimationType.Die:
                    currentCustomAvatarAnimationPlayer = customAnimations[12];
                    // Die passes the loop field rather than a fixed true, so the caller decides
                    // how this clip is updated. FallDown, SkateFall, GandolaFall, MineBlastDie,
                    // SpiderKill, Throw and HitBack2 do the same.
                    endOfAnimation = customAnimations[12].Update(Engine.GameTime.ElapsedGameTime, loop);
                    currentBoneTransforms = customAnimations[12].BoneTransforms;
                    break;
                case AnimationType.StandHeadTiltMore:
                    currentCustomAvatarAnimationPlayer = customAnimations[13];
                    endOfAnimation = customAnimations[13].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = customAnimations[13].BoneTransforms;
                    break;

                #region Skate
                case AnimationType.Flying:
                    currentCustomAvatarAnimationPlayer = customAnimations[14];
                    endOfAnimation = customAnimations[14].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = customAnimations[14].BoneTransforms;
                    break;
                case AnimationType.SkateIdle:
                    currentCustomAvatarAnimationPlayer = customAnimations[15];
                    endOfAnimation = customAnimations[15].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = customAnimations[15].BoneTransforms;
                    break;
                case AnimationType.SkatePunch:
                    currentCustomAvatarAnimationPlayer = customAnimations[16];
                    endOfAnimation = customAnimations[16].Update(Engine.GameTime.ElapsedGameTime, true);
                    animationAtMiddle = customAnimations[16].animationAtMiddle;
                    currentBoneTransforms = customAnimations[16].BoneTransforms;
                    break;
                case AnimationType.SkateTilt:
                    currentCustomAvatarAnimationPlayer = customAnimations[17];
                    endOfAnimation = customAnimations[17].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = customAnimations[17].BoneTransforms;
                    break;
                // SkateFall is one of the clips updated with the loop field rather than true.
                case AnimationType.SkateFall:
                   
                    currentCustomAvatarAnimationPlayer = customAnimations[18];
                    endOfAnimation = customAnimations[18].Update(Engine.GameTime.ElapsedGameTime, loop);
                    currentBoneTransforms = customAnimations[18].BoneTransforms;
                    break;
                #endregion Skate

                #region Gondola
                case AnimationType.GondolaIdle:
                    currentCustomAvatarAnimationPlayer = customAnimations[19];
                    endOfAnimation = customAnimations[19].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = customAnimations[19].BoneTransforms;
                    break;
                case AnimationType.GondolaPunch:
                    currentCustomAvatarAnimationPlayer = customAnimations[20];
                    endOfAnimation = customAnimations[20].Update(Engine.GameTime.ElapsedGameTime, true);
                    animationAtMiddle = customAnimations[20].animationAtMiddle;
                    currentBoneTransforms = customAnimations[20].BoneTransforms;
                    break;
                case AnimationType.GondolaMoveBack:
                    currentCustomAvatarAnimationPlayer = customAnimations[21];
                    endOfAnimation = customAnimations[21].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = customAnimations[21].BoneTransforms;
                    break;
                case AnimationType.GondolaKick:
                    currentCustomAvatarAnimationPlayer = customAnimations[22];
                    endOfAnimation = customAnimations[22].Update(Engine.GameTime.ElapsedGameTime, true);
                    animationAtMiddle = customAnimations[22].animationAtMiddle;
                    currentBoneTransforms = customAnimations[22].BoneTransforms;
                    break;
                case AnimationType.GondolaSqueeze:
                    currentCustomAvatarAnimationPlayer = customAnimations[23];
                    endOfAnimation = customAnimations[23].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = customAnimations[23].BoneTransforms;
                    break;
                #endregion Gondola

                case AnimationType.FallDown:
                    currentCustomAvatarAnimationPlayer = customAnimations[24];
                    endOfAnimation = customAnimations[24].Update(Engine.GameTime.ElapsedGameTime, loop);
                    currentBoneTransforms = customAnimations[24].BoneTransforms;
                    break;
                case AnimationType.HitBack:
                    currentCustomAvatarAnimationPlayer = customAnimations[25];
                    endOfAnimation = customAnimations[25].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = customAnimations[25].BoneTransforms;
                    break;
                case AnimationType.HitBack1:
                    currentCustomAvatarAnimationPlayer = customAnimations[26];
                    endOfAnimation = customAnimations[26].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = customAnimations[26].BoneTransforms;
                    break;
                case AnimationType.Thinking:
                    currentCustomAvatarAnimationPlayer = customAnimations[27];
                    endOfAnimation = customAnimations[27].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = customAnimations[27].BoneTransforms;
                    break;
                case AnimationType.GandolaFall:
                    currentCustomAvatarAnimationPlayer = customAnimations[28];
                    endOfAnimation = customAnimations[28].Update(Engine.GameTime.ElapsedGameTime, loop);
                    currentBoneTransforms = customAnimations[28].BoneTransforms;
                    break;
                case AnimationType.Punch:
                    currentCustomAvatarAnimationPlayer = customAnimations[29];
                    endOfAnimation = customAnimations[29].Update(Engine.GameTime.ElapsedGameTime, true);
                    animationAtMiddle = customAnimations[29].animationAtMiddle;
                    currentBoneTransforms = customAnimations[29].BoneTransforms;
                    break;
                case AnimationType.CustomIdle1:
                    currentCustomAvatarAnimationPlayer = customAnimations[30];
                    endOfAnimation = customAnimations[30].Update(Engine.GameTime.ElapsedGameTime, true);
                    animationAtMiddle = customAnimations[30].animationAtMiddle;
                    currentBoneTransforms = customAnimations[30].BoneTransforms;
                    break;
                case AnimationType.CustomWalk1:
                    currentCustomAvatarAnimationPlayer = customAnimations[31];
                    endOfAnimation = customAnimations[31].Update(Engine.GameTime.ElapsedGameTime, true);
                    animationAtMiddle = customAnimations[31].animationAtMiddle;
                    currentBoneTransforms = customAnimations[31].BoneTransforms;
                    break;
                case AnimationType.ChoppingDown:
                    currentCustomAvatarAnimationPlayer = customAnimations[32];
                    endOfAnimation = customAnimations[32].Update(Engine.GameTime.ElapsedGameTime, true);
                    animationAtMiddle = customAnimations[32].animationAtMiddle;
                    currentBoneTransforms = customAnimations[32].BoneTransforms;
                    break;
                case AnimationType.ChoppingUp:
                    currentCustomAvatarAnimationPlayer = customAnimations[33];
                    endOfAnimation = customAnimations[33].Update(Engine.GameTime.ElapsedGameTime, true);
                    animationAtMiddle = customAnimations[33].animationAtMiddle;
                    currentBoneTransforms = customAnimations[33].BoneTransforms;
                    break;
                case AnimationType.GetHitBat:
                    currentCustomAvatarAnimationPlayer = customAnimations[34];
                    endOfAnimation = customAnimations[34].Update(Engine.GameTime.ElapsedGameTime, true);
                    animationAtMiddle = customAnimations[34].animationAtMiddle;
                    currentBoneTransforms = customAnimations[34].BoneTransforms;
                    break;
                case AnimationType.GetHitSwingBall:
                    currentCustomAvatarAnimationPlayer = customAnimations[35];
                    endOfAnimation = customAnimations[35].Update(Engine.GameTime.ElapsedGameTime, true);
                    animationAtMiddle = customAnimations[35].animationAtMiddle;
                    currentBoneTransforms = customAnimations[35].BoneTransforms;
                    break;
                case AnimationType.MineBlastDie:
                    currentCustomAvatarAnimationPlayer = customAnimations[36];
                    endOfAnimation = customAnimations[36].Update(Engine.GameTime.ElapsedGameTime, loop);
                    animationAtMiddle = customAnimations[36].animationAtMiddle;
                    currentBoneTransforms = customAnimations[36].BoneTransforms;
                    break;
                case AnimationType.GetHitSide:
                    currentCustomAvatarAnimationPlayer = customAnimations[37];
                    endOfAnimation = customAnimations[37].Update(Engine.GameTime.ElapsedGameTime, true);
                    animationAtMiddle = customAnimations[37].animationAtMiddle;
                    currentBoneTransforms = customAnimations[37].BoneTransforms;
                    break;
                case AnimationType.SpiderKill:
                    currentCustomAvatarAnimationPlayer = customAnimations[38];
                    endOfAnimation = customAnimations[38].Update(Engine.GameTime.ElapsedGameTime, loop);
                    animationAtMiddle = customAnimations[38].animationAtMiddle;
                    currentBoneTransforms = customAnimations[38].BoneTransforms;
                    break;
                case AnimationType.Throw:
                    currentCustomAvatarAnimationPlayer = customAnimations[39];
                    endOfAnimation = customAnimations[39].Update(Engine.GameTime.ElapsedGameTime, loop);
                    animationAtMiddle = customAnimations[39].animationAtMiddle;
                    currentBoneTransforms = customAnimations[39].BoneTransforms;
                    break;
                case AnimationType.HitBack2:
                    currentCustomAvatarAnimationPlayer = customAnimations[40];
                    endOfAnimation = customAnimations[40].Update(Engine.GameTime.ElapsedGameTime, loop);
                    animationAtMiddle = customAnimations[40].animationAtMiddle;
                    currentBoneTransforms = customAnimations[40].BoneTransforms;
                    break;
                // Preset animations return nothing from Update, so the end is inferred by
                // comparing CurrentPosition with Length for exact equality. These cases never set
                // currentCustomAvatarAnimationPlayer.
                case AnimationType.Celebrate:
                    // The preset is advanced with loop true, so it repeats rather than holding its
                    // last frame.
                    otherAnimations[0].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = otherAnimations[0].BoneTransforms;
                    // Because endOfAnimation was cleared at the top of this call, it is true only
                    // on a frame where this equality holds. The switch to an idle happens only
                    // when the caller sets a new type.
                    if (otherAnimations[0].CurrentPosition == otherAnimations[0].Length)
                    {
                        endOfAnimation = true;
                    }
                    break;
                case AnimationType.Clap:
                    otherAnimations[1].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = otherAnimations[1].BoneTransforms;
                    if (otherAnimations[1].CurrentPosition == otherAnimations[1].Length)
                    {
                        endOfAnimation = true;
                    }
                    break;
                case AnimationType.FemaleAngry:
                    otherAnimations[2].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = otherAnimations[2].BoneTransforms;
                    if (otherAnimations[2].CurrentPosition == otherAnimations[2].Length)
                    {
                        endOfAnimation = true;
                    }
                    break;
                case AnimationType.FemaleConfused:
                    otherAnimations[3].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = otherAnimations[3].BoneTransforms;
                    if (otherAnimations[3].CurrentPosition == otherAnimations[3].Length)
                    {
                        endOfAnimation = true;
                    }
                    break;
                case AnimationType.FemaleCry:
                    otherAnimations[4].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = otherAnimations[4].BoneTransforms;
                    if (otherAnimations[4].CurrentPosition == otherAnimations[4].Length)
                    {
                        endOfAnimation = true;
                    }
                    break;
                case AnimationType.FemaleIdleCheckNails:
                    otherAnimations[5].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = otherAnimations[5].BoneTransforms;
                    if (otherAnimations[5].CurrentPosition == otherAnimations[5].Length)
                    {
                        endOfAnimation = true;
                    }
                    break;
                case AnimationType.FemaleIdleFixShoe:
                    otherAnimations[6].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = otherAnimations[6].BoneTransforms;
                    if (otherAnimations[6].CurrentPosition == otherAnimations[6].Length)
                    {
                        endOfAnimation = true;
                    }
                    break;
                case AnimationType.FemaleIdleLookAround:
                    otherAnimations[7].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = otherAnimations[7].BoneTransforms;
                    if (otherAnimations[7].CurrentPosition == otherAnimations[7].Length)
                    {
                        endOfAnimation = true;
                    }
                    break;
                case AnimationType.FemaleIdleShiftWeight:
                    otherAnimations[8].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = otherAnimations[8].BoneTransforms;
                    if (otherAnimations[8].CurrentPosition == otherAnimations[8].Length)
                    {
                        endOfAnimation = true;
                    }
                    break;
                case AnimationType.FemaleLaugh:
                    otherAnimations[9].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = otherAnimations[9].BoneTransforms;
                    if (otherAnimations[9].CurrentPosition == otherAnimations[9].Length)
                    {
                        endOfAnimation = true;
                    }
                    break;
                case AnimationType.FemaleShocked:
                    otherAnimations[10].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = otherAnimations[10].BoneTransforms;
                    if (otherAnimations[10].CurrentPosition == otherAnimations[10].Length)
                    {
                        endOfAnimation = true;
                    }
                    break;
                case AnimationType.FemaleYawn:
                    otherAnimations[11].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = otherAnimations[11].BoneTransforms;
                    if (otherAnimations[11].CurrentPosition == otherAnimations[11].Length)
                    {
                        endOfAnimation = true;
                    }
                    break;
                case AnimationType.MaleAngry:
                    otherAnimations[12].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = otherAnimations[12].BoneTransforms;
                    if (otherAnimations[12].CurrentPosition == otherAnimations[12].Length)
                    {
                        endOfAnimation = true;
                    }
                    break;
                case AnimationType.MaleConfused:
                    otherAnimations[13].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = otherAnimations[13].BoneTransforms;
                    if (otherAnimations[13].CurrentPosition == otherAnimations[13].Length)
                    {
                        endOfAnimation = true;
                    }
                    break;
                case AnimationType.MaleCry:
                    otherAnimations[14].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = otherAnimations[14].BoneTransforms;
                    if (otherAnimations[14].CurrentPosition == otherAnimations[14].Length)
                    {
                        endOfAnimation = true;
                    }
                    break;
                case AnimationType.MaleIdleCheckHand:
                    otherAnimations[15].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = otherAnimations[15].BoneTransforms;
                    if (otherAnimations[15].CurrentPosition == otherAnimations[15].Length)
                    {
                        endOfAnimation = true;
                    }
                    break;
                case AnimationType.MaleIdleLookAround:
                    otherAnimations[16].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = otherAnimations[16].BoneTransforms;
                    if (otherAnimations[16].CurrentPosition == otherAnimations[16].Length)
                    {
                        endOfAnimation = true;
                    }
                    break;
                case AnimationType.MaleIdleShiftWeight:
                    otherAnimations[17].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = otherAnimations[17].BoneTransforms;
                    if (otherAnimations[17].CurrentPosition == otherAnimations[17].Length)
                    {
                        endOfAnimation = true;
                    }
                    break;
                case AnimationType.MaleIdleStretch:
                    otherAnimations[18].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = otherAnimations[18].BoneTransforms;
                    if (otherAnimations[18].CurrentPosition == otherAnimations[18].Length)
                    {
                        endOfAnimation = true;
                    }
                    break;
                case AnimationType.MaleLaugh:
                    otherAnimations[19].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = otherAnimations[19].BoneTransforms;
                    if (otherAnimations[19].CurrentPosition == otherAnimations[19].Length)
                    {
                        endOfAnimation = true;
                    }
                    break;
                case AnimationType.MaleSurprised:
                    otherAnimations[20].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = otherAnimations[20].BoneTransforms;
                    if (otherAnimations[20].CurrentPosition == otherAnimations[20].Length)
                    {
                        endOfAnimation = true;
                    }
                    break;
                case AnimationType.MaleYawn:
                    otherAnimations[21].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = otherAnimations[21].BoneTransforms;
                    if (otherAnimations[21].CurrentPosition == otherAnimations[21].Length)
                    {
                        endOfAnimation = true;
                    }
                    break;
                case AnimationType.Wave:
                    otherAnimations[22].Update(Engine.GameTime.ElapsedGameTime, true);
                    currentBoneTransforms = otherAnimations[22].BoneTransforms;
                    if (otherAnimations[22].CurrentPosition == otherAnimations[22].Length)
                    {
                        endOfAnimation = true;
                    }
                    break;
                // Reached by AnimationType values 0 to 3, which index idleAnimations directly. A
                // value outside that range that has no case of its own would index past the array.
                default:
                    // Passing false lets the idle stop at its end instead of wrapping, so
                    // CurrentPosition can equal Length and the end can be detected.
                    idleAnimations[(int)currentType].Update(Engine.GameTime.ElapsedGameTime, false);
                    currentBoneTransforms = idleAnimations[(int)currentType].BoneTransforms;
                    if (idleAnimations[(int)currentType].CurrentPosition == idleAnimations[(int)currentType].Length)
                    {
                        endOfAnimation = true;
                    }
                    break;
            }
        }
        else if (endOfAnimation)
        {
            PlayRandomIdle();
        }
        }
        private void HandleAvatarInput()
        {

        }
        /// <summary>
        /// Copies the public world matrix to the renderer. Update calls this before
        /// BonesToWorldSpace so the bone chain uses this frame's world.
        /// </summary>
        private void UpdateAvatarMovement()
        {
            if (avatarRenderer != null)
            {
                avatarRenderer.World = world;
            }
        }
        /// <summary>
        /// Falls back to a random avatar only if no gamer is signed in at playerIndex, more than 3
        /// seconds of game time have passed, and IsUserAvatar is false. Example: setting
        /// PlayerIndex at 2 seconds with no gamer signed in leaves the renderer null, because
        /// TryToLoadUserAvatar already unloaded it. The avatar stays hidden until PlayerIndex is
        /// assigned again later.
        /// </summary>
        private void LoadAvatar()
        {
            userLoaded = TryToLoadUserAvatar();
            if(!userLoaded && Engine.GameTime.TotalGameTime.TotalSeconds>3 && !IsUserAvatar)
            {
                LoadRandomAvatar();
            }
        }
        /// <summary>
        /// Always disposes the current renderer first. When a gamer is signed in, it uses that
        /// gamer's avatar and gamertag only if the description is valid and IsUserAvatar is true;
        /// otherwise it loads a random avatar. It returns true in both of those cases and false
        /// only when no gamer is signed in at that index.
        /// </summary>
        private bool TryToLoadUserAvatar()
        {
            UnloadAvatar();
            if (Gamer.SignedInGamers[playerIndex] != null)
            {
                avatarDescription = Gamer.SignedInGamers[playerIndex].Avatar;
                if (avatarDescription.IsValid && IsUserAvatar)
                {
                    avatarRenderer = new AvatarRenderer(avatarDescription);
                    avatarRenderer.Projection = projection;
                    // The gamertag replaces Name only on this path. A random avatar takes its name
                    // from the name lists instead.
                    Name = Gamer.SignedInGamers[playerIndex].Gamertag;
                }
                else
                    LoadRandomAvatar();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Disposes any existing renderer, then creates a random description with
        /// AvatarBodyType.Male and a renderer for it. It reuses the constructor's projection
        /// snapshot until the next Update refreshes it from the camera.
        /// </summary>
        private void LoadRandomAvatar()
        {
            UnloadAvatar();
            avatarDescription = AvatarDescription.CreateRandom(AvatarBodyType.Male);
            avatarRenderer = new AvatarRenderer(avatarDescription);
            avatarRenderer.Projection = projection;
            // The name list is chosen from the BodyType of the description actually created, not
            // from the body type that was requested.
            if (avatarDescription.BodyType == AvatarBodyType.Male)
            {
                Name = maleNames[RandomVarClass.GetRandomInt(0, 4)];
            }
            else
            {
                Name = femaleNames[RandomVarClass.GetRandomInt(0, 4)];
            }
        }

        /// <summary>
        /// Dispose releases the renderer's resources. Setting the field to null makes Update and
        /// Draw skip the avatar until a new renderer is created, and keeps a second unload from
        /// disposing the same renderer again.
        /// </summary>
        private void UnloadAvatar()
        {
            if (avatarRenderer != null)
            {
                avatarRenderer.Dispose();
                avatarRenderer = null;
            }
        }


        /// <summary>
        /// Draws the body with the pose from the last PlayAnimation call and the current
        /// expression, but only while the component is Visible and a renderer exists. base.Draw
        /// runs in every case.
        /// </summary>
        public override void Draw()
        {
            if (Visible && avatarRenderer != null)
            {
                avatarRenderer.Draw(currentBoneTransforms, customExpression);
            }
            base.Draw();
        }
        /// <summary>
        /// Draw Prop attached to Avatar
        /// </summary>
        public void DrawProp(GameObject prop, int boneNumber, Vector3 posOffset = default(Vector3))
        {
            // These render states are set and never restored, so anything drawn afterwards
            // inherits opaque blending with One and Zero unless it sets its own states.
            Engine.GraphicsDevice.RenderState.AlphaBlendEnable = false;
            // Set the alpha blend function.
            Engine.GraphicsDevice.RenderState.SourceBlend = Blend.One;
            // Set the alpha source and destination blend values.
            Engine.GraphicsDevice.RenderState.DestinationBlend = Blend.Zero;

            // The prop is first turned -20 degrees about Y, then scaled by prop.Scale, then moved
            // by posOffset, all in the bone's local space. Example: a posOffset of (0, 0.1, 0)
            // shifts the prop 0.1 units along the bone's own Y axis after the bone's rotation is
            // applied.
            Matrix propWorldMatrix = Matrix.CreateRotationY(MathHelper.ToRadians(-20)) *
                Matrix.CreateScale(prop.Scale) *
                Matrix.CreateTranslation(posOffset);

            // Every mesh effect is cast to BasicEffect, so the prop model must use that effect
            // type on all its meshes.
            foreach (ModelMesh mesh in prop.Model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    // boneNumber must lie between 0 and 70. The matrix is the one computed in the
                    // last Update, so a prop drawn before the renderer loads sits relative to the
                    // origin.
                    effect.World = propWorldMatrix * bonesWorldSpace[boneNumber];
                    effect.View = camera.ViewMatrix;
                    effect.Projection = camera.ProjectionMatrix;
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Each bone's world matrix is its animated local transform times its bind pose, times the
        /// world matrix of its parent. Bones with parent -1 use the renderer's World instead.
        /// Example: a root bone 0 gets pose[0] * bind[0] * World. A child reads
        /// boneToUpdate[parent] as it is at that moment, so a parent with a lower index already
        /// holds this frame's value.
        /// </summary>
        private static void BonesToWorldSpace(AvatarRenderer renderer, IList<Matrix> animationPose, List<Matrix> boneToUpdate)
        {
            IList<Matrix> bindPose = renderer.BindPose;
            IList<int> parentBones = renderer.ParentBones;

            // The bound 71 is fixed, so animationPose, BindPose, ParentBones and boneToUpdate must
            // each hold at least 71 entries.
            for (int i = 0; i < 71; ++i)
            {
                Matrix parentBone = parentBones[i] != -1 ? boneToUpdate[parentBones[i]] : renderer.World;
                boneToUpdate[i] = Matrix.Multiply(Matrix.Multiply(animationPose[i], bindPose[i]), parentBone);
            }
        }
    }
}
