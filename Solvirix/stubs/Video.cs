// Stand-in for XNA's video playback, which MonoGame DesktopGL does not implement (its Video and
// VideoPlayer throw NotImplementedException). Compiled into the game, these types take the place of
// MonoGame's own. A video "plays" for the duration stored in its content file and shows that file's
// single blank frame; nothing is decoded. Only the members that the game calls exist.
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    public sealed class Video
    {
        public TimeSpan Duration { get; internal set; }
        internal Texture2D Frame;
    }

    public sealed class VideoPlayer
    {
        private DateTime started;
        private bool stopped = true;

        public Video Video { get; private set; }

        public MediaState State
        {
            get
            {
                if (stopped || Video == null || DateTime.Now.Subtract(started) >= Video.Duration)
                    return MediaState.Stopped;
                return MediaState.Playing;
            }
        }

        public void Play(Video video)
        {
            Video = video;
            started = DateTime.Now;
            stopped = false;
        }

        public void Stop()
        {
            stopped = true;
        }

        public Texture2D GetTexture()
        {
            return Video == null ? null : Video.Frame;
        }
    }

    /// <summary>
    /// Reads the stand-in's video content: the duration in milliseconds, then the blank frame.
    /// </summary>
    public class VideoReader : ContentTypeReader<Video>
    {
        protected override Video Read(ContentReader input, Video existingInstance)
        {
            Video video = new Video();
            video.Duration = TimeSpan.FromMilliseconds(input.ReadInt32());
            video.Frame = input.ReadObject<Texture2D>();
            return video;
        }
    }
}
