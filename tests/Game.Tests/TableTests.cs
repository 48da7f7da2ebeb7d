/*
 * These tests drive the card table during one day: dealing the hand, selecting and cooking groups,
 * discarding or upgrading, sorting and dragging, deck views, selling staff, and the win or loss at
 * the end of the day. ToFullHand writes an optional customer seed and staff cards into slot 1
 * before ToDay, then waits until the hand should be full. Select clicks cards in order, and
 * Publish and Abandon then act on whatever is selected. The assertions read on-screen text, the
 * live hand in CardList and the save counters (GetDate(0) for cooks, GetDate(1) for discards).
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Kind = FoodCard.FoodCardType;

/// <summary>The card table: dealing, cooking, discarding, sorting, deck views, staff, the day's result.</summary>
public class TableTests : Play
{
    static List<Card> Hand => CardList.Instance.foodGroupcards;
    static Card[] OfKind(Kind kind) => Hand.Where(c => c.addCardType.foodCard.cardType == kind).ToArray();

    void Select(params Card[] cards)
    {
        // Clicking a card selects it. Past five selected cards, further clicks select nothing.
        foreach (Card card in cards) Do("click FoodCardGroup/" + card.name);
    }

    /// <summary>Enters day 1 of slot 1 with the given customer and waits for the full hand.</summary>
    void ToFullHand(string boss = null, params CookCard[] staff)
    {
        if (boss != null) Save(1).seed = SeedFor(boss);
        // The staff and seed are written before ToDay, which is when the tests expect them to be
        // in play.
        Save(1).cookSavecards.AddRange(staff);
        ToDay();
        Do("wait 15");
    }

    [Fact]
    public void TheHandIsDealtOneCardAtATimeAfterFiveSeconds()
    {
        ToCalendar();
        // After 5 seconds the hand is still empty. Dealing starts about a second later.
        Do("click DateArea (1)", "wait 5");
        Assert.Empty(Hand);

        Do("wait 1");
        // The preview sprite shown before the first card arrives must match that first dealt card.
        Sprite next = Get<Image>("NextFoodCardImage").sprite;
        Assert.NotNull(next);
        int timer = int.Parse(Text("TimerText"));

        Do("wait 0.5");
        Assert.Equal(timer - 1, int.Parse(Text("TimerText")));
        Assert.Equal("0/7", Text("GroupNumText"));
        while (Hand.Count == 0) Do("wait 0.1");
        Assert.Equal(next, Hand.Single().cardVisual.cardImage.sprite);
        Assert.Equal("1/7", Text("GroupNumText"));

        Do("wait 30");
        // The cards are dealt one at a time until the hand reaches its limit of 7.
        Assert.Equal(7, Hand.Count);
        Assert.Equal("7/7", Text("GroupNumText"));
        NoExceptions();
    }

    [Fact]
    public void TheHomelessCustomerTakesOneHandSlot()
    {
        ToFullHand("Homeless");
        Do("wait 10");
        // The homeless customer lowers the hand limit to 6.
        Assert.Equal(6, Hand.Count);
        Assert.Equal("6/6", Text("GroupNumText"));
    }

    [Fact]
    public void CookingScoresTheRecipeAndSpendsACook()
    {
        ToFullHand();
        Card[] pair = OfKind(Kind.Tomato).Take(2).ToArray();
        Select(pair);
        Assert.Equal("食谱:双拼 等级0", Text("BookNameText"));

        Do("click Publish", "wait 6");

        // Recipe 双拼 (20, x2) plus two tomatoes (5, +0.5 each): 30 x 3.
        Assert.Equal("今日总分:90", Text("ScoreAllText"));
        // Starting from 4 cooks, one cook leaves 3.
        Assert.Equal("制作(3次)", Text("Publish/Text"));
        Assert.DoesNotContain(pair[0], Hand);
        Assert.Equal(1, Save(1).GetDate(0));
        // Cooking also records the recipe in the save as the most used, with a count of 1.
        Assert.Equal("双拼", Save(1).GetMostBookCardType(out int uses));
        Assert.Equal(1, uses);
        NoExceptions();
    }

    [Fact]
    public void StaffThatPairOrFavourTheRecipeAddToTheScore()
    {
        ToFullHand(null, Resources.Load<CookCard>("Card/Cook/Chef"), Resources.Load<CookCard>("Card/Cook/Waiter"));
        Assert.Equal(2, CardList.Instance.cookGroupcards.Count);
        Select(OfKind(Kind.Tomato).Take(2).ToArray());

        Do("click Publish", "wait 10");

        // Each tomato brings the chef (+5, +0.5) and the waiter favours 双拼 (+20, +1):
        // (20 + 5 + 5 + 5 + 5 + 20) x (2 + 0.5 + 0.5 + 0.5 + 0.5 + 1).
        Assert.Equal("今日总分:300", Text("ScoreAllText"));
    }

    [Fact]
    public void DiscardSpendsADiscardAndUpgradeAddsTheLevelUpCard()
    {
        ToFullHand();
        int pile = CardList.Instance.foodcards.Count;
        Card first = Hand[0];
        Select(first);
        Do("click Abandon", "wait 3");
        Assert.DoesNotContain(first, Hand);
        // Discarding lowers the count from 3 to 2. Switch then shows the same count under the
        // upgrade label, so the two modes share one counter.
        Assert.Equal("丢弃(2次)", Text("Abandon/Text"));
        Assert.Equal(1, Save(1).GetDate(1));
        // No level-up card exists in the pile before the first upgrade.
        Assert.DoesNotContain(CardList.Instance.foodcards, c => c.addCardType.foodCard.GetLevelUp());

        Do("click Switch");
        Assert.Equal("升级(2次)", Text("Abandon/Text"));
        Card second = Hand[0];
        Select(second);
        Do("click Abandon", "wait 3");
        // The level-up card joins the pile and is the next card dealt.
        Card up = Hand.Concat(CardList.Instance.foodcards).Single(c => c.addCardType.foodCard.GetLevelUp());
        // The upgrade creates a level-up card of the same food type as the card that was selected.
        Assert.Equal(second.addCardType.foodCard.cardType, up.addCardType.foodCard.cardType);
        NoExceptions();
    }

    [Theory]
    [InlineData("Thief", "丢弃(3次)")]
    [InlineData("Supplier", "升级(3次)")]
    public void TheThiefAndTheSupplierLockTheMode(string boss, string label)
    {
        ToFullHand(boss);
        // With these customers Switch does nothing: the label and its count of 3 stay as they
        // were.
        Assert.Equal(label, Text("Abandon/Text"));
        Do("click Switch");
        Assert.Equal(label, Text("Abandon/Text"));
    }

    [Fact]
    public void SortOrdersTheHandAndADragSwapsTwoCards()
    {
        ToFullHand();
        Do("click Sort");
        // Reads the hand in sibling order. After Sort the sort numbers must come out in
        // non-increasing order.
        int[] order = Hand.OrderBy(c => c.ParentIndex()).Select(c => c.addCardType.foodCard.GetSortNum()).ToArray();
        Assert.Equal(order.OrderByDescending(n => n), order);

        Card a = Hand.OrderBy(c => c.ParentIndex()).First();
        Card b = Hand.OrderBy(c => c.ParentIndex()).ElementAt(1);
        // A 100-unit drag of the first card swaps it with its neighbour.
        Do($"drag FoodCardGroup/{a.name} 100");
        Assert.Equal(1, a.ParentIndex());
        Assert.Equal(0, b.ParentIndex());
        NoExceptions();
    }

    [Fact]
    public void ADeckViewOpensAloneAndAHoverShowsTheCard()
    {
        ToFullHand();
        Do("click FoodShowButton", "wait 1.5");
        Assert.Contains("FoodCardShowPanel", Screen);
        // Hovers the slot first, then hovers the card inside it, which shows the card's name in
        // Show1.
        Do("hover FoodCardShowPanel/Slot2", "wait 0.5");
        Card shown = Find("FoodCardShowPanel/Slot2").GetComponentInChildren<Card>();
        Do("hover FoodCardShowPanel/" + shown.name, "wait 0.5");
        Assert.Equal(shown.addCardType.foodCard.GetObjectName(), Text("Show1"));

        Do("click CookShowButton", "wait 1.5");
        string screen = Screen;
        // Opening the staff view closes the food view, so only one deck view is open at a time.
        Assert.DoesNotContain("FoodCardShowPanel", screen);
        Assert.Contains("CookCardShowPanel", screen);
        Card cook = Find("CookCardShowPanel/Slot0").GetComponentInChildren<Card>();
        Do("hover CookCardShowPanel/" + cook.name, "wait 0.5");
        Assert.Equal("厨师", Text("Show1"));
        Assert.Equal("售价:6", Text("Show3"));
        NoExceptions();
    }

    [Fact]
    public void SellingAStaffPaysItsPriceAndSobersTheDrunk()
    {
        ToFullHand("Drunk", Resources.Load<CookCard>("Card/Cook/Butcher"));
        Assert.True(CardList.Instance.cardBoss.IsDrunkman());
        // The sell button appears only after a staff card has been selected.
        Assert.Null(Find("CookSellButton"));
        Card staff = CardList.Instance.cookGroupcards.Single();

        Do("click CookCardGroup/" + staff.name, "wait 0.1");
        Do("click CookSellButton", "wait 3");

        Assert.Empty(CardList.Instance.cookGroupcards);
        // Selling pays out, leaves 23 gold, sobers the drunk customer and removes the staff from
        // the save as well.
        Assert.Equal(23, Money(1).GetGoldCoin());
        Assert.False(CardList.Instance.cardBoss.IsDrunkman());
        Assert.Empty(Save(1).cookSavecards);
        NoExceptions();
    }

    [Fact]
    public void ReachingTheTargetWinsTheDayAndOpensTheShop()
    {
        ToFullHand();
        Select(OfKind(Kind.Tomato).Take(3).ToArray());
        Do("click Publish", "wait 15");

        Assert.True(GoodCardShop.Instance.isSuccessfulDay);
        // Three tomatoes reach the day's target in one cook. The gold is 20 + 12 + 5, with no
        // doubling staff.
        Assert.Equal(20 + 12 + 5, Money(1).GetGoldCoin());
        string screen = Screen;
        Assert.Contains("RefBookButton", screen);
        Assert.Contains("BookShopGroup", screen);
        NoExceptions();
    }

    [Fact]
    public void UsingUpTheCooksShortOfTheTargetLosesTheRun()
    {
        ToFullHand();
        // Four single-card cooks use up all four cooks. Each scores as the recipe 单品, well short
        // of the target.
        for (int i = 0; i < 4; i++)
        {
            Select(Hand[0]);
            Do("click Publish", "wait 5");
        }
        // The extra wait lets the day end, showing only the end button.
        Do("wait 3");

        Assert.False(GoodCardShop.Instance.isSuccessfulDay);
        string screen = Screen;
        Assert.Contains("EndGameButton", screen);
        Assert.DoesNotContain("RefBookButton", screen);

        Do("click EndGameButton", "wait 3");
        Assert.Contains("FinalPanel", Screen);
        Assert.Equal("<color=yellow>失败", Text("_Status_Text"));
        Assert.Equal("出牌次数:<color=yellow>4", Text("Publish_Text"));
        // The final panel reports the loss, the four cooks and 单品 as the best recipe with 4 uses.
        Assert.StartsWith("最佳食谱:<color=yellow>单品</color=yellow>\n 共使用了<color=yellow>4", Text("MosBook_Text"));

        Do("click Exit", "wait 3");
        Assert.Contains("StartPanel", Screen);
        // Leaving through Exit resets the cook counter in the save to 0.
        Assert.Equal(0, Save(1).GetDate(0));
        NoExceptions();
    }

    [Fact]
    public void NoMoreThanFiveCardsCanBeSelected()
    {
        ToFullHand();
        Select(Hand.Take(6).ToArray());
        // Six clicks select only five cards. Every card left unselected is then marked as not
        // selectable.
        Assert.Equal(5, Hand.Count(c => c.Selected));
        Assert.All(Hand.Where(c => !c.Selected), c => Assert.False(c.itcanbeSelect));
    }
}
