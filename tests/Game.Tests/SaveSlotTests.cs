/*
 * Changes slot assets through Play's Save and Money before a screen opens, then reads what
 * FilePanel and the calendar show. It also drives the copy, reset and seed-entry modes by clicking
 * a mode button, then a slot or two, then the mode button again. A slot shows DAYS + 1 as its next
 * day, and starts with 20 gold. The last test quits and restarts the player, so the values must
 * come back from the saved files.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The save slots: slot screen, copy, reset, seed, calendar, day intro, results, persistence.</summary>
public class SaveSlotTests : Play
{
    [Fact]
    public void EachSlotShowsItsDayGoldAndSeed()
    {
        // Four days won, so slot 3 shows day 5. The untouched slot 1 shows day 1.
        Save(3).DAYS = 4;
        Money(3).AddGoldCoin(7);
        ToFilePanel();

        Assert.Equal("[1]", Text("Days1"));
        Assert.Equal("[5]", Text("Days3"));
        // The starting 20 gold plus 7.
        Assert.Equal("金币: 27", Text("Money3"));
        Assert.Equal("当前种子: " + Save(2).seed, Text("Seed2"));
        NoExceptions();
    }

    [Fact]
    public void CopyWritesSlotOneIntoSlotTwo()
    {
        Save(1).DAYS = 3;
        Save(1).AddDate(0);
        Save(1).cookSavecards.Add(Resources.Load<CookCard>("Card/Cook/Chef"));
        Money(1).AddGoldCoin(30);
        ToFilePanel();

        // CopyButton enters copy mode, Save1 is the source, Save2 the target, and CopyButton again
        // finishes.
        Do("click CopyButton", "wait 1", "click Save1", "wait 1", "click Save2", "wait 1", "click CopyButton", "wait 1");

        // Three days won become [4]. The gold is 20 plus 30.
        Assert.Equal("[4]", Text("Days2"));
        Assert.Equal("金币: 50", Text("Money2"));
        Assert.Equal(Text("Seed1"), Text("Seed2"));
        Assert.Equal(1, Save(2).GetDate(0));
        Assert.Equal("Chef", Save(2).cookSavecards.Single().name);
        // The source slot keeps its own values.
        Assert.Equal(3, Save(1).DAYS);
        Assert.Equal(50, Money(1).GetGoldCoin());
        NoExceptions();
    }

    [Fact]
    public void ResetStartsTheSlotAgainWithItsSeed()
    {
        int seed = Save(4).seed;
        Save(4).DAYS = 6;
        Save(4).AddDate(3);
        Money(4).AddGoldCoin(40);
        ToFilePanel();

        // Reset uses the same mode, slot, mode pattern as copy.
        Do("click DeleButton", "wait 1", "click Save4", "wait 1", "click DeleButton", "wait 1");

        Assert.Equal("[1]", Text("Days4"));
        Assert.Equal("金币: 20", Text("Money4"));
        // The reset keeps the seed but clears the date, the days and the gold back to 20.
        Assert.Equal(seed, Save(4).seed);
        Assert.Equal(0, Save(4).GetDate(3));
    }

    [Fact]
    public void TheSeedFieldTakesSixDigitsAndRebuildsTheBosses()
    {
        int seed = Save(2).seed;
        ToFilePanel();
        Do("click LoadButton", "wait 1", "click Save2", "wait 1");
        var field = Get<TMP_InputField>("CTag");
        Assert.Equal(seed.ToString(), field.text);

        // Letters are dropped and the digits are cut at six. Empty input shows a message and
        // leaves the last valid seed, 123456, in the slot.
        Do("type CTag 12ab3");
        Assert.Equal("123", field.text);
        Do("type CTag 12345678");
        Assert.Equal("123456", field.text);
        Do("type CTag ");
        Assert.Equal("种子不为空", Text("Seed2"));
        Assert.Equal(123456, Save(2).seed);

        // A seed whose day 1 brings the Merchant. Clicking LoadButton again commits it and
        // rebuilds slot 2's boss list.
        int other = SeedFor("Merchant");
        Do("type CTag " + other);
        Assert.Equal("当前种子: " + other, Text("Seed2"));
        Do("click LoadButton", "wait 1");
        Assert.Equal(other, Save(2).seed);
        Assert.Equal(Resources.Load<CardBoss>("Card/Boss/Merchant").GetCardType(), Get<BossList>("BossList2").GetCardBoss(1).GetCardType());
        NoExceptions();
    }

    [Fact]
    public void ASlotOpensItsCalendarWithTheNextDayOpen()
    {
        Save(1).DAYS = 2;
        ToCalendar();

        // With two days won, days 1 and 2 are passed and closed, and day 3 is the open one.
        Assert.Equal("已通过", Find("DateArea (1)").transform.Find("Status/ATitle2").GetComponent<TMP_Text>().text);
        Assert.False(Get<Button>("DateArea (2)").interactable);
        Assert.True(Get<Button>("DateArea (3)").interactable);
        Assert.Equal("星期三", Find("DateArea (3)").transform.Find("DayType/ATitle2").GetComponent<TMP_Text>().text);
        Assert.Equal("Day3", Find("DateArea (3)").transform.Find("Container/Date/ATitle2").GetComponent<TMP_Text>().text);
        Assert.Equal("奖励: 16$", Find("DateArea (3)").transform.Find("Container/Reward/ATitle2").GetComponent<TMP_Text>().text);
        // The console player reports a click on a button that is not interactable instead of
        // pressing it.
        Assert.Contains("not clickable", Do("click DateArea (2)"));

        Do("click Exit", "wait 3");
        Assert.Contains("StartPanel", Screen);

        // A slot with all 24 days won opens with no day to play.
        Save(1).DAYS = 24;
        // The change is made while on the start screen, so it is read when the slot opens again.
        Do("click Button1", "wait 1", "click Save1", "wait 3");
        Assert.DoesNotContain(Find("AllContainer").GetComponentsInChildren<Button>(), b => b.interactable);
        NoExceptions();
    }

    [Fact]
    public void ADayOpensWithItsIntroWhichClosesItself()
    {
        ToCalendar();
        Do("click DateArea (1)", "wait 2");

        string word = Text("Word");
        Assert.Contains("今天是第1次营业", word);
        Assert.Contains("你当前的金币数量是20金币", word);
        Assert.Contains("GamePanel", Screen);

        // Four more seconds close the intro by itself, and the day has not ended.
        Do("wait 4");
        Assert.DoesNotContain("CheckoutPanel", Screen);
        NoExceptions();
    }

    [Fact]
    public void SlotsComeBackAfterAQuit()
    {
        Save(1).DAYS = 2;
        Save(1).AddDate(2);
        Save(1).AddBookLevel(BookCard.BookCardType.Two);
        Save(1).cookSavecards.Add(Resources.Load<CookCard>("Card/Cook/Banker"));
        Save(1).goodSavecards.Add(Resources.Load<GoodCard>("Card/Good/GroupsUp"));
        Money(1).AddGoldCoin(11);
        // Quitting writes the slots, and Restart builds a new player that reads them back.
        Do("quit");

        Restart();

        Assert.Equal(2, Save(1).DAYS);
        Assert.Equal(1, Save(1).GetDate(2));
        Assert.Equal(1, Save(1).GetBookLevel(BookCard.BookCardType.Two));
        // Same instance: a saved card comes back as the loaded Resources asset, not as a copy of
        // it.
        Assert.Same(Resources.Load<CookCard>("Card/Cook/Banker"), Save(1).cookSavecards.Single());
        Assert.Same(Resources.Load<GoodCard>("Card/Good/GroupsUp"), Save(1).goodSavecards.Single());
        // The starting 20 plus 11.
        Assert.Equal(31, Money(1).GetGoldCoin());
    }
}
