// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.GamerServices): avatars, a renderer that draws nothing; animations keep time over 71 identity bones.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarBodyType
    {
        Female = 0,
        Male = 1,
    }

    public class AvatarDescription
    {
        internal AvatarDescription(AvatarBodyType bodyType)
        {
            BodyType = bodyType;
        }

        public static AvatarDescription CreateRandom(AvatarBodyType bodyType)
        {
            // Keeps only the body type and generates nothing random, unlike XNA, where
            // CreateRandom builds a random avatar.
            return new AvatarDescription(bodyType);
        }

        public AvatarBodyType BodyType { get; private set; }

        public bool IsValid
        {
            // Always true in this stub; in XNA it tells whether the description data makes a valid
            // avatar.
            get { return true; }
        }
    }

    public struct AvatarExpression
    {
    }

    public enum AvatarAnimationPreset
    {
        Celebrate,
        Clap,
        FemaleAngry,
        FemaleConfused,
        FemaleCry,
        FemaleIdleCheckNails,
        FemaleIdleFixShoe,
        FemaleIdleLookAround,
        FemaleIdleShiftWeight,
        FemaleLaugh,
        FemaleShocked,
        FemaleYawn,
        MaleAngry,
        MaleConfused,
        MaleCry,
        MaleIdleCheckHand,
        MaleIdleLookAround,
        MaleIdleShiftWeight,
        MaleIdleStretch,
        MaleLaugh,
        MaleSurprised,
        MaleYawn,
        Wave,
    }

    /// <summary>
    /// The 71-bone avatar skeleton: identity bind pose, each bone's parent before it.
    /// </summary>
    internal static class AvatarSkeleton
    {
        public const int BoneCount = 71;

        public static ReadOnlyCollection<Matrix> Identity()
        {
            Matrix[] bones = new Matrix[BoneCount];
            for (int i = 0; i < BoneCount; i++)
            {
                bones[i] = Matrix.Identity;
            }
            return new ReadOnlyCollection<Matrix>(bones);
        }

        public static ReadOnlyCollection<int> Parents()
        {
            int[] parents = new int[BoneCount];
            for (int i = 0; i < BoneCount; i++)
            {
                // A made-up binary-heap layout, not the real avatar skeleton: bone 5's parent is
                // (5-1)/2 = 2.
                parents[i] = (i - 1) / 2;
            }
            parents[0] = -1;
            return new ReadOnlyCollection<int>(parents);
        }
    }

    /// <summary>
    /// Loaded at once; Draw draws nothing.
    /// </summary>
    public class AvatarRenderer : IDisposable
    {
        private readonly ReadOnlyCollection<Matrix> bindPose = AvatarSkeleton.Identity();
        private readonly ReadOnlyCollection<int> parentBones = AvatarSkeleton.Parents();

        public AvatarRenderer(AvatarDescription avatarDescription)
        {
            World = Matrix.Identity;
            View = Matrix.Identity;
            Projection = Matrix.Identity;
        }

        public Matrix World { get; set; }

        public Matrix View { get; set; }

        public Matrix Projection { get; set; }

        public bool IsLoaded
        {
            // True from construction on; XNA's renderer loads its assets asynchronously, so there
            // IsLoaded can stay false for a while.
            get { return !IsDisposed; }
        }

        public bool IsDisposed { get; private set; }

        public ReadOnlyCollection<Matrix> BindPose
        {
            get { return bindPose; }
        }

        public ReadOnlyCollection<int> ParentBones
        {
            get { return parentBones; }
        }

        public void Draw(IList<Matrix> bones, AvatarExpression expression)
        {
        }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }

    /// <summary>
    /// A preset of 3 seconds whose bones stay at identity. Without looping the position stops exactly at Length.
    /// </summary>
    public class AvatarAnimation
    {
        private readonly ReadOnlyCollection<Matrix> boneTransforms = AvatarSkeleton.Identity();

        public AvatarAnimation(AvatarAnimationPreset animationPreset)
        {
            // Every preset lasts 3 seconds and keeps identity bones, unlike XNA, where each preset
            // has its own length and motion.
            Length = TimeSpan.FromSeconds(3);
        }

        public TimeSpan Length { get; private set; }

        public TimeSpan CurrentPosition { get; set; }

        public ReadOnlyCollection<Matrix> BoneTransforms
        {
            get { return boneTransforms; }
        }

        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            TimeSpan position = CurrentPosition + elapsedAnimationTime;
            if (loop)
            {
                position = TimeSpan.FromTicks(position.Ticks % Length.Ticks);
            }
            else if (position > Length)
            {
                position = Length;
            }
            CurrentPosition = position;
        }
    }
}
