/*
 * Exercises the main menu through Kinect poses. The closer player, A, steers the highlight with
 * the angle of the right forearm, and a raised left hand held past a second picks the entry.
 * Character selection then gives each player in turn the bot they point at. Both players must
 * raise the left hand to start the round.
 */
using Xunit;

namespace Solvirix.Tests
{
    public class MenuTests
    {
        [Fact]
        public void TheCloserPlayerPointsAtAnEntryAndHoldsTheLeftHandUpToChooseIt()
        {
            using (GameRunner run = GameRunner.AtMenu(Pose.Body(Pose.A) + Pose.Body(Pose.B)))
            {
                string[] entries = { "menuQuick", "menuChallenge", "menuExit", "menuTutorial" };
                System.Action<double, string> point = (degrees, expected) =>
                {
                    run.Say(Pose.Point(Pose.A, degrees));
                    // Each step waits until the expected entry is the only one of the four flags
                    // set, so a wrong extra highlight also fails.
                    run.Until(() => System.Array.TrueForAll(entries, entry => run.Get<bool>(entry) == (entry == expected)), 2,
                        degrees + "° to light " + expected + " alone");
                };
                point(90, "menuChallenge");
                // Player B stands at 2.6 m and A at 2.2 m, so B pointing up must leave the
                // highlight where A put it.
                run.Say(Pose.Point(Pose.B, 0));
                run.Frames(10);
                Assert.True(run.Get<bool>("menuChallenge"), "player 2 stands further away and does not steer");
                // 40° is checked right after challenge was lit, and 50° right after quick was lit,
                // and each keeps the entry already lit.
                point(40, "menuChallenge");
                point(30, "menuQuick");
                point(50, "menuQuick");
                point(180, "menuExit");
                point(270, "menuTutorial");
                point(0, "menuQuick");

                run.Say(Pose.LeftUp(Pose.A));
                // A hold of one second must not start the round yet; the wait that follows covers
                // the rest of the hold.
                run.For(1);
                Assert.False(run.Get<bool>("started"), "a hold of a second does not choose yet");
                run.Until(() => run.Get<bool>("started"), 3, "quick play");
                Assert.True(run.Get<bool>("quick"));
                Assert.True(run.Get<bool>("mission"));
                Assert.Equal(1, run.Get<int>("selectingCharacter"));
            }
        }

        [Fact]
        public void EachPlayerInTurnGetsTheBotPointedAt()
        {
            using (GameRunner run = GameRunner.AtMenu(Pose.Body(Pose.A) + Pose.Body(Pose.B)))
            {
                run.ToMission();
                Assert.Same(run.Get<object>("botTapSheet"), run.Bot(1).SpriteSheet);
                Assert.Same(run.Get<object>("botTailSheet"), run.Bot(2).SpriteSheet);
                Assert.True(run.Get<bool>("mission"));
            }
        }

        [Fact]
        public void TheMissionStartsWhenBothPlayersRaiseTheLeftHand()
        {
            using (GameRunner run = GameRunner.AtMenu(Pose.Body(Pose.A) + Pose.Body(Pose.B)))
            {
                run.ToMission();
                run.Say(Pose.LeftUp(Pose.A));
                run.Frames(90);
                Assert.True(run.Get<bool>("mission"), "one player alone does not start");
                run.Say(Pose.LeftUp(Pose.B));
                run.Until(() => !run.Get<bool>("mission"), 3, "the round to start");
                run.Say(Pose.Both(Pose.LeftDown) + Pose.Point(Pose.A, 90));
                run.Until(run.Settled, 3, "the round");
                float x = run.Bot(1).position.X;
                run.Frames(10);
                Assert.True(run.Bot(1).position.X > x, "player 1's bot moves right");
            }
        }
    }
}
