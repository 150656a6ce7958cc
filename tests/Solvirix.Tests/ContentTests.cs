/*
 * Checks the game's element tables by reading private fields of a game started without a sensor
 * script: the name, symbol, neutron, electron and fact tables must each be keyed exactly 1 to 20,
 * and each element's first electron entry must equal its proton number. It then walks the LEVEL
 * boundaries and checks that, for each target in a level, the neutron and electron minimums are
 * not below those of the element just before that level.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Solvirix.Tests
{
    public class ContentTests
    {
        [Fact]
        public void ElementTablesCoverOneToTwentyAndEveryChallengeTargetIsReachable()
        {
            using (GameRunner run = new GameRunner())
            {
                Dictionary<int, List<int>> neutrons = run.Get<Dictionary<int, List<int>>>("existingNeutrons");
                Dictionary<int, List<int>> electrons = run.Get<Dictionary<int, List<int>>>("existingElectrons");
                int[] elements = Enumerable.Range(1, 20).ToArray();
                Assert.Equal(elements, run.Get<Dictionary<int, string>>("atomNames").Keys.OrderBy(k => k));
                Assert.Equal(elements, run.Get<Dictionary<int, string>>("atomSymbols").Keys.OrderBy(k => k));
                Assert.Equal(elements, neutrons.Keys.OrderBy(k => k));
                Assert.Equal(elements, electrons.Keys.OrderBy(k => k));
                Assert.Equal(elements, run.Get<Dictionary<int, AtomFacts>>("atomFacts").Keys.OrderBy(k => k));
                foreach (int p in elements)
                    Assert.Equal(p, electrons[p][0]);

                int[] level = run.Get<int[]>("LEVEL");
                for (int l = 0; l + 1 < level.Length; l++)
                {
                    // With LEVEL entries 5 and 9, targets 5 to 8 are checked against element 4;
                    // the last entry only bounds the final level.
                    int start = level[l] - 1;
                    for (int target = level[l]; target < level[l + 1]; target++)
                    {
                        Assert.True(neutrons[target].Min() >= neutrons[start].Min(), "neutrons of element " + target);
                        Assert.True(electrons[target].Min() >= start, "electrons of element " + target);
                    }
                }
            }
        }
    }
}
