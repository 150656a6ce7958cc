/*
 * Walks the tutorial from the menu's 270° entry through its steps, with the players taking turns
 * to confirm by pointing up. Both players raise the left hand for the shared steps. In the
 * collection step, bot 1 gets one proton per frame for each player in turn. At the final pause
 * step, resuming keeps the tutorial, and a second pause followed by quit returns to the main menu.
 */
using Xunit;

namespace Solvirix.Tests
{
    public class TutorialTests
    {
        /// <summary>
        /// Both players raise the left hand until the flag is set, then lower it so the next step
        /// starts with hands down.
        /// </summary>
        static void BothConfirm(GameRunner run, string flag)
        {
            run.Say(Pose.Both(Pose.LeftUp));
            run.Until(() => run.Get<bool>(flag), 4, flag);
            run.Say(Pose.Both(Pose.LeftDown));
        }

        [Fact]
        public void TheSixStepsEndAtThePauseStepWhoseResumeAndQuitWork()
        {
            using (GameRunner run = GameRunner.AtMenu(Pose.Body(Pose.A) + Pose.Body(Pose.B)))
            {
                run.Choose(Pose.A, 270, () => run.Get<bool>("tutorial"), "the tutorial");
                run.Choose(Pose.A, 0, () => run.Get<int>("acceptIntro") == 2, "player 1's first step");
                run.Choose(Pose.B, 0, () => run.Get<int>("acceptIntro") == 3, "player 2's first step");
                run.Choose(Pose.A, 0, () => run.Get<int>("movementIntro") == 2, "player 1's movement step");
                run.Choose(Pose.B, 0, () => run.Get<int>("movementIntro") == 3, "player 2's movement step");
                BothConfirm(run, "protonIntro");
                // During collection, collectIntro names the player whose turn it is, and bot 1
                // belongs to that player, so protons are fed until the value moves on.
                for (int player = 1; player <= 2; player++)
                    while (run.Get<int>("collectIntro") == player)
                    {
                        Assert.Equal(player, run.Bot(1).PlayerNumber);
                        run.Feed(1, ParticleID.Proton);
                        run.Frames(1);
                    }
                BothConfirm(run, "uiIntro");
                run.Until(() => run.Get<bool>("pauseIntro"), 2, "the pause step");

                run.Say(Pose.LeftOut(Pose.A));
                run.Until(() => run.Get<int>("paused") == 1, 4, "the pause");
                run.Until(run.Settled, 3, "the pause screen");
                run.Frames(5);
                run.Choose(Pose.A, 0, () => run.Get<int>("paused") == 0, "resume");
                run.Until(run.Settled, 3, "the tutorial again");
                Assert.True(run.Get<bool>("tutorial"));
                Assert.True(run.Get<bool>("pauseIntro"));

                run.Say(Pose.LeftOut(Pose.A));
                run.Until(() => run.Get<int>("paused") == 1, 4, "the second pause");
                run.Until(run.Settled, 3, "the pause screen");
                run.Frames(5);
                run.Choose(Pose.A, 180, () => !run.Get<bool>("tutorial"), "quit");
                run.Until(run.Settled, 4, "the main menu");
                Assert.False(run.Get<bool>("started"));
                run.Say(Pose.Point(Pose.A, 90));
                run.Until(() => run.Get<bool>("menuChallenge"), 2, "the menu to follow the forearm");
            }
        }
    }
}
