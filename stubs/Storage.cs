// Replacement for XNA's Microsoft.Xna.Framework.Storage (the Xbox storage device), which MonoGame
// does not provide: the device is always there, and a container is a folder named after it under
// the user's local application data folder (or the game's folder where that is not set).
using System;
using System.IO;
using System.Threading;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        class CompletedResult : IAsyncResult
        {
            public object AsyncState { get; set; }
            public WaitHandle AsyncWaitHandle { get; } = new ManualResetEvent(true);
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }

        public bool IsConnected
        {
            get { return true; }
        }

        /// <summary>
        /// The callback runs synchronously before this returns, and no selector is shown, unlike
        /// XNA's asynchronous device selector.
        /// </summary>
        public static IAsyncResult BeginShowSelector(AsyncCallback callback, object state)
        {
            IAsyncResult result = new CompletedResult { AsyncState = state };
            if (callback != null) { callback(result); }
            return result;
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return new StorageDevice();
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            // The state argument is ignored, and AsyncState carries displayName so that
            // EndOpenContainer can name the folder; real XNA returns the caller's state and shows
            // no folder.
            IAsyncResult result = new CompletedResult { AsyncState = displayName };
            if (callback != null) { callback(result); }
            return result;
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            if (root == "") { root = AppContext.BaseDirectory; }
            return new StorageContainer(Path.Combine(root, (string)result.AsyncState));
        }
    }

    public class StorageContainer : IDisposable
    {
        string folder;

        public StorageContainer(string folder)
        {
            this.folder = folder;
            Directory.CreateDirectory(folder);
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(folder, file));
        }

        public Stream OpenFile(string file, FileMode mode)
        {
            return File.Open(Path.Combine(folder, file), mode);
        }

        public void Dispose()
        {
        }
    }
}
