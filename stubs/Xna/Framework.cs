// A stand-in for the XNA Framework 3.1 (Microsoft.Xna.Framework): no window and no GPU. Game.Run
// runs one frame for each line of standard input (see Headless) and prints what each frame draws.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex { One, Two, Three, Four }

    public static class MathHelper
    {
        public const float Pi = (float)Math.PI;
    }

    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y) { X = x; Y = y; }

        public static Vector2 Zero { get { return new Vector2(0, 0); } }

        public static float Distance(Vector2 a, Vector2 b)
        {
            return (float)Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
        public static Vector2 operator -(Vector2 a) { return new Vector2(-a.X, -a.Y); }
        public static Vector2 operator *(Vector2 a, Vector2 b) { return new Vector2(a.X * b.X, a.Y * b.Y); }
        public static Vector2 operator *(Vector2 a, float s) { return new Vector2(a.X * s, a.Y * s); }
        public static Vector2 operator *(float s, Vector2 a) { return a * s; }
        public static Vector2 operator /(Vector2 a, float s) { return new Vector2(a.X / s, a.Y / s); }
        public static bool operator ==(Vector2 a, Vector2 b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is Vector2 && (Vector2)obj == this; }
        public override int GetHashCode() { return X.GetHashCode() ^ Y.GetHashCode(); }
    }

    public struct Rectangle
    {
        public int X, Y, Width, Height;

        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }

        public int Left { get { return X; } }
        public int Top { get { return Y; } }
        public int Bottom { get { return Y + Height; } }
    }

    /// <summary>
    /// An RGBA colour; the named ones print their name in the frame output.
    /// </summary>
    public struct Color
    {
        public byte R, G, B, A;
        string name;

        public Color(byte r, byte g, byte b, byte a) { R = r; G = g; B = b; A = a; name = null; }
        public Color(int r, int g, int b, int a) : this((byte)r, (byte)g, (byte)b, (byte)a) { }
        Color(string name, int r, int g, int b) : this(r, g, b, 255) { this.name = name; }

        public static Color White { get { return new Color("White", 255, 255, 255); } }
        public static Color Black { get { return new Color("Black", 0, 0, 0); } }
        public static Color Blue { get { return new Color("Blue", 0, 0, 255); } }
        public static Color DarkGray { get { return new Color("DarkGray", 169, 169, 169); } }
        public static Color LightGreen { get { return new Color("LightGreen", 144, 238, 144); } }
        public static Color CornflowerBlue { get { return new Color("CornflowerBlue", 100, 149, 237); } }

        public bool IsBlack { get { return R == 0 && G == 0 && B == 0 && A == 255; } }

        public override string ToString()
        {
            // Unlike XNA, where a colour prints its four components in braces, a named colour here
            // prints its name and any other colour prints its components in parentheses.
            return name ?? string.Format("({0},{1},{2},{3})", R, G, B, A);
        }
    }

    public class GameTime
    {
        /// <summary>
        /// The elapsedRealTime argument is dropped, and unlike XNA 3.1's GameTime this one has no
        /// ElapsedRealTime.
        /// </summary>
        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            TotalRealTime = totalRealTime;
            TotalGameTime = totalGameTime;
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan TotalRealTime { get; private set; }
        public TimeSpan TotalGameTime { get; private set; }
        public TimeSpan ElapsedGameTime { get; private set; }
    }

    public class GameComponent
    {
        /// <summary>
        /// The game argument is ignored, and unlike XNA's GameComponent this one keeps no Game.
        /// </summary>
        public GameComponent(Game game) { }

        public virtual void Initialize() { }

        public virtual void Update(GameTime gameTime) { }
    }

    public class GameComponentCollection : List<GameComponent> { }

    public class GraphicsDeviceManager
    {
        public GraphicsDeviceManager(Game game)
        {
            game.graphicsDeviceManager = this;
        }

        public int PreferredBackBufferWidth { get; set; } = 800;
        public int PreferredBackBufferHeight { get; set; } = 600;
        public GraphicsDevice GraphicsDevice { get; internal set; }
    }

    /// <summary>
    /// Runs frames of 1/60 s, Update then Draw, until Exit is called or standard input ends.
    /// </summary>
    public class Game : IDisposable
    {
        internal GraphicsDeviceManager graphicsDeviceManager;
        bool exiting;

        public Game()
        {
            Content = new ContentManager(null);
            Components = new GameComponentCollection();
        }

        public ContentManager Content { get; private set; }
        public GameComponentCollection Components { get; private set; }
        public GraphicsDevice GraphicsDevice { get; private set; }
        /// <summary>
        /// Always true in this stub, unlike XNA, where it is false while the window lacks focus.
        /// </summary>
        public bool IsActive { get { return true; } }

        public void Run()
        {
            GraphicsDevice = new GraphicsDevice(graphicsDeviceManager.PreferredBackBufferWidth,
                graphicsDeviceManager.PreferredBackBufferHeight);
            graphicsDeviceManager.GraphicsDevice = GraphicsDevice;
            Headless.Start();
            MediaPlayer.Reset();
            Initialize();
            TimeSpan step = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
            TimeSpan total = TimeSpan.Zero;
            while (!exiting && Headless.NextFrame())
            {
                total += step;
                GameTime gameTime = new GameTime(total, step, total, step);
                MediaPlayer.Advance(step);
                Update(gameTime);
                if (exiting) break;
                Draw(gameTime);
                Headless.EndFrame();
            }
            UnloadContent();
        }

        public void Exit() { exiting = true; }

        protected virtual void Initialize()
        {
            foreach (GameComponent component in Components)
                component.Initialize();
            LoadContent();
        }

        protected virtual void LoadContent() { }

        protected virtual void UnloadContent() { }

        protected virtual void Update(GameTime gameTime)
        {
            // Every component is updated in list order, unlike XNA, which skips disabled
            // components and orders them by UpdateOrder.
            foreach (GameComponent component in Components.ToArray())
                component.Update(gameTime);
        }

        /// <summary>
        /// Draws nothing, unlike XNA's Game.Draw, which draws each visible DrawableGameComponent.
        /// </summary>
        protected virtual void Draw(GameTime gameTime) { }

        public void Dispose() { }
    }
}
