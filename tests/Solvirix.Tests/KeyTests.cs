/*
 * Checks two keyboard shortcuts. Q skips the intro and starts a quick round with characters
 * already chosen. P toggles a freeze of the bots: player 1's bot keeps its position for ten frames
 * after the first press and moves again after the second.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Solvirix.Tests
{
    public class KeyTests
    {
        [Fact]
        public void QStartsAQuickRoundAtOnceAndPFreezesIt()
        {
            using (GameRunner run = new GameRunner(Pose.Body(Pose.A) + Pose.Body(Pose.B) + Pose.Point(Pose.A, 90)))
            {
                run.Press(Keys.Q);
                Assert.False(run.Get<bool>("gameIntro"));
                Assert.True(run.Get<bool>("started") && run.Get<bool>("quick") && run.Get<bool>("characterSelected"));
                Assert.NotNull(run.Bot(1).SpriteSheet);
                run.Until(() => run.Bot(1).position.X > run.Get<int>("screenWidth") / 4 + 20, 3, "player 1's bot to move");

                run.Press(Keys.P);
                Vector2 frozen = run.Bot(1).position;
                run.Frames(10);
                Assert.Equal(frozen, run.Bot(1).position);
                run.Press(Keys.P);
                run.Frames(3);
                Assert.NotEqual(frozen, run.Bot(1).position);
            }
        }
    }
}
