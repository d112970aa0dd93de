/*
 * Loads content while keeping its own records instead of using the base class's per-name cache.
 * Every disposable object created while reading an asset is listed, and when PreserveAssets is on,
 * the first result for each name is kept by name. Unload with no argument disposes everything
 * listed, while Unload with a name disposes only that recorded asset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Content;

namespace ValdaLor
{
    public class YContentManager : ContentManager, IDisposable
    {
        public YContentManager(IServiceProvider serviceProvider) : base(serviceProvider)
        {
        }

        public bool preserveAssets = false;
        
        public bool PreserveAssets
        {
            get { return preserveAssets; }
            set { preserveAssets = value; }
        }

        //this contains all assets that need to be disposed
        public List<IDisposable> disposable = new List<IDisposable>();

        //this contains a reference to all loaded assets by asset name
        public Dictionary<string, object> loaded = new Dictionary<string, object>();

        public override T Load<T>(string assetName)
        {
            // ReadAsset skips the base cache, so each call reads the asset again and returns a new
            // object.
            T result = base.ReadAsset<T>(assetName, RecordIDisposable);
            // Only the first object loaded under a name is kept; later loads of that name are
            // returned but not recorded.
            if (preserveAssets && !loaded.ContainsKey(assetName))
                loaded.Add(assetName, result);
            return result;
        }

        private void RecordIDisposable(IDisposable asset)
        {
            // Recorded whatever preserveAssets says, so Unload disposes every loaded asset.
            disposable.Add(asset);
        }

        int count;
        public override void Unload()
        {
            count = disposable.Count;

            for (int i = 0; i < count; i++)
            {
                disposable[i].Dispose();
            }

            loaded.Clear();
            disposable.Clear();
        }

        /// <summary>
        /// Unload a specific asset by asset name
        /// </summary>
        public void Unload(string assetName)
        {
            if (loaded.ContainsKey(assetName))
            {
                // Only the object stored under that name is disposed; other disposables created
                // during the same loads stay listed until Unload() runs.
                if ( (loaded[assetName] is IDisposable) && (disposable.Contains((IDisposable)loaded[assetName])) )
                {
                    IDisposable toDispose = disposable[disposable.IndexOf((IDisposable)loaded[assetName])];
                    toDispose.Dispose();
                    disposable.Remove(toDispose);
                }
                loaded.Remove(assetName);
            }
        }

        public Dictionary<string, object> GetContents()
        {
            return this.loaded;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            lock (this)
            {
                if (disposing)
                {
                    // Disposing the manager disposes all recorded assets through Unload.
                    Unload();
                }
            }
        }
    }
}
