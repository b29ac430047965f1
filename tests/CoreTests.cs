// Tests of the rules carried by the project's core classes (BroadcastManager, Global)
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Xunit;

public class BroadcastManagerTests
{
    // The manager is a process-wide singleton: every test uses its own keys.
    static BroadcastManager Bm => BroadcastManager.GetInstance();

    [Fact]
    public void BroadcastReachesEveryOwnerRegisteredForTheKey()
    {
        var got = new List<string>();
        Bm.register("a", "t1", d => got.Add("a:" + d["v"]));
        Bm.register("b", "t1", d => got.Add("b:" + d["v"]));
        Bm.register("c", "t1-other", d => got.Add("c"));
        var data = new JsonData();
        data["v"] = "x";
        Bm.BroadCast("t1", data);
        Assert.Equal(new[] { "a:x", "b:x" }, got);
    }

    [Fact]
    public void RegisteringAgainReplacesTheListener()
    {
        var got = new List<string>();
        Bm.register("a", "t2", d => got.Add("first"));
        Bm.register("a", "t2", d => got.Add("second"));
        Bm.BroadCast("t2");
        Assert.Equal(new[] { "second" }, got);
    }

    [Fact]
    public void UnregisterRemovesOnlyThatOwner()
    {
        var got = new List<string>();
        Bm.register("a", "t3", d => got.Add("a"));
        Bm.register("b", "t3", d => got.Add("b"));
        Bm.unregister("a", "t3");
        Bm.BroadCast("t3");
        Assert.Equal(new[] { "b" }, got);
    }

    [Fact]
    public void BroadcastWithoutListenerDoesNothing()
    {
        Bm.BroadCast("t4-nobody");
        Bm.BroadCast("t4-nobody", new JsonData());
        Bm.unregister("nobody", "t4-nobody");
    }

    [Fact]
    public void ListenerMayUnregisterDuringBroadcast()
    {
        var got = new List<string>();
        Bm.register("a", "t5", d => { got.Add("a"); Bm.unregister("a", "t5"); });
        Bm.register("b", "t5", d => got.Add("b"));
        Bm.BroadCast("t5");
        Bm.BroadCast("t5");
        Assert.Equal(new[] { "a", "b", "b" }, got);
    }
}

public class GlobalTests
{
    [Fact]
    public void CreatRandomListGivesCountDistinctValuesBelowLength()
    {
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
        List<int> list = Global.CreatRandomList(3, 7);
        Assert.Equal(new[] { 0, 1, 2 }, list.OrderBy(v => v));
    }

    [Fact]
    public void CreatRandomListWithEqualArgumentsIsAPermutation()
    {
        List<int> list = Global.CreatRandomList(8, 8);
        Assert.Equal(Enumerable.Range(0, 8), list.OrderBy(v => v));
    }

    [Fact]
    public void ArrayToStringAndStringToArrayRoundTrip()
    {
        var ints = new List<int> { 12, 3, 105 };
        Assert.Equal("12,3,105", Global.ArrayToString(ints));
        Assert.Equal(new[] { "12", "3", "105" }, Global.StringToArray(Global.ArrayToString(ints)));

        var strs = new List<string> { "HN", "aB" };
        Assert.Equal(strs, Global.StringToArray(Global.ArrayToString(strs)));

        Assert.Equal(new[] { "none" }, Global.StringToArray("none"));
        Assert.Equal(new[] { "7" }, Global.StringToArray("7"));
    }
}
