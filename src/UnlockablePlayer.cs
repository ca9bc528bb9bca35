using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace ThisWayThatWay
{
    /// <summary>
    /// Assets must list the direction frames at dir*2 (index 6 is the front view) and the locked
    /// silhouette last.
    /// </summary>
    public class UnlockablePlayer
    {
        private string name;
        private List<string> assets;
        private Texture2D[] textures;
        private bool locked = true;
        private int targetsToUnlock;

        public UnlockablePlayer() { }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public List<string> Assets
        {
            get { return assets; }
            set { assets = value; }

        }

        public int TargetsToUnlock
        {
            get { return targetsToUnlock; }
            set { targetsToUnlock = value; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public Texture2D[] Textures
        {
            get { return textures; }
            set { textures = value; }

        }

        [System.Xml.Serialization.XmlIgnore]
        public bool Locked
        {
            get { return locked; }
            set { locked = value; }
        }

        public void Load(ContentManager content)
        {
            textures = new Texture2D[assets.Count];

            for (int i = 0; i < assets.Count; i++)
                textures[i] = content.Load<Texture2D>(assets[i]);
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 position)
        {
            // A locked player shows its last texture and an empty name.
            string charName = locked ? "" : name;
            Texture2D character = locked ? textures[textures.Count() - 1] : textures[CDirection.DOWN * 2];
            Vector2 strSize = LevelSelector.fontS.MeasureString(charName);
            // The name is centred 10 pixels below the sprite, based on the measured string size.
            Vector2 strPos = position + new Vector2(textures[0].Width / 2, textures[0].Height + 10);

            LevelSelector.drawTex(spriteBatch, character, position);
            LevelSelector.drawString(spriteBatch, charName, strPos - strSize / 2, true);
        }
    }
}
