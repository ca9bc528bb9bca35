/*
 * Looping animation of instruction images. Load fetches one texture for each name in Panels from
 * the instructions folder. Update moves to the next panel every 750 ms of real time, wrapping back
 * to the first, and Draw shows the current one scaled to 720 pixels tall. A currentPanel of -1
 * means not started: the next Update shows panel 0 at once and restarts the timer, which is how
 * reset rewinds the set.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;


namespace ThisWayThatWay
{
    public class PanelSet
    {

        const int panelDelay = 750;
        List<Texture2D> textures;

        int currentPanel;

        List<string> panels;

        public List<string> Panels
        {
            get { return panels; }
            set { panels = value; }
        }

        TimeSpan startedLast = new TimeSpan(0, 0, 0);
        
        public void Load(ContentManager content)
        {
            currentPanel = -1;
            textures = new List<Texture2D>();
            for (int i = 0; i < panels.Count; i++)
            {
                textures.Add(content.Load<Texture2D>("Sprites\\Instructions\\" + panels[i]));
            }
        }
        
        public void reset()
        {
            currentPanel = -1;
        }

        public void Update(GameTime gameTime)
        {
            if (gameTime.TotalRealTime.TotalMilliseconds - startedLast.TotalMilliseconds > panelDelay || currentPanel < 0)
            {
                // Example with 3 panels: -1 becomes 0 on the first update, then the panels go 1,
                // 2, 0, and so on every 750 ms.
                currentPanel = (currentPanel + 1) % panels.Count;
                startedLast = gameTime.TotalRealTime;
            }
        }
        
        public void Draw(SpriteBatch spriteBatch)
        {

            // Clamped so that drawing before any Update shows the first panel.
            if (currentPanel < 0)
                currentPanel = 0;
            spriteBatch.Draw(textures[currentPanel],Vector2.Zero , null, Color.White, 0.0f, new Vector2(0.0f, 0.0f), 720.0f/ textures[currentPanel].Height, SpriteEffects.None, 1.0f);
            
        }
    }
}
