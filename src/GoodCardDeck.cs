/*
 * Builds and runs the deck of good recipe cards. Start creates a showcase copy of each base and
 * level-up type in the show panel's slots and puts one card of each base type into
 * CardList.Instance.goodcards under this object. GetCard takes a card out of that shared list,
 * either by type or by seeded random. Using a card that is not levelled adds its level-up
 * counterpart to the list. ShowGoodCard toggles the panel with staged tweens, and a busy flag
 * blocks re-entry. Hovering a showcase card fades its name, description and price into the
 * cardshow texts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;
using Cysharp.Threading.Tasks;

// 好食谱牌堆
public class GoodCardDeck : MonoBehaviour
{
    [SerializeField] private Card selectedCard;
    [SerializeReference] private Card hoveredCard;
    [SerializeField] private GameObject CardSoltPrefab;
    [SerializeField] private GameObject PopWindowPrefab;

    [SerializeField] private GameObject goodCardShowPanel;
    [SerializeField] private GoodCardGroup goodCardGroupPanel;
    [SerializeField] private GameObject cardshow;

    private GameObject PopWindow;
    [Header("卡牌数量")]
    [SerializeField] GoodCard[] cardtypes;
    [SerializeField] GoodCard[] cardtypesLevelUp;

    /// <summary>
    /// Seconds for a dragged card's return tween in EndDrag.
    /// </summary>
    private const float tweenCardReturn = 2;
    /// <summary>
    /// Gives each card set up by Refresh_Card a sequential name: "0", "1", and so on.
    /// </summary>
    private int cardNameCount;
    [Header("打开食谱")]
    public bool isShowGoodCard = false;

    private static GoodCardDeck _instance;
    /// <summary>
    /// Finds the component in the scene on first use and caches it; it stays null if none exists.
    /// </summary>
    public static GoodCardDeck Instance{get{
        if(_instance == null){
            _instance = FindObjectOfType<GoodCardDeck>();
        }
        
        return _instance;
    }}

    private async void Start()
    {
        // The window goes under a sibling named after the parent plus "Show"; for a parent named
        // "Deck" that is "DeckShow". Sibling index 0 draws it before the other children.
        PopWindow = Instantiate(PopWindowPrefab, transform.parent.transform.Find(transform.parent.name + "Show"));
        PopWindow.transform.SetSiblingIndex(0);
        // One index spans both arrays. With 4 base and 2 level-up types, i = 0..3 reads cardtypes
        // and i = 4..5 reads cardtypesLevelUp[0..1]. The show panel needs at least that many child
        // slots.
        for (int i = 0; i < cardtypes.Length + cardtypesLevelUp.Length; i++)
        {
            await CreateGoodCard(i < cardtypes.Length ? cardtypes[i] : cardtypesLevelUp[i - cardtypes.Length], cards_show, goodCardShowPanel.transform.GetChild(i));
        }
        // These cards are parented to this transform, so CreateGoodCard skips Refresh_Card and
        // they get no pointer or drag listeners.
        for (int i = 0; i < cardtypes.Length; i++)
        {
            await CreateGoodCard(cardtypes[i], CardList.Instance.goodcards, transform);
        }
        goodCardShowPanel.SetActive(false);
    }

    /// <summary>
    /// 实例化Card类
    /// </summary>
    public async UniTask CreateGoodCard(GoodCard goodcard, List<Card> cards,Transform parent = null)
    {
        // The Card is expected on the slot's first child. Each card gets its own AddCardType
        // instance, so changing one card's type does not affect another.
        GameObject cardslot = Instantiate(CardSoltPrefab, parent);
        Card card = cardslot.transform.GetChild(0).gameObject.GetComponent<Card>();
        card.addCardType = ScriptableObject.CreateInstance<AddCardType>();
        await UniTask.Yield();
        card.addCardType.cardType = AddCardType.CardType.isGoodCard;
        card.addCardType.goodCard = goodcard;

        await UniTask.Yield();
        card.cardVisual.cardImage.sprite = card.addCardType.goodCard.GetCardSprite();
        cards.Add(card);
        // A null parent also passes this check, so Refresh_Card runs and moves the slot to the
        // scene root.
        if (parent != transform)
        {
            await Refresh_Card(card, parent);
            //动画先
            card.cardVisual.transform.position = transform.position;
            card.cardVisual.transform.localScale = Vector3.zero;
        }
    }
    private async UniTask Refresh_Card(Card card, Transform parent = null)
    {
        // The null check comes after the one-frame wait so that a card destroyed in that frame is
        // skipped.
        await UniTask.Yield();
        if (card == null)
        {
            return;
        }
        // Moves the slot that holds the card, matching how the other methods reparent cards.
        card.transform.parent.transform.SetParent(parent);
        //让它注册到GoodCardDeck上
        card.PointerEnterEvent.AddListener(CardPointerEnter);
        card.PointerExitEvent.AddListener(CardPointerExit);
        card.BeginDragEvent.AddListener(BeginDrag);
        card.EndDragEvent.AddListener(EndDrag);
        card.OnSelectedChanged += OnCardSelectionChanged;

        card.name = cardNameCount + "";
        card.Deselect();
        cardNameCount++;
    }
    /// <summary>
    /// 打开card使用好食谱卡
    /// </summary>
    /// <param name="bookCardObj">需要使用的好食谱卡</param>
    public async UniTask UseGood_Card(Card bookCardObj, float time = 0.25f)
    {
        if(bookCardObj == null)
        {
            return;
        }
        // GetComponentInChildren also checks the object itself, so either a card or an object
        // containing one can be passed.
        Card card = bookCardObj.GetComponentInChildren<Card>();//从子类找（因为加了camera shake）
        card.cardVisual.gameObject.SetActive(true);
        card.cardVisual.GetComponent<RectTransform>().DOShakePosition(time, 25);
        await UniTask.Delay(TimeSpan.FromSeconds(time));
        // The effect runs after the shake delay. After that, the slot goes back under the deck,
        // the visual is hidden and the group display is refreshed.
        await card.addCardType.goodCard.UseGoodCard();
        card.transform.parent.transform.SetParent(transform);
        card.cardVisual.gameObject.SetActive(false);
        await GoodCardGroup.Instance.Refresh_Card(card, 0.1f);
        // Only a card that is not levelled adds a new card, the first level-up type whose cardType
        // matches. A levelled card adds nothing.
        if (!card.addCardType.goodCard.GetLevelUp())//判断是否使用高等级卡
        {
            for (int i = 0; i < cardtypesLevelUp.Length; i++)
            {
                if (card.addCardType.goodCard.cardType == cardtypesLevelUp[i].cardType)
                {
                    await CreateGoodCard(cardtypesLevelUp[i], CardList.Instance.goodcards, transform);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// 返回一张好食谱卡,如果参数有就返回参数类型的卡，没有则随机
    /// </summary>
    /// <param name="goodCard">需要返回的食谱类型卡</param>
    public Card GetCard(GoodCard goodCard = null)
    {
        // Whichever card is chosen is moved to the end of the list and then removed. If no card of
        // the type exists, FindCard returns null, Remove finds nothing to remove and null is
        // returned.
        if (CardList.Instance.goodcards.Count > 0)
        {
            Card card = goodCard ? FindCard(CardList.Instance.goodcards, goodCard) : Random(CardList.Instance.goodcards);
            CardList.Instance.goodcards.Remove(card);
            return card;
        }
        return null;
    }

    private Card FindCard(List<Card> cards, GoodCard goodCard)//找指定的卡
    {
        bool found = false;
        for (int i = 0; i < cards.Count; i++)
        {
            //因为GoodCard是ScriptableObject对象，所以不会存在创建新的情况（直接拿文件）
            if (cards[i].addCardType.goodCard.cardType == goodCard.cardType)
            {
                // Tuple swap of the match with the last element. If nothing matches, no card is
                // used and null is returned.
                (cards[cards.Count - 1], cards[i]) = (cards[i], cards[cards.Count - 1]);
                found = true;
                break;
            }
        }
        if (!found)
        {
            return null;
        }
        // The use is not awaited.
        _ = cards[cards.Count - 1].addCardType.goodCard.UseGoodCard();//第一张直接购买
        if (!cards[cards.Count - 1].addCardType.goodCard.GetLevelUp())//判断是否使用高等级卡
        {
            for (int i = 0; i < cardtypesLevelUp.Length; i++)
            {
                if (cards[cards.Count - 1].addCardType.goodCard.cardType == cardtypesLevelUp[i].cardType)
                {
                    // Not awaited. CreateGoodCard yields twice before adding to the list, so the
                    // last element is still the matched card when it is returned below.
                    CreateGoodCard(cardtypesLevelUp[i], CardList.Instance.goodcards, transform);
                    break;//找到了好食谱卡
                }
            }
        }
        return cards[cards.Count - 1];
    }
    private Card Random(List<Card> cards)//随机一张卡（测试随便拿一张卡）
    {
        if (cards.Count == 0)
        {
            return null;
        }
        // A new generator is seeded on each call, so the same seed and list size always pick the
        // same index; with 5 cards the index is 0..4.
        int index = new System.Random(CardList.Instance.GetSeed()).Next(cards.Count);
        (cards[cards.Count - 1], cards[index]) = (cards[index], cards[cards.Count - 1]);

        return cards[cards.Count - 1];
    }
    //写在点击菜单控制中
    public void DeShowGoodCard()
    {
        if (isShowGoodCard)
        {
            ShowGoodCard();
        }
    }
    /// <summary>
    /// Closes the other decks and the shop before this panel opens.
    /// </summary>
    private void DeshowOther()
    {
        BookCardDeck.Instance.DeShowBookCard();
        CookCardDeck.Instance.DeShowCookCard();
        FoodCardDeck.Instance.DeShowFoodCard();
        GoodCardShop.Instance.DeShowCardShop();
    }
    /// <summary>
    /// Busy flag. Both branches take about 1 s (0.5 s mid-step plus 0.5 s at the end), and clicks
    /// during that time are ignored.
    /// </summary>
    private bool isShowGoodCard_TAG = false;
    public async void ShowGoodCard()
    {
        if (isShowGoodCard_TAG)
        {
            return;
        }
        isShowGoodCard_TAG = true;
        isShowGoodCard = !isShowGoodCard;
        
        // Opening order: the panel and window appear first, then after 0.5 s the group panel and
        // showcase cards. Closing runs the same steps in reverse.
        if (isShowGoodCard)//显示卡堆
        {
            DeshowOther();
            AudioManager.GetInstance().Play(AudioName.AtherButton);
            goodCardShowPanel.SetActive(true);
            DoPopWindowScaleAndActive(PopWindow, true);
            await UniTask.Delay(TimeSpan.FromSeconds(.5));
            goodCardGroupPanel.ShowGoodGroupPanel(true);//完全出来之后再显示下边的group
            foreach (var item in cards_show)//显示他们
            {
                DoCardScaleAndActive(item.cardVisual.gameObject, true);
            }
        }
        else//关闭卡堆
        {
            foreach (var item in cards_show)//关闭他们
            {
                DoCardScaleAndActive(item.cardVisual.gameObject, false);
            }
            goodCardGroupPanel.ShowGoodGroupPanel(false);//先把下面的group消失
            await UniTask.Delay(TimeSpan.FromSeconds(.5));
            DoPopWindowScaleAndActive(PopWindow, false);
            goodCardShowPanel.SetActive(false);
        }
        await UniTask.Delay(TimeSpan.FromSeconds(.5));
        isShowGoodCard_TAG = false;
    }
    /// <summary>
    /// Holds the showcase cards created in Start; the deck cards live in
    /// CardList.Instance.goodcards.
    /// </summary>
    private readonly List<Card> cards_show = new List<Card>();
    private void DoCardScaleAndActive(GameObject card_, bool isActive)
    {
        // Opening grows the card from 0 to 1.2 and then settles it at 1. Closing swells it to 1.1,
        // shrinks it to 0, and only then deactivates it. Each takes 0.4 s.
        if (isActive)
        {
            card_.transform.localScale = Vector3.zero;
            card_.SetActive(true);
            card_.transform.DOScale(1.2f, 0.2f).OnComplete(() =>
            {
                card_.transform.DOScale(1f, 0.2f);
            });
        }
        else
        {
            card_.transform.DOScale(1.1f, 0.2f).OnComplete(() =>
            {
                card_.transform.DOScale(0f, 0.2f).OnComplete(() =>
                {
                    card_.SetActive(false);
                });
            });
        }
    }
    private void DoPopWindowScaleAndActive(GameObject popWindow, bool isActive)
    {
        if (isActive)
        {
            // The scale bounce starts only after the 0.5 s slide to (500, 100). Closing only
            // slides the window to x 2000 and leaves it active.
            popWindow.transform.GetComponent<RectTransform>().DOAnchorPos(new Vector2(500, 100), 0.5f).OnComplete(() =>
            {
                popWindow.transform.DOScale(1.1f, 0.2f).OnComplete(() =>
                {
                    popWindow.transform.DOScale(1f, 0.2f);
                });
            });
        }
        else
        {
            popWindow.transform.GetComponent<RectTransform>().DOAnchorPos(new Vector2(2000, 100), 0.5f);
        }
    }
    private void BeginDrag(Card card)
    {
        selectedCard = card;
    }

    private void EndDrag(Card card)//滑动，目前没用
    {
        if (selectedCard == null)
        {
            return;
        }
        // A selected card returns to its raised selection offset, any other card to its origin.
        selectedCard.transform.DOLocalMove(selectedCard.Selected ? new Vector3(0, selectedCard.selectionOffset, 0) : Vector3.zero, tweenCardReturn).SetEase(Ease.OutBack);
        selectedCard = null;
    }
    private async void CardPointerEnter(Card card)
    {
        hoveredCard = card;
        await ShowGoodCard(hoveredCard);
    }
    private async void CardPointerExit(Card card)
    {
        hoveredCard = null;
        // With a null card ShowGoodCard does nothing, so the last shown texts stay after the
        // pointer leaves.
        await ShowGoodCard(hoveredCard);
    }
    void OnCardSelectionChanged(Card card)
    {
        //给延迟的方法
        StartCoroutine(Refresh_ItcanbeSelect());
    }
    /// <summary>
    /// Waits one frame before clearing itcanbeSelect on every deck card.
    /// </summary>
    internal static IEnumerator Refresh_ItcanbeSelect()
    {
        yield return null;
        foreach (var c in CardList.Instance.goodcards)
        {
            c.itcanbeSelect = false;
        }
    }
    /// <summary>
    /// 展示食谱卡
    /// </summary>
    public async UniTask ShowGoodCard(Card card, bool isCardDeckShow = true, float price_percent = 1f, bool isfreecard = false, float time = 0.2f)
    {
        // Hover calls use the default true and are ignored while the panel is closed. Callers that
        // pass false can show text at any time.
        if (isCardDeckShow && !isShowGoodCard)
        {
            return; // 如果不是显示牌堆即是显示按钮的时候调用ShowGoodCard
        }
        if (card)
        {
            var goodcard = card.addCardType.goodCard;
            var show_name = cardshow.transform.Find("Show1");
            var show_description = cardshow.transform.Find("Show2");
            var show_cost = cardshow.transform.Find("Show3");
            var name = goodcard.GetCardName();
            // The level shows as 2 for a levelled card, otherwise 1.
            var description = goodcard.GetDescription() + "等级:" + (goodcard.GetLevelUp() ? 2 : 1);
            // A free card shows only the free label with no price. Otherwise a percent of 1 adds
            // no label, 0.75 adds the discount label and any other value adds the clearance label,
            // followed by the truncated price: a price of 30 at 0.75 gives (int)22.5 = 22.
            var cost = (isfreecard ? "免费" : ((price_percent == 1 ? "" : price_percent == 0.75 ? "打折" : "清仓")) + "售价:" +
                $"{(int)(goodcard.GetPrice() * price_percent)}");

            var tasks = new List<UniTask>();
            // The three fades run in parallel. Each text is the first TextMeshProUGUI under Show1,
            // Show2 or Show3.
            tasks.Add(ShowTextWithFadeInOnly(show_name.GetComponentsInChildren<TextMeshProUGUI>()[0], name, time));
            tasks.Add(ShowTextWithFadeInOnly(show_description.GetComponentsInChildren<TextMeshProUGUI>()[0], description, time));
            tasks.Add(ShowTextWithFadeInOnly(show_cost.GetComponentsInChildren<TextMeshProUGUI>()[0], cost, time));
            await UniTask.WhenAll(tasks);
        }
    }
    private async UniTask ShowTextWithFadeInOnly(
    TMP_Text textComponent,
    string message,
    float duration = 0.4f,
    CancellationToken ct = default)
    {
        if (textComponent == null)
        {
            return;
        }
        // Adds a CanvasGroup the first time, and later calls reuse it.
        var cg = textComponent.TryGetComponent<CanvasGroup>(out CanvasGroup canvas) ? canvas : textComponent.gameObject.AddComponent<CanvasGroup>();
        textComponent.text = message;
        // Alpha is set to 0 before the fade so the new text does not flash at full opacity.
        cg.alpha = 0f;
        // Keeps the fade between 0.05 and 1 s; the default 0.2 stays as it is, and 2 becomes 1.
        float validDuration = Mathf.Clamp(duration, 0.05f, 1f);
        await DoFade(cg, 0f, 1f, validDuration, ct);
    }
    private async UniTask DoFade(CanvasGroup cg, float from, float to, float duration, CancellationToken ct)
    {
        await UniTask.Create(async (token) =>
        {

            var alphaTween = cg
                .DOFade(to, duration)
                .From(from)
                .SetEase(Ease.OutQuad);
            // Checks once per frame until the tween is done, killed elsewhere, or the token is
            // cancelled. The default token never cancels.
            while (alphaTween.IsActive() && !alphaTween.IsComplete() && !token.IsCancellationRequested)
            {
                await UniTask.Yield();
            }
            // On cancel, the tween is killed so it stops changing alpha, and the cancellation is
            // raised to the awaiting caller.
            if (token.IsCancellationRequested)
            {
                alphaTween.Kill();
                throw new OperationCanceledException(token);
            }
        }, ct);
    }
}
