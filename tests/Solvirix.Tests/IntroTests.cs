/*
 * Drives the game from launch through the intro videos to the title screen. The first test uses no
 * skeleton script, so the game runs with its no-sensor flag set and the intro plays unattended.
 * The second uses a standing player A; Enter steps through the videos and Escape ends the game.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Solvirix.Tests
{
    public class IntroTests
    {
        [Fact]
        public void WithoutSensorTheIntroEndsOnTheTitleScreen()
        {
            using (GameRunner run = new GameRunner())
            {
                // The runner built without a script comes up without a sensor, and this test
                // follows that path.
                Assert.True(run.Get<bool>("noKinect"));
                run.Until(() => run.Get<bool>("developer"), 6, "the developer video");
                run.Until(() => !run.Get<bool>("gameIntro"), 20, "the end of the intro");
                Assert.True(run.Get<bool>("title"));
                run.Frames(2);
                Assert.NotNull(run.Get<object>("titleVideoTexture"));
            }
        }

        [Fact]
        public void EnterSkipsAllButTheTitleVideoAndEscapeQuits()
        {
            using (GameRunner run = new GameRunner(Pose.Body(Pose.A)))
            {
                Assert.False(run.Get<bool>("noKinect"));
                run.Press(Keys.Enter);
                dynamic player = run.Get<object>("videoPlayer");
                Assert.Same(run.Get<object>("titleVideo"), player.Video);

                // A second Enter leaves the title video playing and the intro flag still set; only
                // the end of that video clears the flag.
                run.Press(Keys.Enter);
                Assert.Equal(MediaState.Playing, (MediaState)player.State);
                Assert.True(run.Get<bool>("gameIntro"));
                run.Until(() => !run.Get<bool>("gameIntro"), 4, "the end of the title video");

                run.Press(Keys.Escape);
                Assert.True(run.Exited);
            }
        }
    }
}
