// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Storage): a storage service whose containers are folders under the user's local application data.
using System;
using System.IO;
using System.Reflection;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// The one, always connected, storage device.
    /// </summary>
    public class StorageDevice
    {
        internal StorageDevice()
        {
        }

        public bool IsConnected
        {
            get { return true; }
        }

        /// <summary>
        /// Opens (creating it) the folder LocalApplicationData/program name/titleName.
        /// </summary>
        public StorageContainer OpenContainer(string titleName)
        {
            Assembly program = Assembly.GetEntryAssembly();
            string title = program != null ? program.GetName().Name : "Xna";
            string path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), title, titleName);
            Directory.CreateDirectory(path);
            return new StorageContainer(path);
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            Path = path;
        }

        /// <summary>
        /// The program's own folder, which holds Content.
        /// </summary>
        public static string TitleLocation
        {
            get { return AppContext.BaseDirectory; }
        }

        public string Path { get; private set; }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }
}
