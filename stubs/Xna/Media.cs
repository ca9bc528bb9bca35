// A stand-in for the XNA Framework 3.1 (Microsoft.Xna.Framework.Media): no sound card. A song
// plays for its Duration as frames pass, printing a line naming its asset when it starts.
using System;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Media
{
    public enum MediaState { Stopped, Playing }

    public class Song
    {
        internal Song(string name, TimeSpan duration) { Name = name; Duration = duration; }

        public string Name { get; private set; }
        public TimeSpan Duration { get; private set; }
    }

    public static class MediaPlayer
    {
        static Song song;
        static TimeSpan position;

        public static MediaState State { get; private set; }
        public static bool IsRepeating { get; set; }
        public static event EventHandler ActiveSongChanged;

        public static void Play(Song song)
        {
            MediaPlayer.song = song;
            position = TimeSpan.Zero;
            State = MediaState.Playing;
            Headless.Sound("song", song.Name);
            if (ActiveSongChanged != null) ActiveSongChanged(null, EventArgs.Empty);
        }

        internal static void Reset()
        {
            ActiveSongChanged = null;
            State = MediaState.Stopped;
        }

        /// <summary>
        /// Moves the song on by one frame; at its end it starts again or stops, and the change is
        /// raised.
        /// </summary>
        internal static void Advance(TimeSpan elapsed)
        {
            if (State != MediaState.Playing) return;
            position += elapsed;
            if (position < song.Duration) return;
            if (IsRepeating) position = TimeSpan.Zero;
            else State = MediaState.Stopped;
            if (ActiveSongChanged != null) ActiveSongChanged(null, EventArgs.Empty);
        }
    }
}
