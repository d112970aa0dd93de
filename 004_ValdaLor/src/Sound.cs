using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace ValdaLor
{
    /// <summary>
    /// The game's sound: effect cues by name from the XACT project of this name, and one
    /// background song through MediaPlayer. Effects follow SoundState and Volume, which the
    /// settings menu sets; the song's on/off and volume are MediaPlayer's own.
    /// </summary>
    public class Sound : Component
    {
        AudioEngine audioEngine;
        WaveBank waveBank;
        SoundBank soundBank;
        /// <summary>
        /// The cue PlaySound started last.
        /// </summary>
        public Cue cue;
        /// <summary>
        /// The song BackGroundSound names.
        /// </summary>
        public Song mBackgroundMusic;

        string soundName;
        string backGroundSound;
        bool playBackgroundInLoop;
        bool playSimultaniously;
        SoundStatus soundState = SoundStatus.On;
        float volume = 1f;

        /// <summary>
        /// Opens Content/name.xgs with its "Wave Bank" and "Sound Bank".
        /// </summary>
        public Sound(string name, GameScreen parent)
            : base(parent)
        {
            Name = name;
            audioEngine = new AudioEngine("Content/" + name + ".xgs");
            waveBank = new WaveBank(audioEngine, "Content/Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, "Content/Sound Bank.xsb");
        }

        /// <summary>
        /// The cue PlaySound plays.
        /// </summary>
        public string SoundName
        {
            get { return soundName; }
            set { soundName = value; }
        }

        /// <summary>
        /// Asset name of the background song, without "Content/". Setting it loads the song.
        /// </summary>
        public string BackGroundSound
        {
            get { return backGroundSound; }
            set
            {
                backGroundSound = value;
                mBackgroundMusic = Engine.Content.Load<Song>("Content/" + value);
            }
        }

        public bool PlayBackgroundInLoop
        {
            get { return playBackgroundInLoop; }
            set { playBackgroundInLoop = value; }
        }

        /// <summary>
        /// When false, a new cue stops the one still playing.
        /// </summary>
        public bool PlaySimultaniously
        {
            get { return playSimultaniously; }
            set { playSimultaniously = value; }
        }

        /// <summary>
        /// Off silences the effect cues.
        /// </summary>
        public SoundStatus SoundState
        {
            get { return soundState; }
            set { soundState = value; }
        }

        /// <summary>
        /// Volume of the effect cues, 1 unchanged, up to 2.
        /// </summary>
        public float Volume
        {
            get { return volume; }
            set { volume = value; }
        }

        public void PlaySound()
        {
            if (soundState != SoundStatus.On)
            {
                return;
            }
            if (!playSimultaniously && cue != null && cue.IsPlaying)
            {
                cue.Stop(AudioStopOptions.Immediate);
            }
            audioEngine.GetCategory("Default").SetVolume(volume);
            cue = soundBank.GetCue(soundName);
            cue.Play();
        }

        public void StopSound()
        {
            if (cue != null)
            {
                cue.Stop(AudioStopOptions.Immediate);
            }
        }

        public void PauseSound()
        {
            if (cue != null)
            {
                cue.Pause();
            }
        }

        public void ResumeSound()
        {
            if (cue != null)
            {
                cue.Resume();
            }
        }

        /// <summary>
        /// Plays the background song, looping when PlayBackgroundInLoop is set. The background
        /// track is the only Music there is.
        /// </summary>
        public void Play(Music music)
        {
            MediaPlayer.IsRepeating = playBackgroundInLoop;
            MediaPlayer.Play(mBackgroundMusic);
        }

        public void StopBackground()
        {
            MediaPlayer.Stop();
        }

        public override void Update()
        {
            audioEngine.Update();
        }
    }

    /// <summary>
    /// Whether effect cues play. The settings combo's index is cast to it, so On (index 0) comes
    /// first.
    /// </summary>
    public enum SoundStatus
    {
        On,
        Off,
    }

    /// <summary>
    /// The music Sound.Play plays. 001 and 002 spell the background track BackGround, 003
    /// Background.
    /// </summary>
    public enum Music
    {
        BackGround = 0,
        Background = BackGround,
    }
}
