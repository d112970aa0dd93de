/*
 * Holds a scene's state and the GameScreen it belongs to, plus an index. State is changed only
 * through its setter or by Reset, which returns it to None. Any value of SceneState may be
 * assigned; nothing here enforces an order between them.
 */
using ValdaLor;

namespace CrazyRideWithZombies
{
    public class Scene
    {
        private SceneState state;
        private GameScreen screen;
        internal int index;

        public enum SceneState
        {
            None,
            Start,
            Run,
            Reset,
            Scripting,
            Exit
        }

        public Scene(GameScreen screen)
        {
            this.screen = screen;
        }

        public SceneState State
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
            }
        }

        public GameScreen Screen
        {
            get
            {
                return screen;
            }
            set
            {
                screen = value;
            }
        }

        public void Reset()
        {
            state = SceneState.None;
        }
    }
}
