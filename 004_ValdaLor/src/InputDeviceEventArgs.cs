using System;

namespace ValdaLor
{
    /// <summary>
    /// Handler of an input device's button events.
    /// </summary>
    public delegate void InputEventHandler<T, S>(object sender, InputDeviceEventArgs<T, S> e);

    /// <summary>
    /// The button an event is about and the device that raised it.
    /// </summary>
    public class InputDeviceEventArgs<T, S> : EventArgs
    {
        public readonly T Object;
        public readonly InputDevice<S> Device;

        public InputDeviceEventArgs(T obj, InputDevice<S> device)
        {
            Object = obj;
            Device = device;
        }
    }

    public enum MouseButtons
    {
        Left,
        Middle,
        Right,
        X1,
        X2,
    }
}
