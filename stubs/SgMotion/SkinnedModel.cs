// Stand-in for SgMotion (skinned model animation): a small working replacement; the loaded model is a blank three-bone skeleton with two clips.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SgMotion
{
    /// <summary>
    /// A bone of a skeleton: its parent (-1 for the root) and its bind pose relative to the parent.
    /// Parents come before their children.
    /// </summary>
    public class SkinnedModelBone
    {
        internal SkinnedModelBone(int parentIndex, Vector3 bindTranslation)
        {
            ParentIndex = parentIndex;
            BindTranslation = bindTranslation;
        }

        internal int ParentIndex { get; private set; }
        internal Vector3 BindTranslation { get; private set; }
    }

    public class SkinnedModel
    {
        public Model Model { get; private set; }
        public List<SkinnedModelBone> SkeletonBones { get; private set; }
        public Dictionary<string, AnimationClip> AnimationClips { get; private set; }

        /// <summary>
        /// Loaded assets are made by the content stand-in through this constructor: a blank model,
        /// a chain of three bones (root, body, head), an "Idle" sway of 2 seconds and a "Rotate"
        /// full turn of the root in 1 second.
        /// </summary>
        internal SkinnedModel()
        {
            // Model's parameterless constructor is internal to the XNA stand-in.
            Model = (Model)Activator.CreateInstance(typeof(Model), true);

            Vector3 up = new Vector3(0, 1, 0);
            SkeletonBones = new List<SkinnedModelBone>
            {
                new SkinnedModelBone(-1, Vector3.Zero),
                new SkinnedModelBone(0, up),
                new SkinnedModelBone(1, up)
            };

            AnimationClips = new Dictionary<string, AnimationClip>();
            AnimationClips["Idle"] = new AnimationClip(TimeSpan.FromSeconds(2), new Dictionary<int, BoneKeyframe[]>
            {
                { 1, new[]
                    {
                        new BoneKeyframe(0, up, Vector3.Zero),
                        new BoneKeyframe(1, up, new Vector3(0, 0, 0.1f)),
                        new BoneKeyframe(2, up, Vector3.Zero)
                    }
                },
                { 2, new[]
                    {
                        new BoneKeyframe(0, up, Vector3.Zero),
                        new BoneKeyframe(1, up, new Vector3(-0.2f, 0, 0)),
                        new BoneKeyframe(2, up, Vector3.Zero)
                    }
                }
            });
            AnimationClips["Rotate"] = new AnimationClip(TimeSpan.FromSeconds(1), new Dictionary<int, BoneKeyframe[]>
            {
                { 0, new[]
                    {
                        new BoneKeyframe(0, Vector3.Zero, Vector3.Zero),
                        new BoneKeyframe(1, Vector3.Zero, new Vector3(MathHelper.TwoPi, 0, 0))
                    }
                }
            });
        }
    }
}
