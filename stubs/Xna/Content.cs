// Stand-in for the XNA Framework 4.0: ContentManager and the content types it loads straight from
// source files (.png textures, .spritefont descriptions, .wav sounds, .fx effects).
using System;
using System.Collections.Generic;
using System.Drawing;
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
        private readonly IServiceProvider serviceProvider;
        private readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider)
            : this(serviceProvider, "")
        {
        }

        // Textures get their GraphicsDevice from serviceProvider.GetService(typeof(GraphicsDevice)).
        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            this.serviceProvider = serviceProvider;
            RootDirectory = rootDirectory ?? "";
        }

        public string RootDirectory { get; set; }

        public T Load<T>(string assetName)
        {
            if (string.IsNullOrEmpty(assetName))
            {
                throw new ArgumentNullException("assetName");
            }
            object asset;
            if (loaded.TryGetValue(assetName, out asset) && asset is T)
            {
                return (T)asset;
            }
            string extension = typeof(T) == typeof(Texture2D) ? ".png"
                : typeof(T) == typeof(SpriteFont) ? ".spritefont"
                : typeof(T) == typeof(Audio.SoundEffect) ? ".wav"
                : typeof(T) == typeof(Effect) ? ".fx" : null;
            if (extension == null)
            {
                throw new ContentLoadException("Cannot load asset " + assetName + ": " + typeof(T).Name + " is not supported.");
            }
            string path = Path.Combine(RootDirectory, assetName.Replace('\\', Path.DirectorySeparatorChar) + extension);
            if (!File.Exists(path))
            {
                throw new ContentLoadException("Asset " + assetName + " was not found (" + path + ").");
            }
            try
            {
                switch (extension)
                {
                    case ".png": asset = LoadTexture(path); break;
                    case ".spritefont": asset = LoadFont(path); break;
                    case ".wav": asset = new Audio.SoundEffect(Audio.SoundEffect.ReadDuration(path)); break;
                    default: asset = new Effect(File.ReadAllText(path)); break;
                }
            }
            catch (Exception e)
            {
                throw new ContentLoadException("Asset " + assetName + " could not be loaded: " + e.Message, e);
            }
            loaded[assetName] = asset;
            return (T)asset;
        }

        public void Unload()
        {
            foreach (object asset in loaded.Values)
            {
                IDisposable disposable = asset as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            loaded.Clear();
        }

        private Texture2D LoadTexture(string path)
        {
            GraphicsDevice device = serviceProvider == null ? null : serviceProvider.GetService(typeof(GraphicsDevice)) as GraphicsDevice;
            using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(path)))
            using (Bitmap image = new Bitmap(stream))
            {
                Bitmap bitmap = Texture2D.NewBitmap(image.Width, image.Height);
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap))
                {
                    g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                    g.DrawImage(image, new System.Drawing.Rectangle(0, 0, image.Width, image.Height));
                }
                return new Texture2D(device, bitmap);
            }
        }

        // Reads FontName, Size (points, at 96 dpi), Spacing and Style from the XNA font description.
        private static SpriteFont LoadFont(string path)
        {
            XmlDocument xml = new XmlDocument();
            xml.Load(path);
            Func<string, string, string> read = (name, fallback) =>
            {
                XmlNodeList nodes = xml.GetElementsByTagName(name);
                return nodes.Count > 0 ? nodes[0].InnerText.Trim() : fallback;
            };
            float size = float.Parse(read("Size", "12"), System.Globalization.CultureInfo.InvariantCulture);
            float spacing = float.Parse(read("Spacing", "0"), System.Globalization.CultureInfo.InvariantCulture);
            FontStyle style = FontStyle.Regular;
            foreach (string part in read("Style", "Regular").Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                style |= (FontStyle)Enum.Parse(typeof(FontStyle), part, true);
            }
            Font font = new Font(read("FontName", "Arial"), size * 96f / 72f, style, GraphicsUnit.Pixel);
            return new SpriteFont(font, spacing);
        }
    }
}

namespace Microsoft.Xna.Framework.Audio
{
    public class SoundEffect
    {
        internal SoundEffect(TimeSpan duration)
        {
            Duration = duration;
        }

        public TimeSpan Duration { get; private set; }

        // Walks the RIFF chunks of a WAVE file: the byte rate from "fmt ", the length from "data".
        internal static TimeSpan ReadDuration(string path)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
            {
                if (Tag(reader) != "RIFF" || reader.ReadInt32() < 4 || Tag(reader) != "WAVE")
                {
                    throw new InvalidDataException("Not a RIFF WAVE file.");
                }
                int byteRate = 0;
                while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
                {
                    string id = Tag(reader);
                    long size = Math.Min(reader.ReadUInt32(), reader.BaseStream.Length - reader.BaseStream.Position);
                    long next = reader.BaseStream.Position + size + (size & 1);
                    if (id == "fmt ")
                    {
                        reader.ReadBytes(8);
                        byteRate = reader.ReadInt32();
                    }
                    else if (id == "data")
                    {
                        if (byteRate <= 0)
                        {
                            throw new InvalidDataException("The data chunk comes before a valid fmt chunk.");
                        }
                        return TimeSpan.FromTicks(size * TimeSpan.TicksPerSecond / byteRate);
                    }
                    reader.BaseStream.Position = next;
                }
                throw new InvalidDataException("The WAVE file has no data chunk.");
            }
        }

        private static string Tag(BinaryReader reader)
        {
            return System.Text.Encoding.ASCII.GetString(reader.ReadBytes(4));
        }
    }
}
