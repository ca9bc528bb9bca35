/*
 * A named instruction topic made of PanelSets, shown one at a time; currentSet picks the set that
 * Update animates and Draw shows. enter and back step through the sets. At either end they hand
 * control back to the instructions selector, rewind to the first set and reset every panel; escape
 * does this at once. Load must run before Update or Draw, and it also rewinds currentSet. Name and
 * PanelSets are serialized to XML, while Available and Viewed are runtime flags.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using System.Xml.Serialization;
namespace ThisWayThatWay
{
    public class Instructions
    {
        string name;
        List<PanelSet> panelSets;
        int currentSet;
 
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        bool available = false;

        [XmlIgnore]
        public bool Available
        {
            get { return available; }
            set { available = value; }
        }
        public List<PanelSet> PanelSets
        {
            get { return panelSets; }
            set { panelSets = value; }
        }

        bool viewed = false;

        [XmlIgnore]
        public bool Viewed
        {
            get { return viewed; }
            set { viewed = value; }
        }
        public void Load(ContentManager content)
        {
            currentSet = 0;
            foreach (var panel in panelSets)
                panel.Load(content);
        }

        //advance the panelset, if finished, leave instructions
        public bool enter()
        {
            // Example with 3 sets: from set 0 or 1 it advances and returns false; from set 2 it
            // leaves, returning true.
            if (currentSet < panelSets.Count - 1)
            {
                currentSet++;
                return false;
            }
            else
            {
                InstructionsSelector.getInstance().SelectingInstr = true;
                currentSet = 0;
                //reset the other panels in case they are reviewed
                foreach (var panel in panelSets)
                    panel.reset();
                return true;
            }
        }

        /// <summary>
        /// Mirrors enter: at set 0 it leaves instead of stepping back, returning true.
        /// </summary>
        public bool back()
        {
            if (currentSet > 0)
            {
                currentSet--;
                return false;
            }
            else
            {
                InstructionsSelector.getInstance().SelectingInstr = true;
                currentSet = 0;
                //reset the other panels in case they are reviewed
                foreach (var panel in panelSets)
                    panel.reset();
                return true;
            }
        }

        public void escape()
        {
            InstructionsSelector.getInstance().SelectingInstr = true;
            currentSet = 0;
            //reset the other panels in case they are reviewed
            foreach (var panel in panelSets)
                panel.reset();
        }


        public void Update(GameTime gameTime)
        {
            // The topic counts as viewed as soon as it is updated once.
            viewed = true;
            panelSets[currentSet].Update(gameTime);
        }
        public void Draw(SpriteBatch spriteBatch)
        {
            panelSets[currentSet].Draw(spriteBatch);
        }

    }
}
