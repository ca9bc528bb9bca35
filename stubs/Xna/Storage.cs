// A stand-in for the XNA Framework 3.1 (Microsoft.Xna.Framework.Storage): the storage device is a
// folder SavedGames beside the program, so a save outlives the run.
using System;
using System.IO;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        internal StorageDevice() { }

        public bool IsConnected { get { return Headless.StorageConnected; } }

        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(Path.Combine(AppContext.BaseDirectory, "SavedGames", titleName));
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            Directory.CreateDirectory(path);
            Path = path;
        }

        public static string TitleLocation { get { return AppContext.BaseDirectory; } }

        public string Path { get; private set; }

        public void Dispose() { }
    }
}
