/*
 * Start screen that finds which player index wants to play. Update polls gamepads One to Four for
 * A or Start, and the keyboard for A or Enter, and returns the first match. LoadContent must run
 * before Draw, which paints the shared background at the top-left corner.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ThisWayThatWay
{
    class ControllerDetectionScreen
    {
        static string backgroundAsset = "Sprites\\Instructions\\start";
        static Texture2D backgroundTexture;

        public ControllerDetectionScreen() { }

        public void LoadContent(ContentManager content)
        {
            backgroundTexture = content.Load<Texture2D>(backgroundAsset);
        }

        public PlayerIndex Update()
        {
            for (var x = PlayerIndex.One; x <= PlayerIndex.Four; x++)
            {
                // The keyboard checks do not depend on x, so a key press always matches on the
                // first pass and returns PlayerIndex.One.
                if (GamePad.GetState(x).Buttons.A == ButtonState.Pressed ||
                    Keyboard.GetState().IsKeyDown(Keys.A) ||
                    GamePad.GetState(x).Buttons.Start == ButtonState.Pressed ||
                    Keyboard.GetState().IsKeyDown(Keys.Enter))
                {
                    return x;
                }
            }
            // Casting -1 gives the no-input result; it is none of the four named indices, so
            // callers must test for it.
            return (PlayerIndex)(-1);
        }

        public void Draw(SpriteBatch sb)
        {
            sb.Draw(backgroundTexture, new Vector2(0.0f, 0.0f), null, Color.White, 0.0f, new Vector2(0.0f, 0.0f), 1.0f, SpriteEffects.None, 1.0f);
        }
    }
}
