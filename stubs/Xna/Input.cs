// A stand-in for the XNA Framework 3.1 (Microsoft.Xna.Framework.Input): pad One and the keyboard
// hold what the current line of standard input names (see Headless); pads Two to Four are not
// connected.
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Input
{
    public enum ButtonState { Released, Pressed }

    /// <summary>
    /// These count up from zero, unlike XNA's Buttons, which are bit flags.
    /// </summary>
    public enum Buttons
    {
        A, B, X, Y, Start, Back, DPadUp, DPadDown, DPadLeft, DPadRight,
        LeftShoulder, RightShoulder, LeftTrigger, RightTrigger
    }

    /// <summary>
    /// Only these keys exist, and their numbers differ from XNA's, where each key has its
    /// virtual-key code (A is 65, Enter is 13).
    /// </summary>
    public enum Keys
    {
        A, B, C, D, E, F, H, I, J, K, L, M, N, O, P, Q, R, S, U, V, W, X, Z,
        Enter, Space, Left, Right, Up, Down
    }

    public struct GamePadButtons
    {
        GamePadState state;

        internal GamePadButtons(GamePadState state) { this.state = state; }

        public ButtonState A { get { return Of(Buttons.A); } }
        public ButtonState Start { get { return Of(Buttons.Start); } }
        public ButtonState Back { get { return Of(Buttons.Back); } }

        ButtonState Of(Buttons button)
        {
            return state.IsButtonDown(button) ? ButtonState.Pressed : ButtonState.Released;
        }
    }

    /// <summary>
    /// The thumbsticks are always at rest.
    /// </summary>
    public struct GamePadThumbSticks
    {
        public Vector2 Left { get { return Vector2.Zero; } }
    }

    public struct GamePadState
    {
        Buttons[] held;
        bool connected;

        internal GamePadState(bool connected, Buttons[] held) { this.connected = connected; this.held = held; }

        public bool IsConnected { get { return connected; } }
        public GamePadButtons Buttons { get { return new GamePadButtons(this); } }
        public GamePadThumbSticks ThumbSticks { get { return new GamePadThumbSticks(); } }

        public bool IsButtonDown(Buttons button)
        {
            return connected && System.Array.IndexOf(held, button) >= 0;
        }

        public bool IsButtonUp(Buttons button) { return !IsButtonDown(button); }
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            if (playerIndex != PlayerIndex.One) return new GamePadState(false, new Buttons[0]);
            return new GamePadState(Headless.PadConnected, new System.Collections.Generic.List<Buttons>(Headless.Buttons).ToArray());
        }
    }

    public struct KeyboardState
    {
        Keys[] held;

        internal KeyboardState(Keys[] held) { this.held = held; }

        public bool IsKeyDown(Keys key) { return held != null && System.Array.IndexOf(held, key) >= 0; }
    }

    public static class Keyboard
    {
        public static KeyboardState GetState()
        {
            return new KeyboardState(new System.Collections.Generic.List<Keys>(Headless.Keys).ToArray());
        }
    }
}
