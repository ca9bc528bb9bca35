// A stand-in for the XNA Framework 3.1 (Microsoft.Xna.Framework.Content): instead of built .xnb
// files, ContentManager reads the source files a content project holds, under RootDirectory
// beside the program: .png textures, .spritefont font descriptions and .wav sounds and songs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message) { }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ContentSerializerIgnoreAttribute : Attribute { }

    public class ContentManager
    {
        readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider)
        {
            RootDirectory = "";
        }

        public string RootDirectory { get; set; }

        /// <summary>
        /// The asset name takes '\' or '/' as its separator; loading an asset again gives the same
        /// object.
        /// </summary>
        public T Load<T>(string assetName)
        {
            string name = assetName.Replace('\\', '/');
            string key = typeof(T).Name + ":" + name;
            object asset;
            if (loaded.TryGetValue(key, out asset)) return (T)asset;
            string path = Path.Combine(AppContext.BaseDirectory, RootDirectory, name);
            if (typeof(T) == typeof(Texture2D))
            {
                byte[] png = Read(path + ".png", assetName);
                asset = new Texture2D(name, BigEndian(png, 16), BigEndian(png, 20));
            }
            else if (typeof(T) == typeof(SpriteFont))
            {
                XElement description = XDocument.Parse(File.ReadAllText(Exists(path + ".spritefont", assetName)))
                    .Root.Element("Asset");
                asset = new SpriteFont((float)description.Element("Size"), (float)description.Element("Spacing"));
            }
            else if (typeof(T) == typeof(SoundEffect))
            {
                Read(path + ".wav", assetName);
                asset = new SoundEffect(name);
            }
            else if (typeof(T) == typeof(Song))
                asset = new Song(name, WaveDuration(Read(path + ".wav", assetName)));
            else
                throw new ContentLoadException("No reader for " + typeof(T).Name + " " + assetName);
            loaded[key] = asset;
            return (T)asset;
        }

        static string Exists(string path, string assetName)
        {
            if (!File.Exists(path)) throw new ContentLoadException("Error loading \"" + assetName + "\". File not found.");
            return path;
        }

        static byte[] Read(string path, string assetName)
        {
            return File.ReadAllBytes(Exists(path, assetName));
        }

        static int BigEndian(byte[] b, int at)
        {
            return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
        }

        /// <summary>
        /// The length of a PCM wave: the data chunk's size over the fmt chunk's byte rate.
        /// </summary>
        static TimeSpan WaveDuration(byte[] wav)
        {
            int byteRate = 1, dataSize = 0;
            for (int at = 12; at + 8 <= wav.Length; at += 8 + BitConverter.ToInt32(wav, at + 4))
            {
                string id = System.Text.Encoding.ASCII.GetString(wav, at, 4);
                if (id == "fmt ") byteRate = BitConverter.ToInt32(wav, at + 16);
                if (id == "data") dataSize = BitConverter.ToInt32(wav, at + 4);
            }
            return TimeSpan.FromSeconds((double)dataSize / byteRate);
        }
    }

    /// <summary>
    /// Reads content with BinaryReader's methods; an object is written as a string of XML.
    /// </summary>
    public class ContentReader : BinaryReader
    {
        public ContentReader(Stream input) : base(input) { }

        public T ReadObject<T>()
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(ReadString()));
        }
    }

    public abstract class ContentTypeReader<T>
    {
        protected internal abstract T Read(ContentReader input, T existingInstance);
    }
}
