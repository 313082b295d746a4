// Game session, hero and item requests, and the pause notifications, through GameSession, HeroSession and ItemSession against the stand-in game server.
using System;
using System.Collections.Generic;
using com.XSanGo.Protocol;
using UnityEngine;
using Xunit;
using XSanGo.Protocol;
using XSangoCommon.Datas;

public class GameSessionTests
{
    public GameSessionTests()
    {
        TestHost.EnsureServer();
        if (MFSDKWrapper.Instance == null) MFSDKWrapper.CreateInstance();
        Singleton<PreloadSqlitData>.GetInstance();
        Wait(() => StaticDatabase.Instance.isReady);
    }

    static void Wait(Func<bool> done)
    {
        // RunUntil drives engine frames until the condition holds and gives false after its 15
        // second default, so a request that never answers fails the test here rather than hanging
        // it.
        Assert.True(TestHost.RunUntil(done));
    }

    // As LoginUI does: debug sign-in, select the first server, hand server, account and token to the session.
    static GameSession Connect(bool rightToken = true)
    {
        string account = null, session = null, token = null, fail = null;
        List<ServerInfo> servers = null;
        bool noticed = false;
        // Either callback ends the wait, because only the request matters here: the notices test
        // shows GetNotices filling LoginHttpAgent.LoginUrl and the session Tag when they are null.
        LoginHttpAgent.GetNotices(n => noticed = true, e => noticed = true);
        Wait(() => noticed);
        // Only the account, session id and full server list are kept; a failure message also ends
        // the wait so that it can be asserted null below.
        LoginHttpAgent.TestLogin((name, acc, sid, total, last, active, ann) => { servers = total; session = sid; account = acc; }, m => fail = m);
        Wait(() => account != null || fail != null);
        LoginHttpAgent.Select(servers[0].ID, session, t => token = t, m => fail = m);
        Wait(() => token != null || fail != null);
        Assert.Null(fail);
        GameSession s = GameSession.Instance;
        s.server = servers[0];
        s.uid = account;
        // Appending "x" gives a token the server never issued; the first test expects such a
        // connection to end Disconnected with no role.
        s.token = rightToken ? token : token + "x";
        s.connect();
        // connect() is expected to enter Connecting before it returns; the wait then runs frames
        // until the state leaves it, whether by success or refusal.
        Assert.Equal(GameSession.State.Connecting, s.state);
        Wait(() => s.state != GameSession.State.Connecting);
        return s;
    }

    [Fact]
    public void Connect_WithSelectToken_OpensFacetsAndLoadsData()
    {
        // Both managers are disposed before connecting, so the item and yuanfen checks below
        // expect data loaded again by this connection.
        GameDataManager.Instance.Dispose();
        GameConfigManager.Instance.Dispose();
        GameSession s = Connect();
        Assert.Equal(GameSession.State.Connected, s.state);
        Assert.NotNull(s.hero);
        Assert.NotNull(s.item);
        Assert.Equal("铜宝箱", GameDataManager.Instance.itemData.items["2001"].name);
        Assert.Equal(new[] { 101, 102, 103 }, GameConfigManager.Instance.yuanfenConfig.yuanfens[1].heroes);
        // disconnect() is expected to take effect at once, clearing the hero facet without running
        // any frames.
        s.disconnect();
        Assert.Equal(GameSession.State.Disconnected, s.state);
        Assert.Null(s.hero);

        s = Connect(false);
        Assert.Equal(GameSession.State.Disconnected, s.state);
        Assert.Null(s.role);
    }

