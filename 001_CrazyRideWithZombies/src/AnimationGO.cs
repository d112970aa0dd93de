/*
 * Wraps a skinned model for animated rendering. The constructor builds a dynamic, shadow-casting
 * SceneObject from the model and an AnimationController over its skeleton, then starts the "Idle"
 * clip. Each Update hands the controller's skin transforms to the scene object and advances the
 * controller by the elapsed game time. PlayAnimation cross-fades to a named clip. The scene
 * object's World stays at identity here, so callers such as Player build the world matrix
 * themselves from the position, scale and Rotation fields.
 */
using System;
using Microsoft.Xna.Framework;
using SgMotion;
using SgMotion.Controllers;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Rendering;
using ValdaLor;

namespace CrazyRideWithZombies
{
    public class AnimationGO : Component
    {
        internal int activeAnimationClip = 0;
        public SkinnedModel SkinedModel
        {
            get { return skinnedModel; }
        }

        public SceneObject AnimationSceneObject
        {
            get { return animationSceneObject; }
            set { animationSceneObject = value; }
        }
        internal SkinnedModel skinnedModel;
       internal AnimationController animationController; 

     


        SceneObject animationSceneObject;

        internal Vector3 position;
        internal Vector3 scale;
        Vector3 rotation;
        /// <summary>
        /// Stays null after construction even though the constructor starts "Idle"; only
        /// PlayAnimation sets it.
        /// </summary>
        internal string currentAction;

        public bool PlayInLoop
        {
            get { return animationController.LoopEnabled; }
            set
            {
                // When no controller exists, the setter ignores the value.
                if (animationController != null) animationController.LoopEnabled = value;
            }
        }

        public string CurrentAction
        {
            get
            {
                return currentAction;
            }
        }
        /// <summary>
        /// This is the full extent, not the half extent: the BoundingBox property centres it on
        /// position. For example, size (2,4,2) at the origin gives corners (-1,-2,-1) and (1,2,1).
        /// </summary>
        Vector3 bbSize;
        /// <summary>
        /// size of the bounding box
        /// </summary>
        public Vector3 BoundingBoxSize
        { get { return bbSize; } set { bbSize = value; } }

        /// <summary>
        /// rotation of object
        /// </summary>
        public Vector3 Rotation
        {
            get { return rotation; }
            set
            {
                rotation = value;
                // The raw value is stored first and then each axis is wrapped separately by
                // Util.WrapAngle, so the getter only returns wrapped angles.
                rotation = new Vector3(Util.WrapAngle(rotation.X), Util.WrapAngle(rotation.Y), Util.WrapAngle(rotation.Z));
            }
        }

        
        ///<summary>
        /// return the bounding box
        ///</summary>
        public BoundingBox BoundingBox
        { get { return new BoundingBox(position-(bbSize/2), position+(bbSize/2)); } }

        public AnimationController AnimationController
        {
            get { return animationController; }
        }

        public int ActiveAnimationClip
        {
            get { return activeAnimationClip; }
            set { activeAnimationClip = value; }
        }

        public AnimationGO(SkinnedModel Model)
        {
            this.skinnedModel = Model;
            //setup scene object
            this.animationSceneObject = new SceneObject(skinnedModel.Model);
            this.animationSceneObject.ObjectType = ObjectType.Dynamic;
            animationSceneObject.Visibility = ObjectVisibility.RenderedAndCastShadows;
            // World stays identity here; moving the model is left to whoever sets
            // AnimationSceneObject.World, as Player does for knives.
            animationSceneObject.World = Matrix.Identity;

            //new animation controller                
            this.animationController = new AnimationController(this.skinnedModel.SkeletonBones);

            //start an anim clip
            animationController.StartClip(skinnedModel.AnimationClips["Idle"]);
        }

        public override void Update()
        {
            if (animationController != null)
            {
                // The bone transforms are handed to the scene object before the controller is
                // advanced by this frame's elapsed game time.
                animationSceneObject.SkinBones = animationController.SkinnedBoneTransforms;
                animationController.Update(Engine.GameTime.ElapsedGameTime, Matrix.Identity);
            }
            base.Update();
        }

        /// <summary>
        /// play action
        /// </summary>
        public void PlayAnimation(string action,TimeSpan fadeTime)
        {
            // Both conditions must hold before anything changes; otherwise currentAction and the
            // playing clip are left as they were.
            if (animationController != null && skinnedModel.AnimationClips[action] != null)
            {
                currentAction = action;
                // CrossFade blends from the current clip over fadeTime instead of cutting. Player,
                // for example, uses 0.1 seconds when switching knives between "Rotate" and "Idle".
                animationController.CrossFade(skinnedModel.AnimationClips[action],
                                              fadeTime);
            }
        }
    }
}
