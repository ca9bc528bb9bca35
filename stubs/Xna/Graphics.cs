// A stand-in for the XNA Framework 3.1 (Microsoft.Xna.Framework.Graphics): nothing is rendered.
// SpriteBatch records each Draw and DrawString for the frame output (see Headless).
using System;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SpriteBlendMode { None, AlphaBlend }
    public enum SpriteSortMode { Deferred, BackToFront }
    public enum SaveStateMode { None, SaveState }
    public enum SpriteEffects { None }

    public struct Viewport
    {
        public int Width;
        public int Height;

        /// <summary>
        /// The whole viewport, as on a PC.
        /// </summary>
        public Rectangle TitleSafeArea { get { return new Rectangle(0, 0, Width, Height); } }
    }

    public class GraphicsDevice
    {
        internal GraphicsDevice(int width, int height)
        {
            Viewport = new Viewport { Width = width, Height = height };
        }

        public Viewport Viewport { get; private set; }

        public void Clear(Color color) { }
    }

    /// <summary>
    /// A texture's name and size, read from its PNG file.
    /// </summary>
    public class Texture2D
    {
        internal Texture2D(string name, int width, int height) { Name = name; Width = width; Height = height; }

        public string Name { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    /// <summary>
    /// A font's Size and Spacing, read from its font description; each character is half the size
    /// wide plus the spacing, and each line is the size high.
    /// </summary>
    public class SpriteFont
    {
        float size, spacing;

        internal SpriteFont(float size, float spacing) { this.size = size; this.spacing = spacing; }

        public Vector2 MeasureString(string text)
        {
            string[] lines = text.Split('\n');
            int longest = 0;
            foreach (string line in lines) longest = Math.Max(longest, line.Length);
            return new Vector2(longest * (size / 2 + spacing), lines.Length * size);
        }
    }

    public class SpriteBatch
    {
        public SpriteBatch(GraphicsDevice graphicsDevice) { }

        public void Begin(SpriteBlendMode blendMode) { }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode) { }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            if (texture == null) throw new ArgumentNullException("texture");
            Headless.Texture(texture.Name);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color,
            float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Draw(texture, position, color);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            if (spriteFont == null) throw new ArgumentNullException("spriteFont");
            Headless.Text(text, color);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color,
            float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            DrawString(spriteFont, text, position, color);
        }

        public void End() { }
    }
}
