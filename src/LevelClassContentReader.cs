/*
 * Builds a LevelClass from compiled content by reading its name, then its group list, then its
 * locked flag. This order must match the order they were written in.
 */
using Microsoft.Xna.Framework.Content;
using System.Collections.Generic;


namespace ThisWayThatWay
{
    // TRead is the run time type,
    public class LevelClassContentReader : ContentTypeReader<LevelClass>
    {
        protected override LevelClass Read(ContentReader input, LevelClass existingInstance)
        {
            LevelClass lc = new LevelClass();

            lc.Name = input.ReadString();
            lc.LevelGroups = input.ReadObject<List<LevelGroup>>();
            lc.Locked = input.ReadBoolean();

            return lc;
        }
    }
}
