// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Audio): the XACT audio engine, silent; a played cue lasts one second of game steps.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions
    {
        AsAuthored = 0,
        Immediate = 1,
    }

    /// <summary>
    /// Reads no settings file.
    /// </summary>
    public class AudioEngine : IDisposable
    {
        public AudioEngine(string settingsFile)
        {
        }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Does nothing in this stub, unlike XNA, where each frame's call drives the XACT engine;
        /// cue timing here comes from Cue.FramePassed instead.
        /// </summary>
        public void Update()
        {
        }

        public AudioCategory GetCategory(string name)
        {
            return new AudioCategory(name);
        }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }

    /// <summary>
    /// Cues carry no category here, so its calls change nothing.
    /// </summary>
    public struct AudioCategory
    {
        internal AudioCategory(string name)
            : this()
        {
            Name = name;
        }

        public string Name { get; private set; }

        public void SetVolume(float volume)
        {
        }

        public void Pause()
        {
        }

        public void Resume()
        {
        }

        public void Stop(AudioStopOptions options)
        {
        }
    }

    /// <summary>
    /// Reads no wave file.
    /// </summary>
    public class WaveBank : IDisposable
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
        }

        public WaveBank(AudioEngine audioEngine, string streamingWaveBankFilename, int offset, short packetsize)
        {
        }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }

    /// <summary>
    /// Any cue name is found.
    /// </summary>
    public class SoundBank : IDisposable
    {
        public SoundBank(AudioEngine audioEngine, string filename)
        {
        }

        public bool IsDisposed { get; private set; }

        public Cue GetCue(string name)
        {
            return new Cue(name);
        }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }

    /// <summary>
    /// Prepared when made; once played it is playing for one second of game steps (Game.Tick), then stopped.
    /// </summary>
    public class Cue : IDisposable
    {
        private static readonly TimeSpan playTime = TimeSpan.FromSeconds(1);
        private static readonly List<Cue> playing = new List<Cue>();
        private TimeSpan played;

        internal Cue(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public bool IsPlaying { get; private set; }

        public bool IsPaused { get; private set; }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Replaying restarts the one-second count here, unlike XNA, where a cue plays only once
        /// and Play on a used cue throws.
        /// </summary>
        public void Play()
        {
            played = TimeSpan.Zero;
            IsPlaying = true;
            IsPaused = false;
            lock (playing)
            {
                if (!playing.Contains(this))
                {
                    playing.Add(this);
                }
            }
        }

        public void Pause()
        {
            if (IsPlaying)
            {
                IsPaused = true;
            }
        }

        public void Resume()
        {
            IsPaused = false;
        }

        /// <summary>
        /// Both options stop at once in this stub, unlike XNA, where AsAuthored lets the cue end as
        /// authored.
        /// </summary>
        public void Stop(AudioStopOptions options)
        {
            IsPlaying = false;
            IsPaused = false;
            lock (playing)
            {
                playing.Remove(this);
            }
        }

        public void Dispose()
        {
            Stop(AudioStopOptions.Immediate);
            IsDisposed = true;
        }

        /// <summary>
        /// Called by the game loop once a step.
        /// </summary>
        internal static void FramePassed(TimeSpan elapsed)
        {
            Cue[] current;
            lock (playing)
            {
                current = playing.ToArray();
            }
            foreach (Cue cue in current)
            {
                if (!cue.IsPaused)
                {
                    cue.played += elapsed;
                    if (cue.played >= playTime)
                    {
                        cue.Stop(AudioStopOptions.AsAuthored);
                    }
                }
            }
        }
    }
}
