/*
 * Builds and runs the deck of cook cards. At start it fills a recipe panel with one card for each
 * base and level-up recipe, then puts base recipes into the live deck list held by
 * CardList.Instance.cookcards. GetCard draws either the card whose cardType matches a given recipe
 * or a seeded random card: the chosen card is swapped to the end of the list and removed. Using a
 * card marks it sold, hands it to CookCardGroup, and adds its level-up recipe to the deck if it is
 * not yet upgraded. ShowCookCard toggles the panel's animations behind a busy flag, and hovering a
 * card fades in its name, description and price.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using System.Linq;
using UnityEngine.UI;
using System.Collections.Generic; // ← List
using Cysharp.Threading.Tasks;
using System.Threading;
using System;
public class CookCardDeck : MonoBehaviour
{
    [SerializeField] private Card selectedCard; // 由组管理
    [SerializeReference] private Card hoveredCard;
    [SerializeField] private GameObject CardSoltPrefab; // 由组传入
    [SerializeField] private GameObject PopWindowPrefab; // 由组传入 弹窗
    [SerializeField] private GameObject cookCardShowPanel; // 由组传入 食谱panel,展示所有食谱
    [SerializeField] private GameObject cardshow; // 由组传入 食谱panel,展示食谱
    GameObject PopWindow; // 消息弹窗实例
    private readonly List<Card> cards_show = new List<Card>(); // 食谱panel,展示所有食谱
    private async void Start()
    {

        // The pop window goes under a sibling of this object, found by name as the parent's name
        // plus "Show".
        PopWindow = Instantiate(PopWindowPrefab, transform.parent.transform.Find(transform.parent.name + "Show"));
        // Moving it to index 0 makes it draw behind the other children of that container.
        PopWindow.transform.SetSiblingIndex(0);
        //食谱panel，同时生成 cookCardShow
        var length = cardtypes.Length + cardtypesLevelUp.Length;
        // Index i runs over base types first, then level-up types. For example, with 3 base and 2
        // level-up types, i=3 maps to cardtypesLevelUp[0]. Each card is placed in the i-th child
        // of the panel, so the panel needs at least that many children.
        for (int i = 0; i < length; i++) { await CreateCookCard(i < cardtypes.Length ? cardtypes[i] : cardtypesLevelUp[i - cardtypes.Length], cards_show, cookCardShowPanel.transform.GetChild(i)); }
        // Parent is this transform, so CreateCookCard skips Refresh_Card for these live deck
        // cards.
        for (int i = 0; i < cardtypes.Length; i++) { await CreateCookCard(cardtypes[i], CardList.Instance.cookcards, transform); }
        //食谱panel隐藏
        cookCardShowPanel.SetActive(false);
    }
    [Header("卡牌数量")]
    public CookCard[] cardtypes; // manager 提供
    public CookCard[] cardtypesLevelUp; // manager 提供
    [SerializeField] private TextMeshProUGUI CookNumText; // 显示买了的菜数量
    private const float tweenCardReturn = 2f;
    /// <summary>
    /// Instantiates a slot, takes the Card on its first child, gives it a fresh AddCardType, sets
    /// the recipe and sprite, and adds it to the list. Only cards placed under another parent are
    /// wired by Refresh_Card and then shrunk to zero scale at the deck's position. They stay
    /// invisible until DoCardScaleAndActive grows them.
    /// </summary>
    public async UniTask CreateCookCard(CookCard cardType, List<Card> cards, Transform parent)
    {
        {
            var CardSolt = Instantiate(CardSoltPrefab, parent);
            Card card = CardSolt.transform.GetChild(0).gameObject.GetComponent<Card>();
            card.addCardType = ScriptableObject.CreateInstance<AddCardType>();
            await UniTask.Yield();
            card.addCardType.cardType = AddCardType.CardType.isCookCard;
            card.addCardType.cookCard = cardType;
            // A frame passes between assigning the recipe and reading its sprite.
            await UniTask.Yield(); // 等待一帧，确保 cookCard 已经被赋值
            card.cardVisual.cardImage.sprite = card.addCardType.cookCard.GetCardSprite();
            cards.Add(card);
            if (parent != this.transform)
            {
                await Refresh_Card(card, parent);
                card.cardVisual.transform.position = transform.position;
                card.cardVisual.transform.localScale = Vector3.zero;
            }
        }
    }
    /// <summary>
    /// Each Refresh_Card call uses this counter as a card name and then increments it, so card
    /// names from this component do not repeat.
    /// </summary>
    int cardNameCount = 0;
    /// <summary>
    /// Waits a frame, then re-parents the card's slot rather than the card itself. It subscribes
    /// this deck's hover, drag and selection handlers and deselects the card.
    /// </summary>
    private async UniTask Refresh_Card(Card card, Transform parent = null)
    {
        await UniTask.Yield();
        if (card == null) return;
        card.transform.parent.transform.SetParent(parent);
        card.PointerEnterEvent.AddListener(CardPointerEnter);
        card.PointerExitEvent.AddListener(CardPointerExit);
        card.BeginDragEvent.AddListener(BeginDrag);
        card.EndDragEvent.AddListener(EndDrag);
        card.OnSelectedChanged += OnCardSelectionChanged;
        card.name = cardNameCount.ToString();
        card.Deselect();
        cardNameCount++;
    }

    /// <summary>
    /// Shakes the visual, marks the recipe sold and in use, and waits for CookCardGroup to move the
    /// card back. If the recipe is not upgraded, only the first level-up type with the same
    /// cardType is added to the deck.
    /// </summary>
    public async UniTask UseCook_Card(Card card, Transform starttransform, float time = 0.25f)
    {
        card.cardVisual.GetComponent<RectTransform>().DOShakePosition(time, 25f, 10, 90, false, true, ShakeRandomnessMode.Full); //震动
        card.addCardType.cookCard.SetIsSell(true);
        card.addCardType.cookCard.UseCookCard(true);
        await CookCardGroup.Instance.Refresh_Card(card, starttransform, 0.1f);
        if (!card.addCardType.cookCard.GetLevelUp()) //是否没有升级
        {
            for (int i = 0; i < cardtypesLevelUp.Length; i++)
            {
                if (card.addCardType.cookCard.cardType == cardtypesLevelUp[i].cardType)
                {
                    await CreateCookCard(cardtypesLevelUp[i], CardList.Instance.cookcards, transform);
                    break;
                }
            }
        }
    }
    //放盘子,用餐
    public void Abandon_Card(Card card, Transform starttransform, RectTransform rect)
    {
        // Grows the visual to 1.2, then shrinks it to 0, taking 0.2s for each step. Only after
        // both steps are the slot and visual moved to starttransform and hidden.
        card.cardVisual.transform.DOScale(1.2f, 0.2f).OnComplete(() =>
        {
            card.addCardType.cookCard.UseCookCard(false);
            // 消掉，先放大后缩小消失
            card.cardVisual.transform.DOScale(0f, 0.2f).OnComplete(() =>
            {
                card.transform.parent.transform.SetParent(starttransform);
                card.cardVisual.transform.SetParent(starttransform);
                card.cardVisual.gameObject.SetActive(false);
            });
        });
        // The card leaves the deck list at once, before either tween has finished.
        CardList.Instance.cookcards.Remove(card); // 从list移除
        //立刻刷新物体位置
        {
            // Widening by one unit and shrinking back makes the layout recompute now instead of
            // later.
            rect.sizeDelta = rect.sizeDelta + Vector2.right; // 手动刷新每次调解布局组件
            rect.sizeDelta = rect.sizeDelta - Vector2.right; // 复位每次调解布局组件
            OnCardSelectionChanged(card);
        }
    }
    public void SetCookNum(int num, int max)
    {
        // For example, num 2 and max 5 show "2/5".
        CookNumText.text = num + "/" + max;
    }
    //获得卡片 并 删除list
    public Card GetCard(CookCard cookCard = null)
    {
        // The chosen card is marked unsold and removed. An empty deck logs an error and returns
        // null.
        if (CardList.Instance.cookcards.Count > 0)
        {
            Card card = cookCard ? FindCard(CardList.Instance.cookcards, cookCard) : Random(CardList.Instance.cookcards);
            card.addCardType.cookCard.SetIsSell(false);
            CardList.Instance.cookcards.Remove(card);
            return card;
        }
        else
        {
            Debug.LogError("无法找到失败");
            return null;
        }
    }
    /// <summary>
    /// Marks the given recipe in use, then swaps the first card with the same cardType into the
    /// last slot. If that card can level up and is not upgraded yet, its level-up recipe is added
    /// to the deck. That call is not awaited, so it completes over later frames while this method
    /// returns.
    /// </summary>
    private Card FindCard(List<Card> cards, CookCard cookCard)
    {
        //先将对应的卡牌返回，然后在洗牌
        cookCard.UseCookCard(true);
        bool tag = false;
        for (int i = 0; i < cards.Count; i++)
        {
            if (cards[i].addCardType.cookCard.cardType == cookCard.cardType)
            {
                (cards[cards.Count - 1], cards[i]) = (cards[i], cards[cards.Count - 1]);
                tag = true;
                break;
            }
        }
        if (tag == true)
        {
            //是否可升级(有些牌没有升级版)
            if (cards[cards.Count - 1].addCardType.cookCard.GetCanLevelUp())
            {
                //是否已经升级了
                if (cards[cards.Count - 1].addCardType.cookCard.GetLevelUp())
                {
                    //已经升级，不应该执行这个
                    cards[cards.Count - 1].addCardType.cookCard.SetLevelUp();
                }
                else
                {
                    //没有升级就设置升级的标志
                    for (int i = 0; i < cardtypesLevelUp.Length; i++)
                    {
                        if (cards[cards.Count - 1].addCardType.cookCard.cardType == cardtypesLevelUp[i].cardType)
                        {
                            CreateCookCard(cardtypesLevelUp[i], CardList.Instance.cookcards, transform);
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            // With no match, the current last card is returned unchanged.
            Debug.LogError("无法找到卡牌,所以New了一个请注意");
            return cards[cards.Count - 1];
        }
        return cards[cards.Count - 1];
    }
    private Card Random(List<Card> cards)
    {
        if (cards.Count == 0)
        {
            return null;
        }
        // A new System.Random seeded from CardList is created on each call, so the pick depends
        // only on that seed and the list count.
        int index = new System.Random(CardList.Instance.GetSeed()).Next(cards.Count);//获得一个随机序列，随机发牌
        (cards[index], cards[cards.Count - 1]) = (cards[cards.Count - 1], cards[index]);//交换数据,取最后一个
        return cards[cards.Count - 1];
    }
    [Header("打开食谱")]
    public bool isShowCookCard = false; // 页面是否已经打开
    // 是否已经突出菜单1 ：只要有一个菜在执行动画就不能进行下一个菜 （否则会有bug）
    #region Instance
    private static CookCardDeck _instance;
    public static CookCardDeck Instance
    {
        get
        {
            // The reference is looked up with FindObjectOfType on first access, and again whenever
            // the cached one is null.
            if (_instance == null) { _instance = FindObjectOfType<CookCardDeck>(); }
            return _instance;
        }
    }
    #endregion
    /// <summary>
    /// Busy flag: while it is true, ShowCookCard ignores further toggles.
    /// </summary>
    bool isShowCookCard_TAG = false; // 是否已经执行了动画1
    public void DeShowCookCard()
    {
        // Toggling only while open makes this a close-only call.
        if (isShowCookCard) { ShowCookCard(); }
    }
    private void DeshowOther()
    {
        // Opening this panel closes the other four panels through their singletons.
        BookCardDeck.Instance.DeShowBookCard();
        FoodCardDeck.Instance.DeShowFoodCard();
        GoodCardDeck.Instance.DeShowGoodCard();
        GoodCardShop.Instance.DeShowCardShop();
    }
    /// <summary>
    /// Flips the open state and animates. On open, the pop window slides in first and the cards
    /// scale in after 0.5s. On close, the cards shrink first and the window slides out after 0.5s.
    /// A final 0.5s wait keeps the busy flag set for about one second in all.
    /// </summary>
    public async void ShowCookCard()
    {
        if (isShowCookCard_TAG) { return; }
        isShowCookCard_TAG = true; // 当前执行动画
        isShowCookCard = !isShowCookCard; // 顶部栏菜单是否已经打开
        if (isShowCookCard) //是否打开菜单
        {
            DeshowOther(); // 如果本页面打开，其他页面收起
            AudioManager.GetInstance().Play(AudioName.AtherButton); // 播放音效
            cookCardShowPanel.SetActive(true); // 打开页面
            DoPopWindowScaleAndActive(PopWindow, true); // 先移动大物体1
            await UniTask.Delay(TimeSpan.FromSeconds(0.5)); // 等待上一个动画执行完毕1
            foreach (Card card in cards_show) { DoCardScaleAndActive(card.cardVisual.gameObject, true); }// 再移动子物体1
        }
        else
        {
            foreach (Card card in cards_show) { DoCardScaleAndActive(card.cardVisual.gameObject, false); }
            await UniTask.Delay(TimeSpan.FromSeconds(0.5)); // 等待上一个动画执行完毕1
            DoPopWindowScaleAndActive(PopWindow, false);
            cookCardShowPanel.SetActive(false); // 关闭页1
        }
        await UniTask.Delay(TimeSpan.FromSeconds(0.5)); // 等待上一个动画执行完毕1
        isShowCookCard_TAG = false;
    }
    /// <summary>
    /// Showing scales from 0 to 1.2 and then settles at 1. Hiding grows to 1.1, shrinks to 0, and
    /// deactivates the object only after that tween ends.
    /// </summary>
    private void DoCardScaleAndActive(GameObject card_, bool isActive)
    {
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
            // Slides to anchored position (500, 100) over 0.5s, then gives a short 1.1 scale bump.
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
            // Hiding only slides the window off to x 2000; it stays active.
            popWindow.transform.GetComponent<RectTransform>().DOAnchorPos(new Vector2(2000, 100), 0.5f);
        }
    }
    private void BeginDrag(Card card)
    {
        selectedCard = card;
    }
    private void EndDrag(Card card)
    {
        if (selectedCard == null) { return; }
        // A selected card returns to its selectionOffset height and an unselected one to its
        // origin, over tweenCardReturn seconds (2) with an OutBack ease.
        selectedCard.transform.DOLocalMove(selectedCard.Selected ? new Vector3(0, selectedCard.selectionOffset, 0) : Vector3.zero, tweenCardReturn).SetEase(Ease.OutBack);
        selectedCard = null;
    }
    private async void CardPointerEnter(Card card)
    {
        hoveredCard = card;
        await ShowCookCard(hoveredCard);
    }
    private async void CardPointerExit(Card card)
    {
        hoveredCard = null;
        // Passing null leaves the shown text as it was, because ShowCookCard does nothing for a
        // null card.
        await ShowCookCard(hoveredCard);
    }
    private void OnCardSelectionChanged(Card card)
    {
        // The coroutine waits one frame, then sets itcanbeSelect to false on every card in the
        // deck.
        StartCoroutine(Refresh_ItcanbeSelect()); // 启动协程刷新当前卡牌的状态
    }
    internal static IEnumerator Refresh_ItcanbeSelect()
    {
        yield return null;
        foreach (var change_card in CardList.Instance.cookcards)
        {
            change_card.itcanbeSelect = false; // 可以被选上为默认值,点击一张后 当前能被打出的卡片更新
        }
    }
    public async UniTask ShowCookCard(Card card, bool isCardDeckShow = true, float price_percent = 1f, bool isfreecard = false, float time = 0.2f)// 展示食谱内容
    {
        // Deck hovers only update the text while the panel is open. Calls with isCardDeckShow
        // false always go through.
        if (isCardDeckShow && !isShowCookCard) { return; }
        if (card)
        {
            var cook = card.addCardType.cookCard; // 获得卡片
            var show1 = cardshow.transform.Find("Show1"); // 名称框
            var show2 = cardshow.transform.Find("Show2"); // 文字框，描述
            var show3 = cardshow.transform.Find("Show3"); // 文字框，价格
            var str_show1 = cook.objectName;
            var str_show2 = cook.GetDescription();
            // A sold card shows "出售" and unsold cards show "售价:", each preceded by "打折" at 0.75,
            // "清仓" at any other percent other than 1, or nothing at 1. Free unsold cards show only
            // "免费". For example, price 45 at 0.75 for an unsold card gives (int)33.75 = 33, so
            // "打折售价:33".
            var str_show3 = cook.GetIsSell() ?
            (price_percent == 1f ?
                "" : (price_percent == 0.75f ?
                    "打折" : "清仓")) + "出售" + ((int)(cook.GetPrice(cook.GetIsSell()) * price_percent)).ToString()
            : (isfreecard ?
                "免费" : (price_percent == 1f ?
                    "" : (price_percent == 0.75f ?
                        "打折" : "清仓")) + "售价:" + ((int)(cook.GetPrice(cook.GetIsSell()) * price_percent)).ToString());

            // 并行启动三个动画，开始淡入
            var tasks = new List<UniTask>
            {
                ShowTextWithFadeInOnly(show1.GetComponentsInChildren<TextMeshProUGUI>()[0],str_show1,time),
                ShowTextWithFadeInOnly(show2.GetComponentsInChildren<TextMeshProUGUI>()[0],str_show2,time),
                ShowTextWithFadeInOnly(show3.GetComponentsInChildren<TextMeshProUGUI>()[0],str_show3,time)
            };
            // The three fades run in parallel, and this awaits the slowest.
            await UniTask.WhenAll(tasks);
        }
    }
    /// <summary>
    /// Adds a CanvasGroup if the text has none, sets the text, and fades alpha from 0 to 1. The
    /// duration is clamped to 0.05–1s, so 0.2 stays 0.2 and 3 becomes 1.
    /// </summary>
    private async UniTask ShowTextWithFadeInOnly(TMP_Text textComponent, string message, float duration = 0.4f, CancellationToken ct = default)
    {
        if (textComponent == null) return;

        if (!textComponent.TryGetComponent<CanvasGroup>(out var cg))
            cg = textComponent.gameObject.AddComponent<CanvasGroup>();

        textComponent.text = message;

        cg.alpha = 0f; // 初始透明
        float fadeDuration = Mathf.Clamp(duration, 0.05f, 1.0f);

        // 直接淡入，无销毁等待
        await DoFade(cg, 0f, 1f, fadeDuration, ct);
    }
    private async UniTask DoFade(CanvasGroup cg, float from, float to, float duration, CancellationToken ct)
    {
        await UniTask.Create(async token =>
        {
            // From(from, true) sets the start alpha explicitly before tweening to the target.
            var alphaTween = cg.DOFade(to, duration).From(from, true).SetEase(Ease.OutQuad);

            // 等待动画完成，轮询 + 取消支持
            while (alphaTween.IsActive() && !alphaTween.IsComplete() && !token.IsCancellationRequested)
            {
                // Polls once per frame until the tween ends, is killed, or cancellation is
                // requested.
                await UniTask.Yield();
            }

            if (token.IsCancellationRequested)
            {
                alphaTween.Kill();
                // On cancellation the tween is killed first, so alpha stops where it was before
                // the exception propagates.
                throw new OperationCanceledException(token);
            }
        }, ct);
    }

}
