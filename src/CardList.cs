using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;

/// <summary>
/// The day's card lists and the save, boss and money they belong to. GamePanel hands them over in
/// StartGame; once the decks are built the saved staff, effects and hand are drawn back.
/// </summary>
public class CardList : MonoBehaviour
{
    private static CardList _instance;
    public static CardList Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CardList>();
            }
            return _instance;
        }
    }

    #region Day

    [Header("当天数据")]
    public CardSave cardSave;
    public CardBoss cardBoss;
    public CardMoney cardMoney;
    private int seed;

    #endregion

    #region Card Lists

    [Header("食材: 牌堆与手牌")]
    public int FoodCardCount = 40;
    public List<Card> foodcards = new List<Card>();
    public List<Card> foodGroupcards = new List<Card>();

    [Header("员工: 牌堆与已雇佣")]
    public List<Card> cookcards = new List<Card>();
    public List<Card> cookGroupcards = new List<Card>();

    [Header("效果: 牌堆与已拥有")]
    public List<Card> goodcards = new List<Card>();
    public List<Card> goodGroupcards = new List<Card>();

    [Header("食谱: 牌堆")]
    public List<Card> bookcards = new List<Card>();

    #endregion

    #region API

    /// <summary>
    /// Keeps the slot's own save, boss and money (the same objects, so what the day changes is
    /// what GameDate saves) and seeds UnityEngine.Random so a seed always builds the same decks.
    /// </summary>
    public void StartGame(ref CardSave cardSave, ref CardBoss cardBoss, ref CardMoney cardMoney, int seed)
    {
        this.cardSave = cardSave;
        this.cardBoss = cardBoss;
        this.cardMoney = cardMoney;
        this.seed = seed;
        UnityEngine.Random.InitState(seed);
        // Not awaited: it waits for the decks over the next frames.
        LoadSaveCards();
    }

    public int GetSeed()
    {
        return seed;
    }

    /// <summary>
    /// Writes the hand, the hired staff and the owned effects into the save's lists (the lists
    /// stay the same objects).
    /// </summary>
    public void SaveCard()
    {
        if (cardSave == null)
        {
            return;
        }
        cardSave.foodSavecards.Clear();
        foreach (Card card in foodGroupcards)
        {
            cardSave.foodSavecards.Add(card.addCardType.foodCard);
        }
        cardSave.cookSavecards.Clear();
        foreach (Card card in cookGroupcards)
        {
            cardSave.cookSavecards.Add(card.addCardType.cookCard);
        }
        cardSave.goodSavecards.Clear();
        foreach (Card card in goodGroupcards)
        {
            cardSave.goodSavecards.Add(card.addCardType.goodCard);
        }
    }

    #endregion

    #region Load

    /// <summary>
    /// 读档: waits until the food, staff and effect decks have built their piles (their Start
    /// builds one card every few frames), then draws the saved cards by type into their groups.
    /// FoodCardGroup begins dealing five seconds after its Start, well after this.
    /// </summary>
    private async UniTask LoadSaveCards()
    {
        // Copies first: the groups save while cards come in, which would rewrite the lists.
        List<CookCard> cooks = new List<CookCard>(cardSave.cookSavecards);
        List<GoodCard> goods = new List<GoodCard>(cardSave.goodSavecards);
        List<FoodCard> foods = new List<FoodCard>(cardSave.foodSavecards);

        await WaitForDecks();
        if (this == null)
        {
            return;
        }

        // 员工: GetCard(type) switches the staff's effect on.
        foreach (CookCard cookCard in cooks)
        {
            if (cookCard == null || CookCardDeck.Instance == null) continue;
            Card card = CookCardDeck.Instance.GetCard(cookCard);
            if (card == null) continue;
            // Hired staff show their selling price, as after buying.
            card.addCardType.cookCard.SetIsSell(true);
            await CookCardGroup.Instance.Refresh_Card(card);
        }

        // 效果: GetCard(type) uses the effect.
        foreach (GoodCard goodCard in goods)
        {
            if (goodCard == null || GoodCardDeck.Instance == null) continue;
            Card card = GoodCardDeck.Instance.GetCard(goodCard);
            if (card == null) continue;
            await GoodCardGroup.Instance.Refresh_Card(card);
        }

        // 手牌
        foreach (FoodCard foodCard in foods)
        {
            if (foodCard == null || FoodCardDeck.Instance == null) continue;
            Card card = null;
            if (foodCard.GetLevelUp())
            {
                // The pile holds base cards only: make the level-up card (it goes last in the
                // pile) from a base card of its kind and draw it, as a random draw takes a
                // level-up card at the end first.
                Card sameKind = foodcards.Find(c => c.addCardType.foodCard.cardType == foodCard.cardType);
                if (sameKind != null)
                {
                    await FoodCardDeck.Instance.LevelUpCard(sameKind);
                    card = FoodCardDeck.Instance.GetCard();
                }
            }
            if (card == null)
            {
                card = FoodCardDeck.Instance.GetCard(foodCard);
            }
            if (card == null) continue;
            await FoodCardGroup.Instance.Refresh_Card(card);
        }

        SaveCard();
    }

    private async UniTask WaitForDecks()
    {
        int goodCount = -1;
        int steadyFrames = 0;
        while (this != null)
        {
            bool foodReady = FoodCardDeck.Instance != null && foodcards.Count >= FoodCardCount;
            bool cookReady = CookCardDeck.Instance != null && cookcards.Count >= CookCardDeck.Instance.cardtypes.Length;
            // The effect deck keeps its kinds private: its pile is ready once it has cards and
            // has stopped growing for a while.
            steadyFrames = goodcards.Count > 0 && goodcards.Count == goodCount ? steadyFrames + 1 : 0;
            goodCount = goodcards.Count;
            if (foodReady && cookReady && steadyFrames >= 10)
            {
                return;
            }
            await UniTask.Yield();
        }
    }

    #endregion
}
