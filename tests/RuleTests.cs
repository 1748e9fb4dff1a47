/*
 * Checks the rules the game tests rest on, each on a freshly started scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on.
/// </summary>
public class RuleTests
{
    [Fact]
    public void DiscTypes_CycleOneToEight_AndAreLoadedOnce()
    {
        Play.Start();
        // Nine draws give types 2A to 8A, then 1A and 2A. The ninth is the same array as the
        // first, and the second element of each is inactive.
        var types = Enumerable.Range(0, 9).Select(_ => BarrierManager._Instance.GetCurrentYuan()).ToArray();
        Assert.Equal(new[] { "2A", "3A", "4A", "5A", "6A", "7A", "8A", "1A", "2A" }, types.Select(t => t[0].name.Substring(0, 2)));
        Assert.Same(types[0], types[8]);
        Assert.All(types, t => Assert.False(t[1].activeSelf));
    }

    [Fact]
    public void SpikeType_NeverTwiceInARow()
    {
        Play.Start();
        var spikes = Enumerable.Range(0, 50).Select(_ => BarrierManager._Instance.GetCurrentCi()).ToArray();
        // Of 50 draws, no two neighbours are the same object, and exactly four types appear.
        Assert.All(spikes.Skip(1).Zip(spikes), pair => Assert.NotSame(pair.First, pair.Second));
        Assert.Equal(4, spikes.Distinct().Count());
    }

    [Fact]
    public void Panels_BindEachUiFieldToTheChildOfItsName()
    {
        Play.Start();
        foreach (BasePanel panel in new BasePanel[] { MenuPanel._Instance, GamePanel._Instance, GameOverPanel._Instance })
        {
            foreach (var field in panel.GetType().GetFields().Where(f => f.Name.StartsWith("ui_")))
            {
                // Each ui_ field holds a component named after the field without its prefix,
                // sitting directly under the panel.
                var bound = Assert.IsAssignableFrom<Component>(field.GetValue(panel));
                Assert.Equal(field.Name.Substring(3), bound.name);
                Assert.Same(panel.transform, bound.transform.parent);
            }
        }
    }
}
