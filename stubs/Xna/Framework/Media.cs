// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Media): music and video players, silent and blank, keeping their state; video time advances with the game loop.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    public enum MediaState
    {
        Stopped = 0,
        Playing = 1,
        Paused = 2,
    }

    /// <summary>
    /// A blank song (loaded through ContentManager, named after its asset).
    /// </summary>
    public sealed class Song
    {
        internal Song()
        {
            Duration = TimeSpan.FromMinutes(3);
        }

        public string Name { get; internal set; }

        public TimeSpan Duration { get; private set; }
    }

    /// <summary>
    /// Plays nothing: a song plays until paused or stopped.
    /// </summary>
    public static class MediaPlayer
    {
        private static float volume = 1f;

        public static MediaState State { get; private set; }

        public static bool IsMuted { get; set; }

        public static bool IsRepeating { get; set; }

        /// <summary>
        /// Kept within 0 to 1.
        /// </summary>
        public static float Volume
        {
            get { return volume; }
            set { volume = Math.Max(0f, Math.Min(1f, value)); }
        }

        /// <summary>
        /// No other program plays music here.
        /// </summary>
        public static bool GameHasControl
        {
            get { return true; }
        }

        public static void Play(Song song)
        {
            State = MediaState.Playing;
        }

        public static void Pause()
        {
            if (State == MediaState.Playing)
            {
                State = MediaState.Paused;
            }
        }

        public static void Resume()
        {
            if (State == MediaState.Paused)
            {
                State = MediaState.Playing;
            }
        }

        public static void Stop()
        {
            State = MediaState.Stopped;
        }
    }

    /// <summary>
    /// A blank 10 second 1280x720 video (loaded through ContentManager, named after its asset).
    /// </summary>
    public sealed class Video
    {
        internal Video()
        {
            Duration = TimeSpan.FromSeconds(10);
            Width = 1280;
            Height = 720;
        }

        public string Name { get; internal set; }

        public TimeSpan Duration { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }
    }

    /// <summary>
    /// Its play position advances one game step per frame the game loop runs; it stops at the video's end unless looped.
    /// </summary>
    public sealed class VideoPlayer
    {
        private static readonly List<VideoPlayer> playing = new List<VideoPlayer>();
        private Video video;
        private Texture2D texture;
        private MediaState state;
        private float volume = 1f;

        public TimeSpan PlayPosition { get; private set; }

        public bool IsLooped { get; set; }

        public bool IsMuted { get; set; }

        public float Volume
        {
            get { return volume; }
            set { volume = Math.Max(0f, Math.Min(1f, value)); }
        }

        public MediaState State
        {
            get { return state; }
        }

        public void Play(Video video)
        {
            this.video = video;
            texture = null;
            PlayPosition = TimeSpan.Zero;
            SetState(MediaState.Playing);
        }

        public void Pause()
        {
            if (state == MediaState.Playing)
            {
                SetState(MediaState.Paused);
            }
        }

        public void Resume()
        {
            if (state == MediaState.Paused)
            {
                SetState(MediaState.Playing);
            }
        }

        public void Stop()
        {
            PlayPosition = TimeSpan.Zero;
            SetState(MediaState.Stopped);
        }

        /// <summary>
        /// A blank frame named after the video.
        /// </summary>
        public Texture2D GetTexture()
        {
            if (texture == null)
            {
                texture = new Texture2D();
                texture.Name = video != null ? video.Name : null;
            }
            return texture;
        }

        private void SetState(MediaState value)
        {
            state = value;
            lock (playing)
            {
                playing.Remove(this);
                if (value == MediaState.Playing)
                {
                    playing.Add(this);
                }
            }
        }

        /// <summary>
        /// Called by the game loop once a step.
        /// </summary>
        internal static void FramePassed(TimeSpan elapsed)
        {
            VideoPlayer[] current;
            lock (playing)
            {
                current = playing.ToArray();
            }
            foreach (VideoPlayer player in current)
            {
                player.PlayPosition += elapsed;
                if (player.PlayPosition >= player.video.Duration)
                {
                    if (player.IsLooped)
                    {
                        player.PlayPosition = TimeSpan.FromTicks(player.PlayPosition.Ticks % player.video.Duration.Ticks);
                    }
                    else
                    {
                        player.PlayPosition = player.video.Duration;
                        player.SetState(MediaState.Stopped);
                    }
                }
            }
        }
    }
}
