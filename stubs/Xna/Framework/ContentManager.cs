// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Content): a content manager that reads no file and hands out blank placeholders.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Microsoft.Xna.Framework.Content
{
    /// <summary>
    /// Every asset is a blank instance of the asked type, made with its parameterless constructor (public or not),
    /// with its string Name property set to the asset name when it has a settable one.
    /// </summary>
    public class ContentManager : IDisposable
    {
        private readonly Dictionary<string, object> loadedAssets = new Dictionary<string, object>();
        private readonly List<IDisposable> disposableAssets = new List<IDisposable>();

        public ContentManager(IServiceProvider serviceProvider)
            : this(serviceProvider, string.Empty)
        {
        }

        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            ServiceProvider = serviceProvider;
            RootDirectory = rootDirectory;
        }

        public IServiceProvider ServiceProvider { get; private set; }

        public string RootDirectory { get; set; }

        /// <summary>
        /// The same instance for the same name until Unload.
        /// </summary>
        public virtual T Load<T>(string assetName)
        {
            object asset;
            if (loadedAssets.TryGetValue(assetName, out asset) && asset is T)
            {
                return (T)asset;
            }
            T result = ReadAsset<T>(assetName, disposableAssets.Add);
            loadedAssets[assetName] = result;
            return result;
        }

        /// <summary>
        /// A new placeholder on every call; recordDisposableObject gets it when it is IDisposable.
        /// </summary>
        protected T ReadAsset<T>(string assetName, Action<IDisposable> recordDisposableObject)
        {
            object asset = Activator.CreateInstance(typeof(T), true);
            foreach (PropertyInfo property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                MethodInfo setter = property.GetSetMethod(true);
                if (property.Name == "Name" && property.PropertyType == typeof(string) && setter != null
                    && (setter.IsPublic || setter.DeclaringType.Assembly == typeof(ContentManager).Assembly))
                {
                    property.SetValue(asset, assetName);
                    break;
                }
            }
            IDisposable disposable = asset as IDisposable;
            if (disposable != null && recordDisposableObject != null)
            {
                recordDisposableObject(disposable);
            }
            return (T)asset;
        }

        public virtual void Unload()
        {
            foreach (IDisposable disposable in disposableAssets)
            {
                disposable.Dispose();
            }
            disposableAssets.Clear();
            loadedAssets.Clear();
        }

        public void Dispose()
        {
            Unload();
        }
    }
}
