// Stand-in for the XNA Framework 4.0: SpriteFont, measured and rendered with System.Drawing. Each
// string is rendered once as white text on transparent pixels and then drawn like a texture.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;

namespace Microsoft.Xna.Framework.Graphics
{
    public class SpriteFont
    {
        private static readonly System.Drawing.Graphics measurer = System.Drawing.Graphics.FromImage(new Bitmap(1, 1));
        private static readonly StringFormat format = CreateFormat();
        private readonly Font font;
        private readonly Dictionary<string, Texture2D> rendered = new Dictionary<string, Texture2D>();

        internal SpriteFont(Font font, float spacing)
        {
            this.font = font;
            Spacing = spacing;
            LineSpacing = font.Height;
        }

        public int LineSpacing { get; set; }

        // Kept for callers; System.Drawing lays out the characters, so it does not change the layout.
        public float Spacing { get; set; }

        /// <summary>
        /// XNA throws ArgumentNullException on null text and ArgumentException on characters the
        /// font lacks, unless its DefaultCharacter is set. This stub measures null as empty,
        /// renders any character, and has no DefaultCharacter.
        /// </summary>
        public Vector2 MeasureString(string text)
        {
            string[] lines = (text ?? "").Replace("\r", "").Split('\n');
            float width = 0;
            foreach (string line in lines)
            {
                width = Math.Max(width, LineWidth(line));
            }
            return new Vector2(width, lines.Length * LineSpacing);
        }

        internal Texture2D Render(string text)
        {
            Texture2D texture;
            if (rendered.TryGetValue(text, out texture))
            {
                return texture;
            }
            Vector2 size = MeasureString(text);
            if (size.X > 0)
            {
                // A few pixels below the last line keep underscores and descenders.
                Bitmap bitmap = Texture2D.NewBitmap((int)Math.Ceiling(size.X) + 2, (int)size.Y + 4);
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap))
                {
                    g.TextRenderingHint = TextRenderingHint.AntiAlias;
                    string[] lines = text.Replace("\r", "").Split('\n');
                    for (int i = 0; i < lines.Length; i++)
                    {
                        g.DrawString(lines[i], font, Brushes.White, 0, i * LineSpacing, format);
                    }
                }
                texture = new Texture2D(null, bitmap);
            }
            if (rendered.Count > 512)
            {
                rendered.Clear();
            }
            rendered[text] = texture;
            return texture;
        }

        private float LineWidth(string line)
        {
            if (line.Length == 0)
            {
                return 0;
            }
            lock (measurer)
            {
                return measurer.MeasureString(line, font, PointF.Empty, format).Width;
            }
        }

        private static StringFormat CreateFormat()
        {
            StringFormat f = (StringFormat)StringFormat.GenericTypographic.Clone();
            f.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            return f;
        }
    }
}
