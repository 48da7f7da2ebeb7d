/*
 * Runs the player's hand of food cards. A background loop draws cards from FoodCardDeck into this
 * group after each card's refresh countdown. The player can drag cards to reorder them, sort them,
 * or publish or abandon the selected ones. Publishing sends the selection through the score area,
 * lets the boss react and scores the cooked result; abandoning sends it through the giveup area
 * and can level cards up. The flags isPublishCard and isGiveupCard keep these actions from
 * overlapping. The hand itself is CardList.Instance.foodGroupcards, which is saved after each
 * publish, abandon, sort or refresh.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.Pool;

public class FoodCardGroup : MonoBehaviour
{
    [SerializeField]
    private Card selectedCard;

    [SerializeReference]
    private Card hoveredCard; // 悬停的卡片
    [SerializeField]
    private FoodCardScore cardScore;
    [SerializeField]
    private FoodCardGiveup cardGiveup;
    [SerializeField]
    private GameObject RefreshCardStartTransform;

    /// <summary>
    /// Counts cards added by Refresh_Card minus those removed by publish or abandon. The refresh
    /// loop compares this count with capacity, not the list's Count.
    /// </summary>
    private int cardCount;

    [Header("Card Settings")]
    public int MAXCardCount = 7;    // 收纳槽容量，需手动查找
    /// <summary>
    /// Once this many cards are selected, OnCardSelectionChanged marks every card as not
    /// selectable.
    /// </summary>
    private const int USECardCount = 5;   //使用区容量
    /// <summary>
    /// Multiplies each card's refresh time in AwaitTime. For example, a time of 10 with 0.75 gives
    /// a countdown starting at 7, because the product is truncated to an int.
    /// </summary>
    private float refresh_percent = 1;//刷新时间的百分比
    /// <summary>
    /// Seconds taken by the tween that brings a dropped card back into its slot.
    /// </summary>
    private const float tweenCardReturn = 2f;
    /*计算卡片名字不可变，用来保存顺序*/
    int cardNameCount;
    bool isCrossing = false;

    /// <summary>
    /// Created in StartAsync. Refresh_Card reads its token, so it depends on Start having run
    /// first.
    /// </summary>
    private CancellationTokenSource cts;
    private RectTransform rect;

    [Header("Button")]
    [SerializeField]
    GameObject button_Publish;
    [SerializeField]
    GameObject button_Abandon;
    TextMeshProUGUI button_Publish_Text;
    TextMeshProUGUI button_Abandon_Text;
    public bool isStopGame = false;
    /// <summary>
    /// When true, abandoned cards go through LevelUpCard before leaving the hand. It also chooses
    /// which label the abandon button shows.
    /// </summary>
    bool isAddtoDeck = false;

    private static FoodCardGroup _instance;

    bool isPublishCard = false;
    bool isGiveupCard = false;
    /// <summary>
    /// Searches the scene with FindObjectOfType on every access while the cached value is null,
    /// then returns the cached instance.
    /// </summary>
    public static FoodCardGroup Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<FoodCardGroup>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Reads the button labels before StartAsync uses them. StartAsync is not awaited, so Start
    /// returns at StartAsync's first delay.
    /// </summary>
    void Start()
    {
        button_Publish_Text = button_Publish.GetComponentInChildren<TextMeshProUGUI>();
        button_Abandon_Text = button_Abandon.GetComponentInChildren<TextMeshProUGUI>();
        StartAsync();
    }
    private async UniTask StartAsync()
    {
        rect = GetComponent<RectTransform>();
        cts = new CancellationTokenSource();
        // Waits five seconds before reading the boss. The refresh loop starts only after this
        // wait.
        await UniTask.Delay(TimeSpan.FromSeconds(5), cancellationToken: cts.Token);
        // A supplier boss starts with upgrade mode on, and Switch_Button refuses to change the
        // mode for that boss.
        isAddtoDeck = CardList.Instance.cardBoss.IsSupplier();
        button_Publish_Text.text = $"制作({CardList.Instance.cardBoss.GetPublishCardNum().ToString()}次)";
        button_Abandon_Text.text = $"{(isAddtoDeck ? "升级(" : "丢弃(")}{CardList.Instance.cardBoss.GetAbandonCardNum().ToString()}次)";
        await AutoRefreshCards();
    }


    /// <summary>
    /// Each frame, swaps the dragged card with a neighbour it has passed. Nothing happens while no
    /// card is dragged or while a publish, abandon or swap is running.
    /// </summary>
    void Update()
    {
        SwapPre(CardList.Instance.foodGroupcards, isPublishCard || isGiveupCard || isCrossing || (selectedCard == null));
    }
    void BeginDrag(Card card)
    {
        selectedCard = card;
    }
    void EndDrag(Card card)
    {
        if (selectedCard == null)
            return;

        // Sends the card back to its slot origin, or to the raised offset if it is selected, with
        // an overshooting ease.
        selectedCard.transform.DOLocalMove(selectedCard.Selected ? new Vector3(0, selectedCard.selectionOffset, 0) : Vector3.zero, tweenCardReturn).SetEase(Ease.OutBack);

        rect.sizeDelta += Vector2.right;
        rect.sizeDelta -= Vector2.right;

        selectedCard = null;
    }
    /// <summary>
    /// Declared async void so it fits the card's event signature. The deck shows the hovered card,
    /// and on exit it is passed null.
    /// </summary>
    async void CardPointerEnter(Card card)
    {
        hoveredCard = card;
        await FoodCardDeck.Instance.ShowFoodCard(hoveredCard);
    }
    async void CardPointerExit(Card card)
    {
        hoveredCard = null;
        await FoodCardDeck.Instance.ShowFoodCard(hoveredCard);
    }

    /// <summary>
    /// Callers often pass null, and the card argument is never read. While the game is stopped,
    /// every card is deselected instead.
    /// </summary>
    void OnCardSelectionChanged(Card card)
    {
        if (!isStopGame)
        {
            List<Card> selectedCards = CardList.Instance.foodGroupcards.Where(c => c.Selected).ToList();

            int selectedCount = selectedCards.Count;
            foreach (var c in CardList.Instance.foodGroupcards)
            {
                // With four cards selected, all cards stay selectable. At five, every card,
                // selected ones included, is marked as not selectable.
                c.itcanbeSelect = selectedCount < USECardCount;
            }

            // The preview score is shown only while no publish, abandon or swap is running.
            if (!isPublishCard && !isGiveupCard && !isCrossing)
            {
                if (selectedCards.Count > 0)
                {
                    BookCardScore.Instance.Pre_Score_And_Power(BookCardDeck.Instance.GetCardType(selectedCards), CardList.Instance.cardBoss);
                }
                else
                {
                    BookCardScore.Instance.Pre_Score_And_Power(BookCardDeck.Instance.GetCardType(selectedCards), CardList.Instance.cardBoss);
                }
            }
        }
        else
        {
            foreach (Card c in CardList.Instance.foodGroupcards)
            {
                c.Deselect();
            }
        }
    }
    /// <summary>
    /// Does nothing while another action is running, the game is stopped, or the boss allows no
    /// more publishes. Selection stays locked for the whole await. The final OnCardSelectionChanged
    /// then refreshes selectability and the preview for the cards that remain.
    /// </summary>
    public async void Publish_Button()
    {
        if (isPublishCard || isGiveupCard || isStopGame || !CardList.Instance.cardBoss.CanUsePublishCard()) return;

        AudioManager.GetInstance().Play(AudioName.Publish);
        isPublishCard = true;

        foreach (var c in CardList.Instance.foodGroupcards)
        {
            c.itcanbeSelect = false;
        }
        await Publish_Card(FoodCardDeck.Instance);
        foreach (var c in CardList.Instance.foodGroupcards)
        {
            c.itcanbeSelect = true;
        }

        isPublishCard = false;

        OnCardSelectionChanged(null);
        CardList.Instance.SaveCard();
    }
    /// <summary>
    /// Has the same guards and locking as Publish_Button. It passes the current isAddtoDeck, so
    /// upgrade mode cannot change partway through an abandon.
    /// </summary>
    public async void Giveup_Button()
    {
        if (isGiveupCard || isPublishCard || isStopGame || !CardList.Instance.cardBoss.CanUseAbandonCard()) return;
        AudioManager.GetInstance().Play(AudioName.Publish);
        isGiveupCard = true;

        foreach (var c in CardList.Instance.foodGroupcards)
        {
            c.itcanbeSelect = false;
        }

        await Abandon_Card(FoodCardDeck.Instance, isAddtoDeck);
        foreach (var c in CardList.Instance.foodGroupcards)
        {
            c.itcanbeSelect = true;
        }
        isGiveupCard = false;

        CardList.Instance.SaveCard();
    }
    public void Sort_Button()
    {
        if (isPublishCard || isGiveupCard || isStopGame) return;

        AudioManager.GetInstance().Play(AudioName.AtherButton);

        // Sorting is skipped while a card is being dragged.
        SortPre(CardList.Instance.foodGroupcards, isPublishCard || isGiveupCard || isCrossing || (selectedCard != null));

        CardList.Instance.SaveCard();
    }
    public void Switch_Button()
    {
        // Blocked for thief and supplier bosses, so a supplier keeps the upgrade mode set in
        // StartAsync.
        if (isPublishCard || isGiveupCard || CardList.Instance.cardBoss.IsThiefman() || CardList.Instance.cardBoss.IsSupplier() || isStopGame) return;

        AudioManager.GetInstance().Play(AudioName.AtherButton);
        isAddtoDeck = !isAddtoDeck;
        button_Abandon_Text.text = $"{(isAddtoDeck ? "升级(" : "丢弃(")}{CardList.Instance.cardBoss.GetAbandonCardNum().ToString()}次)";
    }
    //出牌
    private async UniTask Publish_Card(FoodCardDeck cardDeck)
    {
        // Collects the selected cards in hand order, which is also the order they are animated and
        // scored.
        List<Card> cardsToRemove = new List<Card>();

        foreach (var card in CardList.Instance.foodGroupcards)
        {
            if (card.Selected)
            {
                cardsToRemove.Add(card);
            }
        }

        if (cardsToRemove.Count > 0)
        {
            CardList.Instance.cardSave.AddDate(0);
            CardList.Instance.cardBoss.UsePublishCard();
            button_Publish_Text.text = $"制作({CardList.Instance.cardBoss.GetPublishCardNum().ToString()}次)";
            // Capacity is MAXCardCount minus IsHomeless(): if IsHomeless() returns 1, a capacity
            // of 7 becomes 6.
            await cardScore.Move_Cards(cardsToRemove, cardDeck, MAXCardCount - CardList.Instance.cardBoss.IsHomeless());
            await CardList.Instance.cardBoss.MeetWithBoss(cardsToRemove); //老板交互

            // If the boss eats the food, the cards are scored as a recipe. Otherwise ScoreAsync
            // gets nulls and a trailing 1.
            if (CardList.Instance.cardBoss.BossEatFood(cardsToRemove))
            {
                await GetFoodCardSetting(cardsToRemove);
            }
            else
            {
                await GetFoodCardSetting(null);
            }
            await cardScore.SetActive_Card(cardsToRemove, cardDeck, 0.25f);

            // Cards leave the list only after every animation has finished, so the earlier steps
            // still find them in foodGroupcards.
            for (int i = 0; i < cardsToRemove.Count; i++)
            {
                CardList.Instance.foodGroupcards.Remove(cardsToRemove[i]);
                cardCount--;
            }
        }
    }
    /// <summary>
    /// For each entry in the cooked list, cooktype decides where the three values come from. A type
    /// of -1 reads the food card, 0 reads the cook card, and 1 reads the cook card's End values.
    /// Any other type leaves all three values at 0.
    /// </summary>
    private async UniTask GetFoodCardSetting(List<Card> cardsToRemove)
    {
        if (cardsToRemove != null)
        {
            await BookCardDeck.Instance.BookCardCountUp(cardsToRemove);
            var CutList = BookCardDeck.Instance.GetListCard(cardsToRemove, out BookCard bookCard);
            var list = CookCardGroup.Instance.GetCookAndFoodCard(CutList, bookCard, out int[] cooktype);

            // These arrays run in parallel with list and cooktype, one slot per entry.
            float[] scores = new float[list.Count];
            float[] addpowers = new float[list.Count];
            float[] mulpowers = new float[list.Count];

            for (int i = 0; i < list.Count; i++)
            {
                switch (cooktype[i])
                {
                    case -1:
                        scores[i] = list[i].addCardType.foodCard.GetScoreAdd();
                        addpowers[i] = list[i].addCardType.foodCard.GetPowerAdd();
                        mulpowers[i] = list[i].addCardType.foodCard.GetPowerMul();
                        break;
                    case 0:
                        scores[i] = list[i].addCardType.cookCard.GetScoreAdd();
                        addpowers[i] = list[i].addCardType.cookCard.GetPowerAdd();
                        mulpowers[i] = list[i].addCardType.cookCard.GetPowerMul();
                        break;
                    case 1:
                        scores[i] = list[i].addCardType.cookCard.GetScoreAddEnd();
                        addpowers[i] = list[i].addCardType.cookCard.GetPowerAddEnd();
                        mulpowers[i] = list[i].addCardType.cookCard.GetPowerMulEnd();
                        break;
                }
            }
            await cardScore.ScoreAsync(list, scores, addpowers, mulpowers, cooktype);
        }
        else
        {
            await cardScore.ScoreAsync(null, null, null, null, null, 1);
        }

    }
    //弃牌
    private async UniTask Abandon_Card(FoodCardDeck cardDeck, bool isAddtoDeck = false)
    {
        List<Card> cardsToRemove = new List<Card>();

        foreach (var card in CardList.Instance.foodGroupcards)
        {
            if (card.Selected)
            {
                if (!card.addCardType.foodCard.GetLevelUp())
                {
                    cardsToRemove.Add(card);
                }
            }
        }

        if (cardsToRemove.Count > 0)
        {
            CardList.Instance.cardSave.AddDate(1);
            CardList.Instance.cardBoss.UseAbandonCard();
            button_Abandon_Text.text = $"{(isAddtoDeck ? "升级(" : "丢弃(")}{CardList.Instance.cardBoss.GetAbandonCardNum().ToString()}次)";
            await cardGiveup.Move_Cards(cardsToRemove, cardDeck, MAXCardCount - CardList.Instance.cardBoss.IsHomeless());
            // Level-up happens while the cards sit in the giveup area, between the two moves.
            await SetFoodCardLevelUp(cardsToRemove, isAddtoDeck);
            await cardGiveup.SetActive_Cards(cardsToRemove, cardDeck);

            for (int i = 0; i < cardsToRemove.Count; i++)
            {
                CardList.Instance.foodGroupcards.Remove(cardsToRemove[i]);
                cardCount--;
            }
        }

    }
    /// <summary>
    /// Levels up each card in turn, but only in upgrade mode. Otherwise it just yields once.
    /// </summary>
    private async UniTask SetFoodCardLevelUp(List<Card> cardsToRemove, bool isAddtoDeck = false)
    {
        for (int i = 0; i < cardsToRemove.Count; i++)
        {
            if (isAddtoDeck)
            {
                await FoodCardDeck.Instance.LevelUpCard(cardsToRemove[i]);
            }
        }
        await UniTask.Yield();
    }

    /// <summary>
    /// Levels 0, 1 and 2 map to capacities 7, 8 and 9; any other level leaves capacity unchanged.
    /// The deck's counter is refreshed either way.
    /// </summary>
    public static void GOOD_CARD_GROUPS(int LevelUp = 0)
    {
        var instance = Instance;
        Debug.Log("GoodCardGroup GOOD_CARD_GROUPS");
        switch (LevelUp)
        {
            case 0:
                instance.MAXCardCount = 7;
                break;
            case 1:
                instance.MAXCardCount = 8;
                break;
            case 2:
                instance.MAXCardCount = 9;
                break;

        }
        FoodCardDeck.Instance.SetGroupNum(CardList.Instance.foodGroupcards.Count, instance.MAXCardCount - CardList.Instance.cardBoss.IsHomeless());
    }

    /// <summary>
    /// Levels 0, 1 and 2 scale refresh countdowns by 1, 0.75 and 0.5. Any other level leaves the
    /// factor unchanged.
    /// </summary>
    public static void GOOD_CARD_CLIENT(int LevelUp = 0)
    {
        var instance = Instance;
        Debug.Log("GoodCardGroup GOOD_CARD_CLIENT");
        switch (LevelUp)
        {
            case 0:
                instance.refresh_percent = 1;
                break;
            case 1:
                instance.refresh_percent = 0.75f;
                break;
            case 2:
                instance.refresh_percent = 0.5f;
                break;
        }
    }

    /// <summary>
    /// Runs forever, one pass after another; returns while the shop is open or an instance is
    /// missing end the loop.
    /// </summary>
    private async UniTask AutoRefreshCards()
    {
        while (true)
        {
            // This fixed wait sets the pace of the loop, whatever branch follows.
            await UniTask.Delay(TimeSpan.FromSeconds(0.25f));

            if (FoodCardDeck.Instance == null || CardList.Instance == null)
            {
                return;
            }
            // While stopped, the loop only halts the movement sound and keeps polling.
            if (isStopGame)
            {
                AudioManager.GetInstance().Stop(AudioName.Move);
            }
            else if (cardCount < MAXCardCount - CardList.Instance.cardBoss.IsHomeless())
            {
                if (GoodCardShop.Instance.isOpenedShop)
                {
                    return;
                }
                if (FoodCardDeck.Instance&& !isStopGame)
                {
                    // The shop can open during any await, so the loop checks it again after each
                    // step.
                    Card card_temp = FoodCardDeck.Instance.GetCard();
                    if (GoodCardShop.Instance.isOpenedShop)
                    {
                        return;
                    }
                    if (!card_temp || isStopGame)
                    {
                        Debug.LogError("无法找到FoodCardDeck失败");
                        await UniTask.Delay(TimeSpan.FromSeconds(0.25f));
                    }
                    else
                    {
                        // Holds here for the card's whole countdown before the card enters the
                        // hand.
                        await AwaitTime(FoodCardDeck.Instance, card_temp);
                        if (GoodCardShop.Instance.isOpenedShop)
                        {
                            return;
                        }
                        if (CardList.Instance && !isStopGame)
                        {
                            await Refresh_Card(card_temp, RefreshCardStartTransform);
                            if (GoodCardShop.Instance.isOpenedShop)
                            {
                                return;
                            }
                            if (CardList.Instance && !isStopGame)
                            {
                                // Refreshes selectability and the preview score, then saves the
                                // new hand.
                                OnCardSelectionChanged(null);
                                CardList.Instance.SaveCard();
                            }
                            else
                            {
                                Debug.LogError("无法找到FoodCardDeck失败");
                                await UniTask.Delay(TimeSpan.FromSeconds(0.25f));
                            }
                        }
                        else
                        {
                            Debug.LogError("无法找到CardList.Instance失败");
                            await UniTask.Delay(TimeSpan.FromSeconds(0.25f));
                        }
                    }
                }
                else
                {
                    Debug.LogError("无法找到FoodCardDeck失败");
                    await UniTask.Delay(TimeSpan.FromSeconds(0.25f));
                }
            }
            else
            {
                await UniTask.Delay(TimeSpan.FromSeconds(0.25f));
            }
        }
    }

    /// <summary>
    /// Shows the upcoming card's image, then counts down from refresh time × refresh_percent to 0,
    /// half a second per step. For example, 4 displays 4, 3, 2, 1, 0 over two seconds. While
    /// stopped, each step waits and undoes its decrement, so the count holds in place.
    /// </summary>
    private async UniTask AwaitTime(FoodCardDeck deck, Card card)
    {
        await deck.SetNextCardImage(card.cardVisual.cardImage.sprite);
        AudioManager.GetInstance().Play(AudioName.Move);
        for (int i = (int)(card.addCardType.foodCard.GetRefreshTime() * refresh_percent); i >= 0; i--)
        {
            if (isStopGame)
            {
                await UniTask.Delay(TimeSpan.FromSeconds(0.5f));
                i++;
            }
            deck.SetTimer(i);
            if (i > 0)
            {
                await UniTask.Delay(TimeSpan.FromSeconds(0.5f));
            }
        }

        if (GoodCardShop.Instance.isOpenedShop)
        {
            return;
        }
        // When the shop is open, the sound is left playing.
        AudioManager.GetInstance().Stop(AudioName.Move);
    }

    /// <summary>
    /// Adds a drawn card to the hand: it joins the list, its visual pops in from startTransform (or
    /// the world origin), its slot moves under this group, and hover, drag and selection handlers
    /// are attached. After the short delay it gives up if this component or either singleton is
    /// gone, or the game is stopped.
    /// </summary>
    public async UniTask Refresh_Card(Card cardsolt, GameObject startTransform = null, float time = 0.1f)
    {
        if (cardsolt == null)
        {
            return;
        }
        var self = this;

        await UniTask.Delay(TimeSpan.FromSeconds(time), cancellationToken: cts.Token);
        if (self == null || isStopGame || CardList.Instance == null || FoodCardDeck.Instance == null || transform == null)
        {
            return;
        }

        // GetComponentInChildren also checks cardsolt itself, so cardsolt's own Card is used if it
        // has one.
        Card card = cardsolt.GetComponentInChildren<Card>();
        CardList.Instance.foodGroupcards.Add(card);
        card.cardVisual.gameObject.SetActive(true);
        card.cardVisual.transform.position = startTransform == null ? Vector3.zero : startTransform.transform.position;
        card.cardVisual.transform.localScale = Vector3.zero;
        // Scales from 0 up to 1.2 and then settles at 1, each step taking 0.2 seconds.
        card.cardVisual.transform.DOScale(1.2f, 0.2f).OnComplete(() =>
        {
            card.cardVisual.transform.DOScale(1, 0.2f);
        });
        // Moves the card's parent slot under the group; the card itself stays inside that slot.
        card.transform.parent.transform.SetParent(transform);

        card.PointerEnterEvent.AddListener(CardPointerEnter);
        card.PointerExitEvent.AddListener(CardPointerExit);

        card.BeginDragEvent.AddListener(BeginDrag);
        card.EndDragEvent.AddListener(EndDrag);

        card.OnSelectedChanged += OnCardSelectionChanged;

        // Uses the value before it is incremented, so the first card is named 0 and the next 1.
        card.name = cardNameCount.ToString();
        FoodCardDeck.Instance.SetGroupNum(CardList.Instance.foodGroupcards.Count, MAXCardCount - CardList.Instance.cardBoss.IsHomeless());
        OnCardSelectionChanged(null);


        cardNameCount++;
        cardCount++;
    }
    /// <summary>
    /// Compares the dragged card's x position with every other card's. If their order on screen
    /// disagrees with their ParentIndex() order, it swaps with the first such card, so at most one
    /// swap happens per frame. For example, a card at index 1 dragged to the right of the card at
    /// index 2 triggers a swap. The list is then re-sorted by ParentIndex() so list order matches
    /// slot order.
    /// </summary>
    private void SwapPre(List<Card> cards, bool _return)
    {
        //交差
        if (_return) return;

        float currentCardPositionX = selectedCard.transform.position.x;
        int currentCardIndex = selectedCard.ParentIndex();

        for (int i = 0; i < cards.Count; i++)
        {
            if (cards[i] != selectedCard)
            {
                float otherCardPositionX = cards[i].transform.position.x;
                int otherCardIndex = cards[i].ParentIndex();

                if ((currentCardPositionX > otherCardPositionX && currentCardIndex < otherCardIndex) ||
                    (currentCardPositionX < otherCardPositionX && currentCardIndex > otherCardIndex))
                {
                    Swap(CardList.Instance.foodGroupcards, i);
                    break;
                }
            }
        }


        cards.Sort((a, b) => a.ParentIndex().CompareTo(b.ParentIndex()));

    }
    /// <summary>
    /// Exchanges the two cards' parents. The other card moves into the dragged card's old slot and
    /// snaps into position. The dragged card keeps its world position under the new slot, because
    /// it is still being moved.
    /// </summary>
    void Swap(List<Card> cards, int index)
    {
        // 标记正在交差
        isCrossing = true;

        var oldParent = selectedCard.transform.parent;
        var newParent = cards[index].transform.parent;

        cards[index].transform.SetParent(oldParent);
        cards[index].transform.localPosition = cards[index].Selected ? new Vector3(0, cards[index].selectionOffset, 0) : Vector3.zero;

        selectedCard.transform.SetParent(newParent);

        // 标记交差完成
        isCrossing = false;

        if (cards[index].cardVisual == null)
        {
            return;
        }
        // The direction is -1 when the other card now has a higher index than the dragged card,
        // and 1 otherwise. Every visual then refreshes its index.
        cards[index].cardVisual.Swap(cards[index].ParentIndex() > selectedCard.ParentIndex() ? -1 : 1);

        foreach (Card card in cards)
        {
            card.cardVisual.UpdateIndex();
        }
    }
    /// <summary>
    /// Sorts by GetSortNum, highest first. It then gives the recorded slots back out, in the order
    /// the dictionary returns them, so the card at position i takes the i-th slot.
    /// </summary>
    void SortPre(List<Card> cards, bool _return)
    {
        //排序
        if (_return) return;
        // 保存原始父物体
        Dictionary<Card, Transform> originalParents = new Dictionary<Card, Transform>();
        foreach (Card card in cards)
        {
            originalParents[card] = card.transform.parent;
        }

        // 排序卡片
        cards.Sort((a, b) => b.addCardType.foodCard.GetSortNum().CompareTo(a.addCardType.foodCard.GetSortNum()));

        // 恢复父物体
        var originalParentsList = originalParents.Values.ToList();
        for (int i = 0; i < cards.Count; i++)
        {
            Card card = cards[i];
            Transform parentTransform = originalParentsList[i];
            card.transform.SetParent(parentTransform);
            card.transform.localPosition = card.Selected ? new Vector3(0, card.selectionOffset, 0) : Vector3.zero;
        }

        // 更新 foodCardVisual 的索引
        for (int i = 0; i < cards.Count; i++)
        {
            if (cards[i].cardVisual != null)
            {
                // Each visual's direction comes from comparing the card's new slot index with its
                // position in the list.
                cards[i].cardVisual.Swap(cards[i].ParentIndex() > i ? -1 : 1);
            }
        }
    }

}
