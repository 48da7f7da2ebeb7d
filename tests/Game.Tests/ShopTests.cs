/*
 * These tests drive the shop that opens after a won day, and the path from it to the next day or
 * to the end of the run. Each test sets up slot 1's save, enters a day with helpers from Play,
 * scripts clicks and waits through Do, and then checks gold, save counters, offers and on-screen
 * text. Most tests start from ToWonDay, which plays cooks until the day is won and the shop has
 * opened. Buy and the Offers list tie each shop card to its on-screen path. Gold is read fresh on
 * each access, so tests copy it into a local before an action and compare afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The shop and the way to the next day and to the end of the run.</summary>
public class ShopTests : Play
{
    static List<Card> Hand => CardList.Instance.foodGroupcards;
    static List<Card> Offers => GoodCardShop.Instance.cards;

    /// <summary>Cooks the largest group of one kind until the day is won, then waits for the shop.</summary>
    void WinTheDay()
    {
        // The loop stops once the shop opens or the customer allows no more cooks. If the cooks
        // run out first, the success assertion below fails.
        while (!GoodCardShop.Instance.isOpenedShop && CardList.Instance.cardBoss.CanUsePublishCard())
        {
            // Groups the hand by food type and takes the largest group, capped at five cards. Five
            // is the most a hand can select at once.
            foreach (Card card in Hand.GroupBy(c => c.addCardType.foodCard.cardType).OrderByDescending(g => g.Count()).First().Take(5))
                Do("click FoodCardGroup/" + card.name);
            Do("click Publish", "wait 8");
        }
        Do("wait 6");
        Assert.True(GoodCardShop.Instance.isSuccessfulDay);
    }

    /// <summary>
    /// The customer seed has to be written to slot 1 before ToDay, because that is when the tests
    /// expect the customer to take effect.
    /// </summary>
    void ToWonDay(string boss = null)
    {
        if (boss != null) Save(1).seed = SeedFor(boss);
        ToDay();
        Do("wait 10");
        WinTheDay();
    }

    void Buy(Card offer, float wait = 4)
    {
        // Builds the click path from the offer's grandparent and its own name. For a staff offer
        // that path is CookShopGroup/name, as the hover in the last test shows.
        Do($"click {offer.transform.parent.parent.name}/{offer.name}", "click UseCardButton", $"wait {wait}");
    }

    int Gold => Money(1).GetGoldCoin();

    [Fact]
    public void AWonDayOffersCardsAndARefreshCostsItsRisingPrice()
    {
        ToWonDay();
        Assert.Equal(2, Find("BookShopGroup").transform.childCount);
        Assert.Equal(2, Find("CookShopGroup").transform.childCount);
        Assert.Equal(1, Find("GoodShopGroup").transform.childCount);
        int gold = Gold;

        Do("click RefBookButton", "wait 4");
        // A paid recipe refresh costs 5, and the label then asks 6, so each paid refresh raises
        // the next price by one.
        Assert.Equal(gold - 5, Gold);
        Assert.Equal("刷新食谱$6", Text("RefBookButton/Text"));
        // The GetDate(2) counter counts this one refresh.
        Assert.Equal(1, Save(1).GetDate(2));
        Assert.Equal(2, Find("BookShopGroup").transform.childCount);

        // Sets gold to exactly 2, which is less than the refresh costs.
        Money(1).AddGoldCoin(-Gold + 2);
        Do("click RefCookButton", "wait 4");
        // The refused staff refresh leaves the gold at 2 and the refresh counter at 1, and it
        // plays the CookCardDelate sound instead.
        Assert.Equal(2, Gold);
        Assert.Equal(1, Save(1).GetDate(2));
        Assert.Contains(AudioManager.Instance.AudioTypes.First(t => t.Name == "CookCardDelate").Sources, s => s.isPlaying);
        NoExceptions();
    }

    [Fact]
    public void BuyingPaysAndPutsEachKindOfCardToWork()
    {
        ToWonDay();
        Card staff = Offers.First(c => c.addCardType.cardType == AddCardType.CardType.isCookCard);
        int gold = Gold;
        Buy(staff);
        Assert.Equal(gold - staff.addCardType.cookCard.GetPrice(false), Gold);
        Assert.Contains(staff, CardList.Instance.cookGroupcards);
        Assert.Contains(staff.addCardType.cookCard, Save(1).cookSavecards);
        // GetDate(3) counts purchases: 1 after the staff and 3 after all three buys.
        Assert.Equal(1, Save(1).GetDate(3));

        Card effect = Offers.Single(c => c.addCardType.cardType == AddCardType.CardType.isGoodCard);
        Buy(effect);
        Assert.Contains(effect, CardList.Instance.goodGroupcards);
        Assert.Contains(effect.addCardType.goodCard, Save(1).goodSavecards);

        Card recipe = Offers.First(c => c.addCardType.cardType == AddCardType.CardType.isBookCard);
        Buy(recipe);
        // A bought recipe does not join a hand group. It raises that recipe type's book level from
        // 0 to 1.
        Assert.Equal(1, Save(1).GetBookLevel(recipe.addCardType.bookCard.cardType));
        Assert.Equal(3, Save(1).GetDate(3));
        NoExceptions();
    }

    [Fact]
    public void TheBankStaffDoublesTheInterestAndTheShopStaffGivesFreeRefreshes()
    {
        // Staff are added to the save before the day starts, so they are on the table when the day
        // is won.
        Save(1).cookSavecards.Add(Resources.Load<CookCard>("Card/Cook/Banker"));
        Save(1).cookSavecards.Add(Resources.Load<CookCard>("Card/Cook/Shopkeeper"));
        ToWonDay();
        // A plain win ends at 20 + 12 + 5 (see the table tests). With the bank staff the last term
        // is doubled.
        Assert.Equal(20 + 12 + 2 * 5, Gold);
        Assert.Equal("刷新食谱免费1次", Text("RefBookButton/Text"));

        // The free refresh leaves the gold unchanged, and the label falls back to the normal $5
        // price.
        Do("click RefBookButton", "wait 4");
        Assert.Equal(20 + 12 + 2 * 5, Gold);
        Assert.Equal("刷新食谱$5", Text("RefBookButton/Text"));
        NoExceptions();
    }

    [Theory]
    [InlineData("FreeBook", AddCardType.CardType.isBookCard)]
    [InlineData("FreeCook", AddCardType.CardType.isCookCard)]
    [InlineData("FreeGood", AddCardType.CardType.isGoodCard)]
    public void AFreeCustomerMakesOneKindOfPurchaseFree(string boss, AddCardType.CardType kind)
    {
        // Each customer seed makes just one kind of offer free. The hover text must start with 免费
        // before the purchase costs nothing.
        ToWonDay(boss);
        int gold = Gold;
        Card offer = Offers.First(c => c.addCardType.cardType == kind);
        Do($"hover {offer.transform.parent.parent.name}/{offer.name}", "wait 0.5");
        Assert.StartsWith("免费", Text("Show3"));

        Buy(offer);
        Assert.Equal(gold, Gold);
        Assert.Equal(1, Save(1).GetDate(3));
    }

    [Fact]
    public void TheGourmetMakesTheMostUsedRecipeFree()
    {
        Save(1).cookSavecards.Add(Resources.Load<CookCard>("Card/Cook/Gourmet"));
        ToWonDay();
        Assert.True(GoodCardShop.Instance.isFreeMostBookCard);
        BookCard.BookCardType most = BookCard.BookCardType.None;
        // When several types pass IsMostCardType, the last one in enum order wins. If none passes,
        // the type stays None.
        foreach (BookCard.BookCardType type in System.Enum.GetValues(typeof(BookCard.BookCardType)))
            if (BookCardDeck.Instance.IsMostCardType(type)) most = type;
        // Refreshes recipe offers until one of the most used type appears. Adding 10 gold before
        // each refresh keeps a refresh from being refused for lack of gold. The loop has no upper
        // bound.
        while (!Offers.Any(c => c.addCardType.cardType == AddCardType.CardType.isBookCard && c.addCardType.bookCard.cardType == most))
        {
            Money(1).AddGoldCoin(10);
            Do("click RefBookButton", "wait 4");
        }
        int gold = Gold;

        Buy(Offers.First(c => c.addCardType.cardType == AddCardType.CardType.isBookCard && c.addCardType.bookCard.cardType == most));
        Assert.Equal(gold, Gold);
        Assert.Equal(1, Save(1).GetBookLevel(most));
    }

    [Fact]
    public void EndingAWonDayOpensTheNextDay()
    {
        ToWonDay();
        Do("click EndGameButton", "wait 4");

        // Ending the day moves DAYS from 0 to 1 and clears the saved food cards, and the calendar
        // then allows day 2.
        Assert.Equal(1, Save(1).DAYS);
        Assert.Empty(Save(1).foodSavecards);
        Assert.Contains("NewCalendarPanel", Screen);
        Assert.True(Get<Button>("DateArea (2)").interactable);
        NoExceptions();
    }

    [Fact]
    public void WinningTheLastDayEndsTheRunWithSuccess()
    {
        // Starts on day 23 with every recipe type raised twenty levels. The run's final panel then
        // reports success on date 23.
        Save(1).DAYS = 23;
        foreach (BookCard.BookCardType type in System.Enum.GetValues(typeof(BookCard.BookCardType)))
            for (int level = 0; level < 20; level++) Save(1).AddBookLevel(type);
        ToWonDay();
        Do("click EndGameButton", "wait 4");

        Assert.Contains("FinalPanel", Screen);
        Assert.Equal("<color=yellow>成功", Text("_Status_Text"));
        Assert.Equal("日期:<color=yellow>23", Text("TheDate_Text"));
        NoExceptions();
    }

    [Fact]
    public void TheMerchantOpensTheShopDuringTheDay()
    {
        Save(1).seed = SeedFor("Merchant");
        ToDay();
        Assert.Contains("ShopShowButton", Screen);

        Do("click ShopShowButton", "wait 3");
        // While the merchant's shop is open, FoodCardGroup stays stopped. Closing the shop resumes
        // play and hides the shop buttons.
        Assert.True(FoodCardGroup.Instance.isStopGame);
        Assert.Contains("RefBookButton", Screen);

        Do("click ShopExitButton", "wait 3");
        Assert.False(FoodCardGroup.Instance.isStopGame);
        Assert.DoesNotContain("RefBookButton", Screen);
        NoExceptions();
    }

    [Fact]
    public void WhatWasBoughtStaysForTheNextDayAndAfterAQuit()
    {
        ToWonDay();
        Card staff = Offers.First(c => c.addCardType.cardType == AddCardType.CardType.isCookCard);
        string bought = staff.addCardType.cookCard.name;
        Buy(staff);
        // Buys a staff, ends the day and quits. Restart then reloads from the save, so only what
        // was stored survives.
        Do("click EndGameButton", "wait 4", "quit");
        Restart();
        // The effect card is added after the restart, so the next day also loads an effect
        // straight from the save.
        Save(1).goodSavecards.Add(Resources.Load<GoodCard>("Card/Good/Groups"));

        ToDay();
        Do("wait 25");
        Assert.Equal(bought, CardList.Instance.cookGroupcards.Single().addCardType.cookCard.name);
        Assert.Equal("Groups", CardList.Instance.goodGroupcards.Single().addCardType.goodCard.name);
        // With one staff and one effect owned, the full hand is 8 cards and the staff counter
        // reads 1/5.
        Assert.Equal(8, Hand.Count);
        Assert.Equal("1/5", Text("CookNumText"));

        // The owned effect's kind is left once, as its level-up; then none is drawn by that kind.
        var groups = Resources.Load<GoodCard>("Card/Good/Groups");
        Assert.Equal(groups.cardType, GoodCardDeck.Instance.GetCard(groups).addCardType.goodCard.cardType);
        Assert.Null(GoodCardDeck.Instance.GetCard(groups));
        NoExceptions();
    }

    [Fact]
    public void RefreshDiscountAndPriceLevelsLowerWhatTheShopAsks()
    {
        ToWonDay();
        // After these two calls the recipe refresh costs 1. The test also expects staff prices to
        // be multiplied by 0.75.
        GoodCardShop.GOOD_CARD_UPDATE(2);
        GoodCardShop.GOOD_CARD_BUYING(1);
        Do("wait 1");
        Assert.Equal("刷新食谱$1", Text("RefBookButton/Text"));
        int gold = Gold;
        Do("click RefBookButton", "wait 4");
        Assert.Equal(gold - 1, Gold);

        Card staff = Offers.First(c => c.addCardType.cardType == AddCardType.CardType.isCookCard);
        // The cast truncates toward zero. A base price of 6 gives 4.5, so the test expects 4.
        int price = (int)(staff.addCardType.cookCard.GetPrice(false) * 0.75f);
        Do($"hover CookShopGroup/{staff.name}", "wait 0.5");
        Assert.Equal("打折售价:" + price, Text("Show3"));
        Buy(staff);
        // The total paid is the refresh (1) plus the discounted staff price.
        Assert.Equal(gold - 1 - price, Gold);
    }
}
