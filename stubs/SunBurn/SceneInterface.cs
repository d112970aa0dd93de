// Stand-in for SunBurn (SynapseGaming.LightingSystem): renderer, draws nothing; the scene and its managers accept everything and keep nothing.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SynapseGaming.LightingSystem.Editor;
using SynapseGaming.LightingSystem.Lights;
using SynapseGaming.LightingSystem.Rendering;

namespace SynapseGaming.LightingSystem.Core
{
    public class SceneInterface
    {
        public ObjectManager ObjectManager { get; private set; }
        public LightManager LightManager { get; private set; }
        public AvatarManager AvatarManager { get; private set; }
        public RenderManager RenderManager { get; private set; }

        public SceneInterface(GraphicsDeviceManager graphics)
        {
        }

        /// <summary>
        /// Makes the object, light, avatar and render managers; the three switches choose
        /// rendering options, which the stand-in does not have.
        /// </summary>
        public void CreateDefaultManagers(bool option1, bool option2, bool option3)
        {
            ObjectManager = new ObjectManager();
            LightManager = new LightManager();
            AvatarManager = new AvatarManager();
            RenderManager = new RenderManager();
        }

        public void AddManager(LightingSystemEditor editor)
        {
        }

        /// <summary>
        /// Ignores the preferences here, unlike SunBurn, which applies these detail and shadow
        /// settings to its rendering.
        /// </summary>
        public void ApplyPreferences(LightingSystemPreferences preferences)
        {
        }

        public void Update(GameTime gameTime)
        {
        }

        public void BeginFrameRendering(SceneState sceneState)
        {
        }

        public void EndFrameRendering()
        {
        }

        public void Unload()
        {
        }
    }

    public class ObjectManager
    {
        internal ObjectManager()
        {
        }

        /// <summary>
        /// Drops the object in this stub, unlike SunBurn, which adds it to the scene for rendering.
        /// </summary>
        public void Submit(SceneObject sceneObject)
        {
        }

        public void SubmitStaticSceneObject(Model model, Matrix world, ObjectVisibility visibility)
        {
        }
    }

    public class LightManager
    {
        internal LightManager()
        {
        }

        public void Submit(LightRig rig)
        {
        }
    }

    public class AvatarManager
    {
        internal AvatarManager()
        {
        }

        public void Submit(Avatar avatar)
        {
        }

        public void Remove(Avatar avatar)
        {
        }
    }

    public class RenderManager
    {
        internal RenderManager()
        {
        }

        public void Render()
        {
        }
    }
}
