using System;
using System.Collections.Generic;
using CustomAvatarAnimation;
using Microsoft.Xna.Framework;
using ValdaLor;
using Xunit;

namespace ValdaLor.Tests
{
    public class AvatarTests
    {
        static readonly TimeSpan Tenth = TimeSpan.FromSeconds(0.1);

        [Fact]
        public void ClipEndsOnItsWrapOrStopsAtLengthAndItsMiddleHoldsBetweenTheLimits()
        {
            Matrix pose = Matrix.CreateRotationX(1);
            var clip = new CustomAvatarAnimationPlayer("punch", TimeSpan.FromSeconds(1),
                new List<Keyframe> { new Keyframe(5, TimeSpan.FromSeconds(0.5), pose) });
            clip.lowerLimit = 0.2f;
            clip.uppeLimit = 0.7f;

            Assert.False(clip.Update(Tenth, true));
            Assert.False(clip.animationAtMiddle);
            clip.Update(Tenth, true);
            Assert.True(clip.animationAtMiddle);
            Assert.Equal(Matrix.Identity, clip.BoneTransforms[5]);
            Assert.False(clip.Update(TimeSpan.FromSeconds(0.5), true));
            Assert.True(clip.animationAtMiddle);
            Assert.Equal(pose, clip.BoneTransforms[5]);
            Assert.Equal(71, clip.BoneTransforms.Count);
            clip.Update(Tenth, true);
            Assert.False(clip.animationAtMiddle);

            // Looping: true on the frame it wraps only.
            Assert.True(clip.Update(TimeSpan.FromSeconds(0.25), true));
            Assert.Equal(TimeSpan.FromSeconds(0.05), clip.CurrentPosition);
            Assert.False(clip.Update(Tenth, true));

            // Not looping: stops at Length and reports the end while it stays there.
            Assert.True(clip.Update(TimeSpan.FromSeconds(2), false));
            Assert.Equal(TimeSpan.FromSeconds(1), clip.CurrentPosition);
            Assert.True(clip.Update(Tenth, false));

            // A clip that sets no limits never counts as the middle of an attack.
            var hit = new CustomAvatarAnimationPlayer("hit", TimeSpan.FromSeconds(1), new List<Keyframe>());
            for (int i = 0; i < 12; i++)
            {
                hit.Update(Tenth, true);
                Assert.False(hit.animationAtMiddle);
            }
        }

        [Fact]
        public void TheGamesNamesPlayAClipOfTheirRoleThroughTheRider()
        {
            var game = new Game();
            var gdm = new GraphicsDeviceManager(game);
            Engine.SetupEngine(gdm);
            Engine.Services.AddService(typeof(Camera), new Camera(new Vector3(-20, 40, 40), Vector3.Zero));
            clock = TimeSpan.FromSeconds(4);
            Frame();
            // As Player builds the rider, and as 003 Game2 binds it while no profile is signed in.
            var avatar = new CustomAvatar(true, new GameScreen("ride"));
            avatar.PlayerIndex = PlayerIndex.One;
            Assert.NotNull(avatar.avatarDescription);

            // Attack (001 Player): the middle window opens, then the clip ends.
            Assert.Equal((true, true), Play(avatar, AnimationType.Attack));
            // Hit (003 Player): the clip ends and never counts as attacking.
            Assert.Equal((true, false), Play(avatar, AnimationType.BeingHitStandingWithoutPeanut));
            // Death (001 Player, loop off): the clip ends and holds its end, so Game2 hides the rider.
            avatar.loop = false;
            Assert.Equal((true, false), Play(avatar, AnimationType.Dizzy));
            Frame();
            Assert.True(avatar.endOfAnimation);

            // An idle that reaches its end gives way to a new random idle.
            avatar.CurrentAnimationType = AnimationType.Idle;
            for (int i = 0; i < 200 && !avatar.endOfAnimation; i++)
                Frame();
            Assert.True(avatar.endOfAnimation);
            Frame();
            Assert.False(avatar.endOfAnimation);
        }

        static readonly TimeSpan frame = TimeSpan.FromSeconds(1.0 / 60);
        static TimeSpan clock;

        // One game frame: the rider's screen updates it once.
        static void Frame()
        {
            clock += frame;
            Engine.Update(new GameTime(clock, frame, clock, frame));
        }

        static (bool ended, bool middle) Play(CustomAvatar avatar, AnimationType type)
        {
            avatar.CurrentAnimationType = type;
            bool middle = false;
            for (int i = 0; i < 120 && !avatar.endOfAnimation; i++)
            {
                Frame();
                middle |= avatar.animationAtMiddle;
            }
            return (avatar.endOfAnimation, middle);
        }
    }
}
