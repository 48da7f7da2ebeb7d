/*
 * Checks the game rules underneath the jobs, either directly on assets loaded from Resources or
 * through a day played via Play's helpers. It covers seeded boss lists, each boss kind's checks, a
 * thief during a served dish, recipe choice by the largest group of one food kind, repeatable
 * deals and the tiers set by effect levels. Boss and food cards are built fresh where a test
 * changes them, so the shared loaded assets stay as they were.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Kind = FoodCard.FoodCardType;

/// <summary>The rules that the jobs rest on: bosses, recipes, the decks' draws, the effects' tiers.</summary>
public class RuleTests : Play
{
    /// <summary>
    /// Instantiate gives a copy, so SetDay, the use counts and the drunk state change it and not
    /// the loaded asset that other tests share.
    /// </summary>
    static CardBoss Boss(string kind) => Object.Instantiate(Resources.Load<CardBoss>("Card/Boss/" + kind));

    /// <summary>
    /// The card type of each of the 24 days, in day order.
    /// </summary>
    static string[] Bosses(BossList list) => Enumerable.Range(1, 24).Select(day => list.GetCardBoss(day).GetCardType()).ToArray();

    [Fact]
    public void ASeedGivesTheSame24BossesAndAnotherSeedOthers()
    {
        // This BossList is on the FilePanel prefab itself, not on an instance of it.
        var list = Resources.Load<GameObject>("UI/Panel/UsePanel/FilePanel").transform.Find("BossList1").GetComponent<BossList>();
        list.SetBossType(7);
        string[] first = Bosses(list);
        list.SetBossType(8);
        string[] other = Bosses(list);
        // Going back to seed 7 after seed 8 shows that the list depends only on the seed, not on
        // earlier calls.
        list.SetBossType(7);

        Assert.Equal(first, Bosses(list));
        Assert.NotEqual(first, other);
        Assert.True(list.GetCardBoss(5).GetTargetScore() > list.GetCardBoss(1).GetTargetScore());
    }

    [Fact]
    public void EachBossKindHasItsRule()
    {
        Assert.Equal(1, Boss("Homeless").IsHomeless());
        Assert.Equal(0, Boss("Normal").IsHomeless());
        Assert.True(Boss("Supplier").IsSupplier());
        Assert.True(Boss("Thief").IsThiefman());
        Assert.True(Boss("Merchant").IsShopBoss());
        Assert.True(Boss("FreeBook").IsFreeBookCard() && Boss("FreeCook").IsFreeCookCard() && Boss("FreeGood").IsFreeGoodCard());

        CardBoss plain = Boss("Normal");
        Assert.False(plain.IsSupplier() || plain.IsThiefman() || plain.IsShopBoss() || plain.IsFreeBookCard() || plain.IsDrunkman());

        CardBoss drunk = Boss("Drunk");
        Assert.True(drunk.IsDrunkman());
        // While drunk, the boss refuses to eat. Once IsDrunkman(true, false) returns false, the
        // same empty list is eaten.
        Assert.False(drunk.BossEatFood(new List<Card>()));
        Assert.False(drunk.IsDrunkman(true, false));
        Assert.True(drunk.BossEatFood(new List<Card>()));

        CardBoss day = Boss("Normal");
        day.SetDay(1);
        // Every cook allowed for day 1 is used up, so publishing is refused while abandoning still
        // works.
        int cooks = day.GetPublishCardNum();
        for (int i = 0; i < cooks; i++) day.UsePublishCard();
        Assert.False(day.CanUsePublishCard());
        Assert.True(day.CanUseAbandonCard());
    }

    [Fact]
    public void TheThiefStealsGoldWhenADishIsServed()
    {
        // SeedFor tries seeds 1, 2, 3 and so on until day 1 brings the Thief. Setting the seed
        // before ToDay makes slot 1 use it.
        Save(1).seed = SeedFor("Thief");
        ToDay();
        Do("wait 15");
        Do("click FoodCardGroup/" + CardList.Instance.foodGroupcards[0].name, "click Publish", "wait 6");
        // A slot starts with 20 gold, so anything lower means gold was stolen.
        Assert.True(Money(1).GetGoldCoin() < 20);
    }

    [Fact]
    public void NoRecipeUsedYetHasNoBestRecipe()
    {
        // A fresh slot has counted no recipe yet, so the best recipe reports 0 uses.
        Assert.Equal(0, Save(1).GetDate(0));
        Save(1).GetMostBookCardType(out int uses);
        Assert.Equal(0, uses);
        Save(1).AddBookCount(BookCard.BookCardType.Three);
        Assert.Equal(Resources.Load<BookCard>("Card/Book/Three").GetCardName(), Save(1).GetMostBookCardType(out uses));
        Assert.Equal(1, uses);
    }

    static Card FoodCardOf(Kind kind)
    {
        // A bare card carrying only food data, so recipes can be checked without dealing a hand.
        var card = new GameObject("Card").AddComponent<Card>();
        card.addCardType = ScriptableObject.CreateInstance<AddCardType>();
        card.addCardType.cardType = AddCardType.CardType.isFoodCard;
        card.addCardType.foodCard = Resources.Load<FoodCard>("Card/Food/" + kind);
        return card;
    }

    [Theory]
    [InlineData(BookCard.BookCardType.None)]
    [InlineData(BookCard.BookCardType.One, Kind.Tomato, Kind.Egg, Kind.Beef)]
    [InlineData(BookCard.BookCardType.Two, Kind.Egg, Kind.Tomato, Kind.Egg)]
    [InlineData(BookCard.BookCardType.Three, Kind.Fish, Kind.Fish, Kind.Beef, Kind.Fish)]
    [InlineData(BookCard.BookCardType.Four, Kind.Beef, Kind.Beef, Kind.Beef, Kind.Beef, Kind.Egg)]
    [InlineData(BookCard.BookCardType.Five, Kind.Egg, Kind.Egg, Kind.Egg, Kind.Egg, Kind.Egg)]
    public void TheRecipeIsTheMostCardsOfOneKind(BookCard.BookCardType recipe, params Kind[] kinds)
    {
        // Entering a day creates BookCardDeck.Instance.
        ToDay();
        List<Card> cards = kinds.Select(FoodCardOf).ToList();

        Assert.Equal(recipe, BookCardDeck.Instance.GetCardType(cards));
        if (recipe == BookCard.BookCardType.None) return;
        List<Card> made = BookCardDeck.Instance.GetListCard(cards, out BookCard book);
        Assert.Equal(recipe, book.cardType);
        // The enum value is also the number of cards made: Three yields 3.
        Assert.Equal((int)recipe, made.Count);
    }

    [Fact]
    public void TheDecksDealTheSameCardsForTheSameSeed()
    {
        // Plays from the start into slot 1's day, lets the hand be dealt and quits. The second
        // run, after Restart, reads the same slot and seed from the saved files.
        string Deal()
        {
            ToDay();
            Do("wait 15");
            string dealt = string.Join(",", CardList.Instance.foodGroupcards.Select(c => c.addCardType.foodCard.name))
                + "|" + string.Join(",", CardList.Instance.cookcards.Select(c => c.addCardType.cookCard.name));
            Do("quit");
            return dealt;
        }
        string first = Deal();
        Restart();
        Assert.Equal(first, Deal());
    }

    [Fact]
    public void EffectLevelsSetTheirTiers()
    {
        ToDay();
        // Level 2 gives 9 and level 1 gives 8, so each call sets the tier rather than adding to
        // it.
        FoodCardGroup.GOOD_CARD_GROUPS(2);
        Assert.Equal(9, FoodCardGroup.Instance.MAXCardCount);
        Assert.EndsWith("/9", Text("GroupNumText"));
        FoodCardGroup.GOOD_CARD_GROUPS(1);
        Assert.Equal(8, FoodCardGroup.Instance.MAXCardCount);

        CookCardGroup.GOOD_CARD_STAFFS(1);
        // Staffs level 1 allows 6 cooks and level 2 allows 7.
        Assert.Equal("0/6", Text("CookNumText"));
        CookCardGroup.GOOD_CARD_STAFFS(2);
        Assert.Equal(7, CookCardGroup.Instance.MAXCardCount);

        GoodCardMoney.GOOD_CARD_INCOME(2);
        Assert.Equal(100, Money(1).GetGoldCoinInterest());
    }

    [Fact]
    public void TheClientEffectShortensTheRefreshCountdown()
    {
        ToCalendar();
        Do("click DateArea (1)", "wait 1");
        FoodCardGroup.GOOD_CARD_CLIENT(2);
        int longest = 0;
        // Steps of 0.1 seconds, for at most 60 seconds, until 7 food cards are in the group. Each
        // step records the highest countdown shown.
        for (int i = 0; i < 600 && CardList.Instance.foodGroupcards.Count < 7; i++)
        {
            Do("wait 0.1");
            longest = System.Math.Max(longest, int.Parse(Text("TimerText")));
        }
        // The slowest food takes 4 steps at full time; half time leaves 2.
        Assert.Equal(2, longest);
    }
}
