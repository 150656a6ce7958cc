/*
 * Checks the title screen and the menu's depth preview with two scripted players. The first test
 * starts with a script holding only a comment line and watches the tracked skeleton count follow
 * the script. The depth bytes must colour player 1 cyan and player 2 orange-red. The second test
 * reads the preview area back from the drawn frame and looks for the same two tints.
 */
using System.Collections.Generic;
using Microsoft.Research.Kinect.Nui;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Solvirix.Tests
{
    public class TitleTests
    {
        /// <summary>
        /// Counts RGBA pixels in one tint. Cyan has no red and equal green and blue. Orange-red has
        /// no blue and green equal to red times the fixed factor, cut to a byte.
        /// </summary>
        static int Tinted(byte[] rgba, bool cyan)
        {
            int count = 0;
            for (int i = 0; i < rgba.Length; i += 4)
            {
                byte r = rgba[i], g = rgba[i + 1], b = rgba[i + 2];
                if (cyan ? r == 0 && g > 0 && g == b : b == 0 && r > 0 && g == (byte)(r * 0.27058823529411763))
                    count++;
            }
            return count;
        }

        [Fact]
        public void TitleCountsTheSkeletonsAndOpensTheMenuAfterASecond()
        {
            using (GameRunner run = new GameRunner("# nobody yet\n"))
            {
                run.Press(Keys.Enter);
                run.Until(() => !run.Get<bool>("gameIntro"), 10, "the title screen");
                // Seventy frames with nobody in view must neither leave the title nor set
                // loadToMenu.
                run.Frames(70);
                Assert.True(run.Get<bool>("title"));
                Assert.False(run.Get<bool>("loadToMenu"));

                run.Say(Pose.Body(Pose.A) + Pose.Body(Pose.B));
                run.Until(() => run.Get<Dictionary<int, SkeletonData>>("skeletons").Count == 2, 2, "two players");
                byte[] depth = run.Get<byte[]>("depthData");
                Assert.True(Tinted(depth, true) > 500, "player 1's silhouette is cyan");
                Assert.True(Tinted(depth, false) > 500, "player 2's silhouette is orange-red");

                run.Say(Pose.Gone(Pose.B));
                run.Until(() => run.Get<Dictionary<int, SkeletonData>>("skeletons").Count == 1, 2, "one player");
                Assert.True(run.Get<bool>("title"));
                run.Until(() => !run.Get<bool>("title"), 3, "the main menu");
            }
        }

        [Fact]
        public void MenuShowsBothSilhouettesInTheDepthPreview()
        {
            using (GameRunner run = GameRunner.AtMenu(Pose.Body(Pose.A) + Pose.Body(Pose.B)))
            {
                run.Frames(5);
                GraphicsDeviceManager graphics = run.Get<GraphicsDeviceManager>("graphics");
                float scale = run.Get<float>("screenScale");
                // The preview's place is given on a 1080-high layout, scaled by screenScale and
                // shifted down by half the unused height; at screenHeight 720 and scale 2/3,
                // yBuffer is 0.
                float yBuffer = (run.Get<int>("screenHeight") - 1080 * scale) / 2;
                Rectangle preview = new Rectangle((int)(1611 * scale), (int)(67 * scale + yBuffer), (int)(320 * 0.81f * scale), (int)(240 * 0.81f * scale));
                Color[] pixels = new Color[preview.Width * preview.Height];
                run.Game.GraphicsDevice.GetBackBufferData(preview, pixels, 0, pixels.Length);
                int cyan = 0, orange = 0;
                foreach (Color c in pixels)
                {
                    if (c.R == 0 && c.G > 40 && c.G == c.B) cyan++;
                    // Orange pixels only need green above zero and under half the red, a looser
                    // test than the exact ratio used on the depth bytes.
                    if (c.B == 0 && c.R > 40 && c.G > 0 && c.G < c.R / 2) orange++;
                }
                Assert.True(cyan > 200, "cyan silhouette on the menu: " + cyan);
                Assert.True(orange > 200, "orange-red silhouette on the menu: " + orange);

                Texture2D previous = run.Get<Texture2D>("depthTexture");
                run.Frames(1);
                Assert.True(previous.IsDisposed, "the previous frame's depth texture is released");
            }
        }
    }
}
