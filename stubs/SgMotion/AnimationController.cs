// Stand-in for SgMotion (skinned model animation): a small working replacement; plays one clip, cross-fades from the last, composes the skeleton.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace SgMotion.Controllers
{
    /// <summary>
    /// Plays a clip on a skeleton. Update advances the time (looping or stopping at the clip's
    /// end) and computes SkinnedBoneTransforms: each bone's offset from its bind pose.
    /// </summary>
    public class AnimationController
    {
        readonly List<SkinnedModelBone> bones;
        readonly Matrix[] inverseBindPoses;
        readonly Matrix[] absoluteTransforms;

        AnimationClip clip;
        TimeSpan time;

        // The clip faded out of during a cross-fade, until fadeElapsed reaches fadeDuration.
        AnimationClip fadeClip;
        TimeSpan fadeClipTime;
        TimeSpan fadeDuration;
        TimeSpan fadeElapsed;

        public AnimationController(List<SkinnedModelBone> skeletonBones)
        {
            bones = skeletonBones;
            inverseBindPoses = new Matrix[bones.Count];
            absoluteTransforms = new Matrix[bones.Count];
            SkinnedBoneTransforms = new Matrix[bones.Count];
            for (int i = 0; i < bones.Count; i++)
            {
                absoluteTransforms[i] = ToParent(i, Matrix.CreateTranslation(bones[i].BindTranslation), Matrix.Identity);
                inverseBindPoses[i] = Matrix.Invert(absoluteTransforms[i]);
                SkinnedBoneTransforms[i] = Matrix.Identity;
            }
            LoopEnabled = true;
        }

        public bool LoopEnabled { get; set; }

        public Matrix[] SkinnedBoneTransforms { get; private set; }

        public void StartClip(AnimationClip animationClip)
        {
            clip = animationClip;
            time = TimeSpan.Zero;
            fadeClip = null;
        }

        public void CrossFade(AnimationClip animationClip, TimeSpan fadeTime)
        {
            fadeClip = clip;
            fadeClipTime = time;
            fadeDuration = fadeTime;
            fadeElapsed = TimeSpan.Zero;
            clip = animationClip;
            time = TimeSpan.Zero;
        }

        public void Update(TimeSpan elapsedTime, Matrix parent)
        {
            if (clip == null)
            {
                return;
            }
            time = Advance(clip, time, elapsedTime);
            if (fadeClip != null)
            {
                fadeElapsed += elapsedTime;
                fadeClipTime = Advance(fadeClip, fadeClipTime, elapsedTime);
                if (fadeElapsed >= fadeDuration)
                {
                    fadeClip = null;
                }
            }

            float blend = fadeClip == null ? 1 : (float)(fadeElapsed.TotalSeconds / fadeDuration.TotalSeconds);
            for (int i = 0; i < bones.Count; i++)
            {
                BoneKeyframe pose = Pose(clip, i, time);
                if (fadeClip != null)
                {
                    BoneKeyframe fadePose = Pose(fadeClip, i, fadeClipTime);
                    pose.Translation = Vector3.Lerp(fadePose.Translation, pose.Translation, blend);
                    pose.Rotation = Vector3.Lerp(fadePose.Rotation, pose.Rotation, blend);
                }
                Matrix local = Matrix.CreateFromYawPitchRoll(pose.Rotation.X, pose.Rotation.Y, pose.Rotation.Z) *
                               Matrix.CreateTranslation(pose.Translation);
                absoluteTransforms[i] = ToParent(i, local, parent);
                SkinnedBoneTransforms[i] = inverseBindPoses[i] * absoluteTransforms[i];
            }
        }

        TimeSpan Advance(AnimationClip animationClip, TimeSpan clipTime, TimeSpan elapsedTime)
        {
            clipTime += elapsedTime;
            if (clipTime > animationClip.Duration)
            {
                if (LoopEnabled && animationClip.Duration > TimeSpan.Zero)
                {
                    clipTime = TimeSpan.FromTicks(clipTime.Ticks % animationClip.Duration.Ticks);
                }
                else
                {
                    clipTime = animationClip.Duration;
                }
            }
            return clipTime;
        }

        /// <summary>
        /// The bone's local pose in the clip, or its bind pose when the clip does not move it.
        /// </summary>
        BoneKeyframe Pose(AnimationClip animationClip, int bone, TimeSpan clipTime)
        {
            BoneKeyframe pose;
            if (!animationClip.TryGetPose(bone, clipTime, out pose))
            {
                pose = new BoneKeyframe(clipTime.TotalSeconds, bones[bone].BindTranslation, Vector3.Zero);
            }
            return pose;
        }

        /// <summary>
        /// Places a bone's local transform under its parent's absolute transform (the root under
        /// the given parent matrix); parents are computed before their children.
        /// </summary>
        Matrix ToParent(int bone, Matrix local, Matrix parent)
        {
            int parentIndex = bones[bone].ParentIndex;
            return local * (parentIndex < 0 ? parent : absoluteTransforms[parentIndex]);
        }
    }
}
