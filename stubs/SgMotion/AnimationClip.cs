// Stand-in for SgMotion (skinned model animation): a small working replacement; clips hold per-bone keyframes sampled by linear interpolation.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace SgMotion
{
    /// <summary>
    /// A bone's local pose at a time: translation from its parent and rotation as yaw, pitch, roll.
    /// </summary>
    internal struct BoneKeyframe
    {
        public BoneKeyframe(double seconds, Vector3 translation, Vector3 rotation)
        {
            Time = TimeSpan.FromSeconds(seconds);
            Translation = translation;
            Rotation = rotation;
        }

        public TimeSpan Time;
        public Vector3 Translation;
        public Vector3 Rotation;
    }

    public class AnimationClip
    {
        internal AnimationClip(TimeSpan duration, Dictionary<int, BoneKeyframe[]> channels)
        {
            Duration = duration;
            this.channels = channels;
        }

        readonly Dictionary<int, BoneKeyframe[]> channels;

        internal TimeSpan Duration { get; private set; }

        /// <summary>
        /// The bone's pose at the given time, interpolated between the keyframes around it; false
        /// when the clip does not move that bone.
        /// </summary>
        internal bool TryGetPose(int bone, TimeSpan time, out BoneKeyframe pose)
        {
            BoneKeyframe[] keyframes;
            if (!channels.TryGetValue(bone, out keyframes))
            {
                pose = default(BoneKeyframe);
                return false;
            }
            int next = 0;
            while (next < keyframes.Length && keyframes[next].Time <= time)
            {
                next++;
            }
            if (next == 0 || next == keyframes.Length)
            {
                pose = keyframes[next == 0 ? 0 : keyframes.Length - 1];
                return true;
            }
            BoneKeyframe from = keyframes[next - 1];
            BoneKeyframe to = keyframes[next];
            float amount = (float)((time - from.Time).TotalSeconds / (to.Time - from.Time).TotalSeconds);
            pose = new BoneKeyframe(time.TotalSeconds, Vector3.Lerp(from.Translation, to.Translation, amount),
                                    Vector3.Lerp(from.Rotation, to.Rotation, amount));
            return true;
        }
    }
}
