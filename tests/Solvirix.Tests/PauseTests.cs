/*
 * Covers the in-round pause. Player 1 holds the left arm out sideways, and after about two seconds
 * the paused state is set. From the pause screen, pointing up resumes and pointing down quits to
 * the main menu. The last test instead ends a game with player 1's third win and checks that
 * restart returns to character selection with the wins cleared.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Solvirix.Tests
{
    public class PauseTests
    {
        static string TwoPlayers { get { return Pose.Body(Pose.A) + Pose.Body(Pose.B); } }

        /// <summary>
        /// Finds the player by PlayerNumber rather than by dictionary key, and throws when no
        /// player has that number.
        /// </summary>
        static DateTime PauseTimer(GameRunner run, int number)
        {
            foreach (Player p in run.Get<Dictionary<int, Player>>("players").Values)
                if (p.PlayerNumber == number)
                    return p.Specifics.PauseTimer;
            throw new InvalidOperationException("no player " + number);
        }

        /// <summary>
        /// Player 1 holds the pause gesture until the pause screen is up.
        /// </summary>
        static void PauseByPlayerOne(GameRunner run)
        {
            run.Say(Pose.LeftOut(Pose.A));
            // The first wait covers the two-second hold; the second lets the screen transition
            // finish before the caller points.
            run.Until(() => run.Get<int>("paused") == 1, 4, "the pause");
            run.Until(run.Settled, 3, "the pause screen");
        }

        [Fact]
        public void TheGestureMustBeHeldTwoSecondsAndStartsOverWhenReleased()
        {
            using (GameRunner run = GameRunner.AtMenu(TwoPlayers))
            {
                run.QuickRound(5, 5, 5);
                run.Say(Pose.LeftOut(Pose.A));
                run.For(1);
                Assert.Equal(0, run.Get<int>("paused"));
                // While the gesture is held, player 1's pause timer moves away from gameStart.
                Assert.NotEqual(run.Get<DateTime>("gameStart"), PauseTimer(run, 1));

                run.Say(Pose.LeftDown(Pose.A));
                run.Frames(2);
                // Lowering the hand puts the timer back to gameStart, so the next hold counts from
                // zero again.
                Assert.Equal(run.Get<DateTime>("gameStart"), PauseTimer(run, 1));

                run.Say(Pose.LeftOut(Pose.A));
                DateTime held = DateTime.Now;
                run.Until(() => run.Get<int>("paused") == 1, 4, "the pause");
                Assert.True(DateTime.Now.Subtract(held).TotalSeconds > 1.8, "paused only after two seconds");
                Assert.True(run.Get<bool>("loadToPause"));
                Assert.Equal(run.Get<DateTime>("gameStart"), PauseTimer(run, 1));
            }
        }

        [Fact]
        public void ResumeGoesBackToPlay()
        {
            using (GameRunner run = GameRunner.AtMenu(TwoPlayers))
            {
                run.QuickRound(5, 5, 5);
                PauseByPlayerOne(run);
                float x = run.Bot(1).position.X;
                run.Say(Pose.Point(Pose.A, 90));
                run.Frames(10);
                // While the game is paused, pointing right must not move player 1's bot.
                Assert.Equal(x, run.Bot(1).position.X);

                run.Choose(Pose.A, 0, () => run.Get<int>("paused") == 0, "resume");
                run.Until(run.Settled, 3, "play");
                run.Say(Pose.Point(Pose.A, 90));
                run.Frames(10);
                Assert.True(run.Get<bool>("started"));
                Assert.True(run.Bot(1).position.X > x, "the bot moves again");
            }
        }

        [Fact]
        public void QuitGoesToTheMainMenu()
        {
            using (GameRunner run = GameRunner.AtMenu(TwoPlayers))
            {
                run.QuickRound(5, 5, 5);
                PauseByPlayerOne(run);
                run.Say(Pose.Point(Pose.A, 0));
                run.Frames(5);
                // Pointing up highlights resume, the entry that the 0° Choose picks in the resume
                // test.
                Assert.True(run.Get<bool>("resume"));
                run.Choose(Pose.A, 180, () => !run.Get<bool>("started"), "quit");
                run.Until(run.Settled, 4, "the main menu");
                Assert.False(run.Get<bool>("quick"));
                run.Say(Pose.Point(Pose.A, 90));
                run.Until(() => run.Get<bool>("menuChallenge"), 2, "the menu to follow the forearm");
            }
        }

        [Fact]
        public void TheWinnerRestartsAtCharacterSelection()
        {
            using (GameRunner run = GameRunner.AtMenu(TwoPlayers))
            {
                run.QuickRound(1, 1, 0);
                // With two wins preset, one matching neutron in a target of one proton and one
                // neutron gives player 1 the win that sets gameOver to 1.
                run.Set("player1Wins", 2);
                run.Feed(1, ParticleID.Neutron);
                run.Until(() => run.Get<int>("gameOver") == 1, 5, "game over");

                // The loser pointing up with the left hand raised for 90 frames leaves the
                // game-over screen in place, so only the winner's choice restarts.
                run.Say(Pose.Point(Pose.B, 0) + Pose.LeftUp(Pose.B));
                run.Frames(90);
                Assert.Equal(1, run.Get<int>("gameOver"));
                run.Say(Pose.LeftDown(Pose.B));

                run.Choose(Pose.A, 0, () => run.Get<int>("gameOver") == 0, "restart");
                Assert.True(run.Get<bool>("started"));
                Assert.False(run.Get<bool>("characterSelected"));
                Assert.Equal(1, run.Get<int>("selectingCharacter"));
                Assert.Equal(0, run.Get<int>("player1Wins"));
            }
        }
    }
}
