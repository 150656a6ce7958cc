/*
 * Checks the round rules by feeding particles straight to the bots and setting game fields through
 * the runner. It covers forearm steering, collection, the penalty for overshooting the target, the
 * first-to-match round win and the pause between rounds. It also covers challenge mode's four
 * levels and the tie-break replay of the last level. The challenge tests skip the on-screen flow
 * by presetting the win counts and roundEnd and then calling RoundOver directly.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Solvirix.Tests
{
    public class PlayTests
    {
        static string TwoPlayers { get { return Pose.Body(Pose.A) + Pose.Body(Pose.B); } }

        [Fact]
        public void BotsFollowTheForearmsAndCollectParticles()
        {
            using (GameRunner run = GameRunner.AtMenu(TwoPlayers))
            {
                run.Press(Keys.Q);
                run.Frames(1);
                // The quick round started by Q holds ten particles after its first frame.
                Assert.Equal(10, run.Get<List<Particle>>("particles").Count);
                run.QuickRound(5, 5, 5);
                run.Say(Pose.Point(Pose.A, 90) + Pose.Point(Pose.B, 0));
                Vector2 one = run.Bot(1).position, two = run.Bot(2).position;
                run.Frames(10);
                // At 90° player 1's bot moves only in X, and at 0° player 2's bot moves toward
                // smaller Y, because screen Y grows downward.
                Assert.True(run.Bot(1).position.X > one.X + 20 && run.Bot(1).position.Y == one.Y, "player 1's bot heads right");
                Assert.True(run.Bot(2).position.Y < two.Y - 20 && Math.Abs(run.Bot(2).position.X - two.X) < 1, "player 2's bot heads up");
                Assert.Equal(MathHelper.PiOver2, run.Bot(1).Angle, 2);

                run.Feed(1, ParticleID.Neutron);
                run.Feed(2, ParticleID.Electron);
                run.Frames(1);
                // Each bot holds one proton before feeding, so one fed particle gives counts of
                // 1,1,0 and 1,0,1.
                Assert.Equal(new[] { 1, 1, 0 }, new[] { run.Bot(1).Protons, run.Bot(1).Neutrons, run.Bot(1).Electrons });
                Assert.Equal(new[] { 1, 0, 1 }, new[] { run.Bot(2).Protons, run.Bot(2).Neutrons, run.Bot(2).Electrons });
            }
        }

        [Fact]
        public void AParticleBeyondTheTargetIsAPenaltyThatSlowsTheBotForThreeSeconds()
        {
            using (GameRunner run = GameRunner.AtMenu(TwoPlayers))
            {
                run.QuickRound(2, 0, 2);
                run.Say(Pose.Point(Pose.A, 90));
                run.Feed(1, ParticleID.Neutron);
                run.Frames(2);
                // The target has no neutrons, so the fed neutron is refused, ReduceSpeedTimer
                // moves off gameStart, and Speed drops from 6 to 3.
                Assert.Equal(0, run.Bot(1).Neutrons);
                Assert.NotEqual(run.Get<DateTime>("gameStart"), run.Bot(1).ReduceSpeedTimer);
                Assert.Equal(3f, run.Bot(1).Speed);

                run.Feed(1, ParticleID.Proton);
                run.Frames(1);
                Assert.Equal(2, run.Bot(1).Protons);
                // A third proton would go past the target of two, so the count stays at 2.
                run.Feed(1, ParticleID.Proton);
                run.Frames(1);
                Assert.Equal(2, run.Bot(1).Protons);

                run.Until(() => run.Bot(1).Speed == 6f, 4, "full speed again");
                Assert.Equal(run.Get<DateTime>("gameStart"), run.Bot(1).ReduceSpeedTimer);
            }
        }

        [Fact]
        public void OnlyTheFirstBotToMatchTheTargetWinsTheRound()
        {
            using (GameRunner run = GameRunner.AtMenu(TwoPlayers))
            {
                run.QuickRound(1, 1, 0);
                run.Feed(1, ParticleID.Neutron);
                run.Feed(2, ParticleID.Neutron);
                run.Frames(1);
                // Both bots match on the same frame; only one is credited, and the test accepts
                // either one.
                int winner = run.Get<int>("roundOver");
                Assert.True(winner == 1 || winner == 2);
                Assert.Equal(1, run.Get<int>("player1Wins") + run.Get<int>("player2Wins"));
                Assert.Equal(1, run.Get<int>(winner == 1 ? "player1Wins" : "player2Wins"));
            }
        }

        [Fact]
        public void ARoundWinShowsTheRoundEndThenTheNextMission()
        {
            using (GameRunner run = GameRunner.AtMenu(TwoPlayers))
            {
                run.QuickRound(1, 0, 1);
                run.Set("player2Wins", 1);
                run.Feed(2, ParticleID.Electron);
                run.Frames(1);
                Assert.Equal(2, run.Get<int>("roundOver"));
                Assert.Equal(2, run.Get<int>("player2Wins"));
                // Sixty frames later the round-end screen is still up; the next mission follows
                // within four more seconds.
                run.Frames(60);
                Assert.Equal(2, run.Get<int>("roundOver"));
                run.Until(() => run.Get<int>("roundOver") == 0, 4, "the next round");
                Assert.True(run.Get<bool>("mission"));
                Assert.Equal(0, run.Get<int>("gameOver"));
                // Player 2 reaching two wins does not end the game, and the bot starts the new
                // round with one proton again.
                Assert.Equal(new[] { 1, 0, 0 }, new[] { run.Bot(2).Protons, run.Bot(2).Neutrons, run.Bot(2).Electrons });
            }
        }

        [Fact]
        public void AChallengeRunsOverFourLevelsWithRisingTargets()
        {
            using (GameRunner run = GameRunner.AtMenu(TwoPlayers))
            {
                run.QuickRound(1, 0, 1);
                run.Set("quick", false);
                run.Set("challenge", true);
                // A seeded Random makes the drawn proton targets repeat from run to run.
                run.Call("ResetChallenge", new Random(1));
                int[] level = run.Get<int[]>("LEVEL");
                for (int l = 0; l < 4; l++)
                {
                    Assert.Equal(l, run.Get<int>("challengeLevel"));
                    // At each level the bot starts one proton short of LEVEL[l], and the target
                    // lies from LEVEL[l] to one below LEVEL[l+1]; if LEVEL began 3, 6, level 0
                    // would allow targets of 3 to 5.
                    Assert.Equal(level[l] - 1, run.Bot(1).Protons);
                    int protons = run.Get<int>("protons");
                    Assert.InRange(protons, level[l], level[l + 1] - 1);
                    run.Set("roundOver", 1);
                    run.Set("player1Wins", l + 1);
                    // Setting roundEnd four seconds back lets RoundOver treat the round-end
                    // display as finished and move on at once.
                    run.Set("roundEnd", DateTime.Now.AddSeconds(-4));
                    run.Call("RoundOver");
                }
                Assert.Equal(1, run.Get<int>("gameOver"));
            }
        }

        [Fact]
        public void AChallengeTiedAfterTheLastLevelPlaysItAgainUntilSomeoneLeads()
        {
            using (GameRunner run = GameRunner.AtMenu(TwoPlayers))
            {
                run.QuickRound(1, 0, 1);
                run.Set("quick", false);
                run.Set("challenge", true);
                run.Set("challengeLevel", 3);
                run.Set("player1Wins", 2);
                run.Set("player2Wins", 2);
                run.Set("roundEnd", DateTime.Now.AddSeconds(-4));
                // At level 3 with the wins tied 2–2, RoundOver keeps gameOver at 0 and replays
                // level 3 with a fresh target.
                run.Call("RoundOver");
                int[] level = run.Get<int[]>("LEVEL");
                Assert.Equal(0, run.Get<int>("gameOver"));
                Assert.Equal(3, run.Get<int>("challengeLevel"));
                Assert.Equal(level[3] - 1, run.Bot(1).Protons);
                Assert.InRange(run.Get<int>("protons"), level[3], level[4] - 1);

                run.Set("player2Wins", 3);
                run.Set("roundEnd", DateTime.Now.AddSeconds(-4));
                run.Call("RoundOver");
                // Once player 2 leads 3–2, the next RoundOver sets gameOver to 2.
                Assert.Equal(2, run.Get<int>("gameOver"));
            }
        }
    }
}
