using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace CustomAvatarAnimation
{
    /// <summary>
    /// One bone's local transform from a given time of the clip on.
    /// </summary>
    public class Keyframe
    {
        public Keyframe(int bone, TimeSpan time, Matrix transform)
        {
            Bone = bone;
            Time = time;
            Transform = transform;
        }

        public int Bone { get; private set; }

        public TimeSpan Time { get; private set; }

        public Matrix Transform { get; private set; }
    }

    /// <summary>
    /// A custom avatar clip as loaded from content: its length and its keyframes in time order.
    /// </summary>
    public class CustomAvatarAnimationData
    {
        /// <summary>
        /// The blank clip the content manager loads: one second long, every one of the 71 avatar
        /// bones at rest from the start.
        /// </summary>
        internal CustomAvatarAnimationData()
        {
            Length = TimeSpan.FromSeconds(1);
            Keyframes = new List<Keyframe>(71);
            for (int bone = 0; bone < 71; bone++)
            {
                Keyframes.Add(new Keyframe(bone, TimeSpan.Zero, Matrix.Identity));
            }
        }

        public string Name { get; set; }

        public TimeSpan Length { get; private set; }

        public List<Keyframe> Keyframes { get; private set; }
    }

    /// <summary>
    /// Plays a custom avatar clip: advances its position, poses the 71 bones from the keyframes
    /// reached so far, reports the end of the clip and whether the position lies in the clip's
    /// middle window.
    /// </summary>
    public class CustomAvatarAnimationPlayer
    {
        TimeSpan length;
        List<Keyframe> keyframes;
        TimeSpan currentPosition;
        Matrix[] boneTransforms = new Matrix[71];

        /// <summary>
        /// Index of the next keyframe to apply.
        /// </summary>
        public int currentKeyframe;
        // The middle window, as fractions of Length. By default it is empty, so a clip that sets
        // no limits (idles, walks, hit reactions) never counts as the middle of an attack.
        public float lowerLimit = 1f;
        public float uppeLimit = 0f;
        public bool animationAtMiddle;

        public CustomAvatarAnimationPlayer(string name, TimeSpan length, List<Keyframe> keyframes)
        {
            this.length = length;
            this.keyframes = keyframes;
            for (int i = 0; i < boneTransforms.Length; i++)
            {
                boneTransforms[i] = Matrix.Identity;
            }
        }

        public TimeSpan CurrentPosition
        {
            get { return currentPosition; }
            set { currentPosition = value; }
        }

        public IList<Matrix> BoneTransforms
        {
            get { return boneTransforms; }
        }

        /// <summary>
        /// Advances the clip by elapsed. Returns true when the clip ends: on the frame it wraps
        /// when looping; when not looping it stops at Length and reports the end while it is there.
        /// </summary>
        public bool Update(TimeSpan elapsed, bool loop)
        {
            TimeSpan position = currentPosition + elapsed;
            bool ended = position >= length;
            if (ended)
            {
                position = loop ? TimeSpan.FromTicks(position.Ticks % length.Ticks) : length;
            }
            // Going back in time (a wrap) replays the keyframes from the first one.
            if (position < currentPosition)
            {
                currentKeyframe = 0;
            }
            currentPosition = position;

            while (currentKeyframe < keyframes.Count && keyframes[currentKeyframe].Time <= currentPosition)
            {
                boneTransforms[keyframes[currentKeyframe].Bone] = keyframes[currentKeyframe].Transform;
                currentKeyframe++;
            }

            float fraction = (float)((double)currentPosition.Ticks / length.Ticks);
            animationAtMiddle = fraction >= lowerLimit && fraction <= uppeLimit;
            return ended;
        }
    }
}

namespace AvatarCustomAnimation
{
    /// <summary>
    /// Gives the namespace that WaterClass names in a using directive; nothing uses it.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}
