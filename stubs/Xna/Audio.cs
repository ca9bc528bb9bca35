// A stand-in for the XNA Framework 3.1 (Microsoft.Xna.Framework.Audio): no sound card; playing a
// sound prints a line naming its asset.
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Audio
{
    public class SoundEffect
    {
        readonly string name;

        internal SoundEffect(string name) { this.name = name; }

        public bool Play(float volume, float pitch, float pan)
        {
            Headless.Sound("sound", name);
            return true;
        }
    }
}
