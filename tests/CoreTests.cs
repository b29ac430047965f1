// Tests of the rules carried by the project's core classes (BroadcastManager, Global)
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class BroadcastManagerTests
{
    // The manager is a process-wide singleton: every test uses its own keys.
    static BroadcastManager Bm => BroadcastManager.GetInstance();

    [Fact]
    public void RegisteringAgainReplacesTheListener()
    {
        // Keys "a" and "t2" belong to this test only, since registrations outlive each test in the
        // singleton.
        var got = new List<string>();
        Bm.register("a", "t2", d => got.Add("first"));
        Bm.register("a", "t2", d => got.Add("second"));
        Bm.BroadCast("t2");
        Assert.Equal(new[] { "second" }, got);
    }
}

public class GlobalTests
{
    [Fact]
    public void CreatRandomListGivesCountDistinctValuesBelowLength()
    {
        // Fifty draws, because one random list could pass by chance.
        for (int i = 0; i < 50; i++)
        {
            List<int> list = Global.CreatRandomList(10, 4);
            Assert.Equal(4, list.Count);
            Assert.Equal(4, list.Distinct().Count());
            Assert.All(list, v => Assert.InRange(v, 0, 9));
        }
    }

    [Fact]
    public void CreatRandomListClampsCountToLength()
    {
        // A count of 7 with a length of 3 yields each index once, so sorted it reads 0, 1, 2.
        List<int> list = Global.CreatRandomList(3, 7);
        Assert.Equal(new[] { 0, 1, 2 }, list.OrderBy(v => v));
    }
}