    [Fact]
    public void HeroRequests_EachCallbackSeesItsReply()
    {
        Connect();
        HeroView hero = null;
        // The summoned hero is awaited first because every later request needs its id.
        HeroSession.SummonHero(105, h => hero = h);
        Wait(() => hero != null);
        Assert.Equal(105, hero.templateId);

        List<string> log = new List<string>();
        ItemView[] color1 = null, color2 = null;
        AttendantView attendant = null;
        HeroSkillPointView before = null, after = null;
        int interval = 0;
        // All requests go out without waiting; the test expects replies in send order, so it waits
        // only for "relation", the last one, and the log holds only the callbacks of requests that
        // succeeded.
        HeroSession.SetHeroEquip(hero.id, "sword", () => log.Add("equip"));
        HeroSession.removeHeroEquip(hero.id, "sword", () => log.Add("unequip"));
        HeroSession.removeHeroEquip(hero.id, "sword", () => log.Add("unequip again")); // no longer equipped: error
        HeroSession.heroStarUp(hero.id, () => log.Add("star"));
        HeroSession.heroStarUp("nobody", () => log.Add("unknown hero")); // error
        // Two colour-ups in a row: the second reply is expected to show item 1001 with one fewer
        // than the first, for example 5 then 4.
        HeroSession.heroColorUp(hero.id, l => color1 = l);
        HeroSession.heroColorUp(hero.id, l => color2 = l);
        HeroSession.setHeroAttendant(hero.id, 1, "hero_x", () => log.Add("attendant"));
        HeroSession.resetAttendant(hero.id, 3, a => attendant = a);
        HeroSession.getSkillPointInterval(i => interval = i);
        HeroSession.getHeroSkillView(v => before = v);
        // Buying skill points is expected to add 10 and the level-up with 4 to spend 4, so a view
        // of 20 points before gives 26 after.
        HeroSession.buyHeroSkillPoint(() => log.Add("buy"));
        HeroSession.heroSkillLevelUp(hero.id, 7, 4, () => log.Add("skill"));
        HeroSession.getHeroSkillView(v => after = v);
        HeroSession.activeHeroRelation(hero.id, 1, 2, () => log.Add("relation"));
        Wait(() => log.Contains("relation"));

        Assert.Equal(new[] { "equip", "unequip", "star", "attendant", "buy", "skill", "relation" }, log);
        Assert.Equal("1001", color2[0].id);
        Assert.Equal(color1[0].num - 1, color2[0].num);
        Assert.Equal(3, attendant.pos);
        Assert.NotEmpty(attendant.id);
        Assert.Equal(300, interval);
        Assert.Equal(before.point + 10 - 4, after.point);
        GameSession.Instance.disconnect();
    }

    [Fact]
    public void ItemRequests_TakeFromTheRoleItems_TooFewIsAnError()
    {
        Connect();
        List<string> log = new List<string>();
        ItemView[] gift = null;
        // Selling 1 succeeds, while selling 100000 of item 3001 is more than the role holds and
        // its callback must never run.
        ItemSession.sale("3001", 1, () => log.Add("sale"), null);
        ItemSession.sale("3001", 100000, () => log.Add("oversold"), null);
        ItemSession.useItem("3001", 2, "", () => log.Add("use"));
        // Two chests of item 2001 are expected to yield 3001 with a count of 4; opening 1000 is
        // refused and logs nothing.
        ItemSession.useChestItem("2001", 2, l => gift = l);
        ItemSession.useChestItem("2001", 1000, l => log.Add("too many chests"));
        // This last use is the sentinel: once "done" arrives, every earlier reply has been handled
        // if replies keep send order.
        ItemSession.useItem("3001", 1, "", () => log.Add("done"));
        Wait(() => log.Contains("done"));

        Assert.Equal(new[] { "sale", "use", "done" }, log);
        Assert.Equal("3001", gift[0].id);
        Assert.Equal(4, gift[0].num);
        GameSession.Instance.disconnect();
    }

    [Fact]
    public void OnAppPause_SchedulesEachFixedTimeNotificationAtItsNextTime()
    {
        GameObject go = new GameObject("StateLogin");
        StateLogin state = go.AddComponent<StateLogin>();
        // Pausing twice must leave one set of three notifications; the second call replaces the
        // first rather than adding to it.
        state.OnAppPause(true);
        state.OnAppPause(true); // replaces, does not add
        UnityEngine.Object.Destroy(go);

        List<object[]> got = AndroidJavaClass.ScheduledNotifications;
        // Each row holds a notification id, hour and minute; for example { 3, 21, 30 } expects id
        // 3 at 21 * 60 + 30 = 1290 minutes past midnight.
        int[,] times = { { 1, 12, 0 }, { 2, 18, 0 }, { 3, 21, 30 } };
        Assert.Equal(3, got.Count);
        DateTime now = DateTime.Now;
        for (int i = 0; i < 3; i++)
        {
            // Element 0 of each scheduled entry is read as the id and element 3 as Unix
            // milliseconds.
            DateTime at = DateTimeOffset.FromUnixTimeMilliseconds((long)got[i][3]).LocalDateTime;
            Assert.Equal(times[i, 0], (int)got[i][0]);
            Assert.Equal(times[i, 1] * 60 + times[i, 2], at.Hour * 60 + at.Minute);
            // Each notification is expected at its next occurrence, so it falls between now and
            // one day later.
            Assert.InRange(at, now, now.AddDays(1));
        }
    }
}
