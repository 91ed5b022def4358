// Stand-in for the XNA Framework 4.0: ContentManager and the content it loads straight from source
// files: .png textures, .spritefont descriptions, .wav sounds and .fx effects.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message)
            : base(message)
        {
        }

        public ContentLoadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class ContentManager
    {
        private readonly IServiceProvider services;
        private readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider)
            : this(serviceProvider, "")
        {
        }

        // Textures take their device from serviceProvider.GetService(typeof(GraphicsDevice)).
        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            // In this stub a null serviceProvider is accepted and a null root directory becomes an
            // empty one, unlike XNA, which throws ArgumentNullException for either.
            services = serviceProvider;
            RootDirectory = rootDirectory ?? "";
        }

        public string RootDirectory { get; set; }

        public T Load<T>(string assetName)
        {
            object asset;
            if (loaded.TryGetValue(assetName ?? "", out asset) && asset is T)
            {
                return (T)asset;
            }
            Type type = typeof(T);
            // Any other T throws ContentLoadException here, whereas XNA loads any type that has a
            // content reader.
            string extension = type == typeof(Texture2D) ? ".png" : type == typeof(SpriteFont) ? ".spritefont"
                : type == typeof(Audio.SoundEffect) ? ".wav" : type == typeof(Effect) ? ".fx" : null;
            if (extension == null || string.IsNullOrEmpty(assetName))
            {
                throw new ContentLoadException("Cannot load asset '" + assetName + "' as " + type.Name + ".");
            }
            string path = Path.Combine(RootDirectory, assetName.Replace('\\', '/') + extension);
            if (!File.Exists(path))
            {
                throw new ContentLoadException("Asset '" + assetName + "' was not found: " + path);
            }
            try
            {
                asset = extension == ".png" ? LoadTexture(path) : extension == ".spritefont" ? LoadFont(path)
                    : extension == ".wav" ? new Audio.SoundEffect(path) : (object)new Effect(File.ReadAllText(path));
            }
            catch (Exception e)
            {
                throw new ContentLoadException("Asset '" + assetName + "' could not be loaded: " + e.Message, e);
            }
            loaded[assetName] = asset;
            return (T)asset;
        }

        public void Unload()
        {
            foreach (object asset in loaded.Values)
            {
                if (asset is IDisposable)
                {
                    ((IDisposable)asset).Dispose();
                }
            }
            loaded.Clear();
        }

        private Texture2D LoadTexture(string path)
        {
            using (Bitmap image = new Bitmap(new MemoryStream(File.ReadAllBytes(path))))
            {
                Bitmap bitmap = Texture2D.NewBitmap(image.Width, image.Height);
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap))
                {
                    g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                    g.DrawImage(image, new System.Drawing.Rectangle(0, 0, image.Width, image.Height));
                }
                return new Texture2D(services == null ? null : services.GetService(typeof(GraphicsDevice)) as GraphicsDevice, bitmap);
            }
        }

        // FontName, Size (in points, at 96 dpi), Spacing and Style of an XNA font description.
        private static SpriteFont LoadFont(string path)
        {
            XmlDocument xml = new XmlDocument();
            xml.Load(path);
            Func<string, string, string> read = (name, fallback) =>
            {
                XmlNodeList nodes = xml.GetElementsByTagName(name);
                return nodes.Count > 0 ? nodes[0].InnerText.Trim() : fallback;
            };
            FontStyle style = FontStyle.Regular;
            // Only FontName, Size, Spacing and Style are read; CharacterRegions, DefaultCharacter
            // and UseKerning are ignored, whereas XNA's pipeline builds the font from the listed
            // character regions alone.
            foreach (string part in read("Style", "Regular").Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                style |= (FontStyle)Enum.Parse(typeof(FontStyle), part, true);
            }
            float size = float.Parse(read("Size", "12"), CultureInfo.InvariantCulture) * 96 / 72;
            return new SpriteFont(new Font(read("FontName", "Arial"), size, style, GraphicsUnit.Pixel),
                float.Parse(read("Spacing", "0"), CultureInfo.InvariantCulture));
        }
    }
}

namespace Microsoft.Xna.Framework.Audio
{
    /// <summary>
    /// This stub keeps only the Duration of the sound and never reads the samples, so nothing can
    /// be played, unlike XNA's SoundEffect.
    /// </summary>
    public class SoundEffect
    {
        // Reads the RIFF chunks of a WAVE file: the byte rate from "fmt " and the length of "data".
        internal SoundEffect(string path)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
            {
                Func<string> tag = () => System.Text.Encoding.ASCII.GetString(reader.ReadBytes(4));
                if (tag() != "RIFF" || reader.ReadInt32() < 4 || tag() != "WAVE")
                {
                    throw new InvalidDataException("Not a RIFF WAVE file.");
                }
                long byteRate = 0, length = reader.BaseStream.Length;
                while (reader.BaseStream.Position + 8 <= length)
                {
                    string id = tag();
                    long size = Math.Min(reader.ReadUInt32(), length - reader.BaseStream.Position), next = reader.BaseStream.Position + size + (size & 1);
                    if (id == "fmt ")
                    {
                        reader.ReadBytes(8);
                        byteRate = reader.ReadInt32();
                    }
                    else if (id == "data" && byteRate > 0)
                    {
                        Duration = TimeSpan.FromTicks(size * TimeSpan.TicksPerSecond / byteRate);
                        return;
                    }
                    reader.BaseStream.Position = next;
                }
                throw new InvalidDataException("The WAVE file has no fmt chunk followed by a data chunk.");
            }
        }

        public TimeSpan Duration { get; private set; }
    }
}
