/*
 * Abstract base for input components; subclasses supply a get-only State of type T.
 */
using Microsoft.Xna.Framework;

namespace ValdaLor
{
    public abstract class InputDevice<T> :Component
    {
        public abstract T State
        {
            get;
        }
    }
}
