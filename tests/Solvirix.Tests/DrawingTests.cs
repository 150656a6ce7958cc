/*
 * Tests two private Game1 methods called through GameRunner on a game started without a sensor
 * script. Reflection's Invoke writes a by-ref argument back into the args array, so Step reads the
 * updated frame index from element 4. The expected values pin how an index advances, stops at
 * either end, or wraps. The second test wraps every fact at 300 pixels and checks that only
 * newlines were inserted and that any line still too wide is a single word.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using SpriteSheetRuntime;
using Xunit;

namespace Solvirix.Tests
{
    public class DrawingTests
    {
        static int Step(GameRunner run, int index, float seconds, int frames, bool loop, bool reverse)
        {
            object[] args = { 0f, seconds, 30, frames, index, loop, reverse };
            run.Call("DrawAnimation", args);
            return (int)args[4];
        }

        [Fact]
        public void TransitionsStopAtTheirEndsAndLoopsWrap()
        {
            using (GameRunner run = new GameRunner())
            {
                // 0.11 s at 30 frames a second is 3.3 frames, so index 0 advances to 3.
                Assert.Equal(3, Step(run, 0, 0.11f, 26, false, false));
                // Without looping the index stops at the frame count, 26, instead of wrapping.
                Assert.Equal(26, Step(run, 20, 1f, 26, false, false));
                Assert.Equal(0, Step(run, 5, 1f, 25, false, true));
                // Looping: 24 + 3 = 27 wraps past 25 frames to 2; reversed, 1 - 3 = -2 wraps to
                // 23.
                Assert.Equal(2, Step(run, 24, 0.11f, 25, true, false));
                Assert.Equal(23, Step(run, 1, 0.11f, 25, true, true));

                SpriteSheet sheet = run.Get<SpriteSheet>("scoreABackSheet");
                object[] args = { 0f, 0.11f, 30, 70, sheet.GetIndex("scoreA_00068"), sheet, "scoreA_00000" };
                run.Call("DrawAnimation", args);
                Assert.Equal(sheet.GetIndex("scoreA_00001"), args[4]);
            }
        }

        [Fact]
        public void WrappedFactsKeepEveryLineWithinTheWidth()
        {
            using (GameRunner run = new GameRunner())
            {
                SpriteFont font = run.Get<SpriteFont>("largeFont");
                foreach (AtomFacts facts in run.Get<Dictionary<int, AtomFacts>>("atomFacts").Values)
                    foreach (string fact in new[] { facts.Fact1, facts.Fact2, facts.Fact3 })
                    {
                        string wrapped = (string)run.Call("WrapText", font, fact, 300f);
                        Assert.Equal(fact, wrapped.Replace('\n', ' '));
                        foreach (string line in wrapped.Split('\n'))
                            Assert.True(font.MeasureString(line).X <= 300 || !line.Contains(" "), line);
                    }
            }
        }
    }
}
