/*
 * Holds the pile of food (ingredient) cards in CardList.Instance.foodcards and the panels that
 * describe them. Start creates a popup window and one display card per base and level-up type in
 * the recipe panel, then fills the pile with randomly typed base cards parented under this deck.
 * GetCard draws from the pile by type or through Random, which both move the chosen card to the
 * end first. ShowFoodCard toggles the recipe panel with staged tweens. Its overload that takes a
 * card fills three text labels with fade-ins while the panel is open. The Set methods write
 * counters, a timer and the next-card sprite to the UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FoodCardDeck : MonoBehaviour
{
    /// <summary>
    /// Found with FindObjectOfType on first access and cached in _instance.
    /// </summary>
    public static FoodCardDeck Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<FoodCardDeck>();
            }
            return _instance;
        }
    }
    #region Card Select

    [SerializeField] private Card selectedCard;

    [SerializeReference] private Card hoveredCard;
    [SerializeField] GameObject CardSoltPrefab;
    [SerializeField] private GameObject PopWindowPrefab;
    [SerializeField] private GameObject foodCardShowPanel;
    [SerializeField] private GameObject cardshow;
    private GameObject PopWindow;
    [Header("卡牌数量")]
    [SerializeField] private FoodCard[] cardtypes;
    [SerializeField] private FoodCard[] cardtypesLevelUp;

    [SerializeField] TextMeshProUGUI GroupNumText;
    [SerializeField] TextMeshProUGUI ScoreText;
    [SerializeField] TextMeshProUGUI GiveUpText;
    [SerializeField] TextMeshProUGUI timerText;
    [SerializeField] UnityEngine.UI.Image nextFoodCardImage;
    private const float tweenCardReturn = 2f;
    int cardNameCount;
    [Header("打开食谱")]
    public bool isShowFoodCard;
    private static FoodCardDeck _instance;
    /// <summary>
    /// Busy flag that makes ShowFoodCard ignore calls while a toggle animation is running.
    /// </summary>
    private bool isShowFoodCard_TAG;
    /// <summary>
    /// Display cards built in Start for the recipe panel; they are kept apart from the draw pile.
    /// </summary>
    private readonly List<Card> cards_show = new List<Card>();
    #endregion
    #region MonoBehaviour

    /// <summary>
    /// The popup goes under the parent's sibling named after the parent plus "Show", placed first
    /// among its children. Cards are created one at a time, each awaited in turn. foodCardShowPanel
    /// needs one child per base and level-up type.
    /// </summary>
    private async void Start()
    {
        PopWindow = Instantiate(PopWindowPrefab, transform.parent.transform.Find(transform.parent.name + "Show"));
        PopWindow.transform.SetSiblingIndex(0);
        for (int i = 0; i < cardtypes.Length + cardtypesLevelUp.Length; i++)
        {
            // Indices past the base types map into the level-up types. With 3 base and 2 level-up
            // types, i=3 picks cardtypesLevelUp[0] and i=4 picks cardtypesLevelUp[1].
            await CreateFoodCard(i < cardtypes.Length ? cardtypes[i] : cardtypesLevelUp[i - cardtypes.Length], cards_show, foodCardShowPanel.transform.GetChild(i));
        }
        for (int i = 0; i < CardList.Instance.FoodCardCount; i++)
        {
            // Pile cards use UnityEngine.Random, not the seeded generator that GetCard uses.
            await CreateFoodCard(cardtypes[UnityEngine.Random.Range(0, cardtypes.Length)], CardList.Instance.foodcards, transform);
        }
        foodCardShowPanel.SetActive(false);
    }

    #endregion
    #region 创建食谱卡牌
    /// <summary>
    /// Each card gets its own new AddCardType. Only cards whose parent is not this deck, the
    /// display cards, get event wiring from Refresh_Card. They are then parked at the deck's
    /// position at zero scale until ShowFoodCard pops them in. Pile cards receive no listeners.
    /// </summary>
    private async Task CreateFoodCard(FoodCard foodcard, List<Card> cards, Transform parent = null)
    {
        GameObject instantiate = Instantiate(CardSoltPrefab, parent);
        Card card = instantiate.transform.GetChild(0).gameObject.GetComponent<Card>();
        card.addCardType = ScriptableObject.CreateInstance<AddCardType>();
        await UniTask.Yield();
        card.addCardType.cardType = AddCardType.CardType.isFoodCard;
        card.addCardType.foodCard = foodcard;
        await UniTask.Yield();
        card.cardVisual.cardImage.sprite = card.addCardType.foodCard.GetCardSprite();
        cards.Add(card);
        if (parent != transform)
        {
            await Refresh_Card(card, parent);
            card.cardVisual.transform.position = transform.position;
            card.cardVisual.transform.localScale = Vector3.zero;
        }
    }
    private async UniTask Refresh_Card(Card card, Transform parent = null)
    {
        await UniTask.Yield();
        if (card == null)
            return;
        // The slot is already under parent from Instantiate; this repeats that parenting after the
        // frame wait.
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

    #endregion
    #region API
    /// <summary>
    /// With isAdd the current count is read from the text before '/'. Unparsable text counts as 0,
    /// then value is added and the result clamped to 0..max. Example: text "3/5", value 4, max 5
    /// gives 7, clamped to "5/5". A negative value lowers the count.
    /// </summary>
    public void SetGroupNum(int value, int max, bool isAdd = false)
    {
        int _num;
        if (isAdd)
        {
            if (!int.TryParse(GroupNumText.text.Split('/')[0], out _num))
            {
                _num = 0;
            }
            _num += value;
            _num = Math.Clamp(_num, 0, max);
        }
        else
        {
            _num = Math.Clamp(value, 0, max);
        }

        GroupNumText.text = string.Format("{0}/{1}", _num, max);
    }
    public void SetScoreNum(int num, int max = 5)
    {
        ScoreText.text = num.ToString() + "/" + max.ToString();
    }
    public void SetGiveUpNum(int num, int max = 5)
    {
        GiveUpText.text = num.ToString() + "/" + max.ToString();
    }
    /// <summary>
    /// The sprite is assigned one frame after the call.
    /// </summary>
    public async UniTask SetNextCardImage(Sprite sprite)
    {
        await UniTask.Yield();
        nextFoodCardImage.sprite = sprite;
    }
    public void SetTimer(int num)
    {
        timerText.text = num.ToString();
    }
    /// <summary>
    /// Passing a foodCard draws a matching type. When none matches, nothing is drawn and null is
    /// returned. On an empty pile it logs and returns null.
    /// </summary>
    public Card GetCard(FoodCard foodCard = null)
    {
        if (CardList.Instance.foodcards.Count > 0)
        {
            // When no card matches, FindCard gives null, and Remove(null) leaves the pile
            // untouched.
            Card card = foodCard ? FindCard(CardList.Instance.foodcards, foodCard) : Random(CardList.Instance.foodcards);
            CardList.Instance.foodcards.Remove(card);
            return card;
        }
        else
        {
            if (CardList.Instance)
            {
                Debug.LogError("CardList.Instance无法找到失败");
            }
            Debug.LogError("无法找到失败");
            return null;
        }
    }

    #endregion
    #region Private Function
    /// <summary>
    /// Only cardType is compared. The first match is swapped with the last card, so the card that
    /// was last moves to index i.
    /// </summary>
    private Card FindCard(List<Card> cards, FoodCard foodCard)
    {
        for (int i = 0; i < cards.Count; i++)
        {
            if (cards[i].addCardType.foodCard.cardType == foodCard.cardType)
            {
                (cards[cards.Count - 1], cards[i]) = (cards[i], cards[cards.Count - 1]);
                return cards[cards.Count - 1];
            }
        }
        // No card of that kind: nothing is drawn.
        return null;
    }
    /// <summary>
    /// If the last card is a level-up type, it is returned without a random pick. LevelUpCard
    /// appends to the end, so a freshly levelled card is drawn next. Otherwise the index depends
    /// only on the seed from GetSeed and the pile size.
    /// </summary>
    private Card Random(List<Card> cards)
    {
        if (cards.Count == 0)
            return null;
        if (cards[cards.Count - 1].addCardType.foodCard.GetLevelUp())
            return cards[cards.Count - 1];
        int index = new System.Random(CardList.Instance.GetSeed()).Next(cards.Count);
        (cards[cards.Count - 1], cards[index]) = (cards[index], cards[cards.Count - 1]);
        return cards[cards.Count - 1];
    }
    #endregion
    #region 升级

    /// <summary>
    /// Looks for the first level-up type whose cardType matches the card and appends one new card
    /// of that type to the pile. If no level-up type matches, nothing is added.
    /// </summary>
    public async UniTask LevelUpCard(Card card)
    {
        for (int i = 0; i < cardtypesLevelUp.Length; i++)
        {
            if (card.addCardType.foodCard.cardType == cardtypesLevelUp[i].cardType)
            {
                await CreateFoodCard(cardtypesLevelUp[i], CardList.Instance.foodcards, transform);
                break;
            }
        }
    }

    #endregion
    #region FoodCard Show

    /// <summary>
    /// Closes the recipe panel only if it is open; ShowFoodCard itself toggles.
    /// </summary>
    public void DeShowFoodCard()
    {
        if (isShowFoodCard)
        {
            ShowFoodCard();
        }
    }
    /// <summary>
    /// Closes the book, cook, good-card and shop panels so only this one stays open.
    /// </summary>
    private void DeshowOther()
    {
        BookCardDeck.Instance.DeShowBookCard();
        CookCardDeck.Instance.DeShowCookCard();
        GoodCardDeck.Instance.DeShowGoodCard();
        GoodCardShop.Instance.DeShowCardShop();
    }
    /// <summary>
    /// Opening slides the window in, then pops the cards in after 0.5 s. Closing shrinks the cards,
    /// waits 0.5 s, slides the window out and hides the panel. A further 0.5 s passes before the
    /// busy flag clears. Calls made in that time are dropped, not queued.
    /// </summary>
    public async void ShowFoodCard()
    {
        if (isShowFoodCard_TAG)
            return;

        isShowFoodCard_TAG = true;
        isShowFoodCard = !isShowFoodCard;
        if (isShowFoodCard)
        {
            DeshowOther();
            AudioManager.GetInstance().Play(AudioName.AtherButton);
            foodCardShowPanel.SetActive(true);
            DoPopWindowScaleAndActive(PopWindow, true);
            await UniTask.Delay(TimeSpan.FromSeconds(0.5f));
            foreach (var item in cards_show)
            {
                DoCardScaleAndActive(item.cardVisual.gameObject, true);
            }
        }
        else
        {
            foreach (var item in cards_show)
            {
                DoCardScaleAndActive(item.cardVisual.gameObject, false);
            }
            await UniTask.Delay(TimeSpan.FromSeconds(0.5f));
            DoPopWindowScaleAndActive(PopWindow, false);
            foodCardShowPanel.SetActive(false);
        }
        await UniTask.Delay(TimeSpan.FromSeconds(0.5f));
        isShowFoodCard_TAG = false;
    }
    /// <summary>
    /// Both directions take 0.4 s, shorter than the 0.5 s wait in ShowFoodCard. So cards finish
    /// shrinking and deactivate before the window leaves.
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
                 card_.transform.DOScale(0, 0.2f).OnComplete(() =>
                  {
                      card_.SetActive(false);
                  });
             });
        }
    }
    /// <summary>
    /// Showing moves the anchor to (500, 100) over 0.5 s, then bounces the scale. Hiding only
    /// slides it to x=2000.
    /// </summary>
    private void DoPopWindowScaleAndActive(GameObject popWindow, bool isActive)
    {
        if (isActive)
        {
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
    #endregion

    #region Card Drag & Drop

    private void BeginDrag(Card card)
    {
        selectedCard = card;
    }

    private void EndDrag(Card card)
    {
        if (selectedCard == null)
            return;

        selectedCard.transform.DOLocalMove(selectedCard.Selected ? new Vector3(0, selectedCard.selectionOffset, 0) : Vector3.zero, tweenCardReturn).SetEase(Ease.OutBack);

        selectedCard = null;
    }

    #region Hover

    private async void CardPointerEnter(Card card)
    {
        hoveredCard = card;
        // isCardDeckShow is true, so hovering updates the labels only while the recipe panel is
        // open.
        await ShowFoodCard(hoveredCard, true, 0.2f);
    }

    private async void CardPointerExit(Card card)
    {
        hoveredCard = null;
        // A null card is ignored by ShowFoodCard, so the labels keep the last hovered card's text.
        await ShowFoodCard(hoveredCard, true, 0.2f);
    }
    #endregion

    #region Selection Handling

    private void OnCardSelectionChanged(Card card)
    {
        StartCoroutine(EnsureUpdateSelectionStatus());
    }
    private IEnumerator EnsureUpdateSelectionStatus()
    {
        // Every ingredient card is left unselectable no matter what was selected.
        yield return null;
        foreach (var item in CardList.Instance.foodcards)
        {
            item.itcanbeSelect = false;
        }
    }
    #endregion

    #endregion
    #region Refresh Card

    /// <summary>
    /// Each label is the first TextMeshPro under the Show1, Show2 and Show3 children of cardshow.
    /// The three fades run in parallel, and the method returns when all have finished.
    /// </summary>
    public async UniTask ShowFoodCard(Card card, bool isCardDeckShow = true, float time = 0.2f)
    {
        if (isCardDeckShow && !isShowFoodCard)
            return;
        if (card)
        {
            FoodCard foodtype = card.addCardType.foodCard;
            Transform ShowLabel1 = cardshow.transform.Find("Show1");
            Transform ShowLabel2 = cardshow.transform.Find("Show2");
            Transform ShowLabel3 = cardshow.transform.Find("Show3");
            string objName = foodtype.GetObjectName();
            string refreshTime = "刷新时间:" + foodtype.GetRefreshTime() + "min";
            string ScoreAddToPower = "得分+" + foodtype.GetScoreAdd() + "/倍率+" + foodtype.GetPowerAdd();
            List<UniTask> textUpdateTask = new()
            {
                ShowTextWithFadeInOnly(ShowLabel1.GetComponentsInChildren<TextMeshProUGUI>()[0], objName,time),
                ShowTextWithFadeInOnly(ShowLabel2.GetComponentsInChildren<TextMeshProUGUI>()[0], refreshTime,time),
                ShowTextWithFadeInOnly(ShowLabel3.GetComponentsInChildren<TextMeshProUGUI>()[0], ScoreAddToPower,time),
            };
            await UniTask.WhenAll(textUpdateTask);
        }
    }
    /// <summary>
    /// The text is set and alpha set to 0 before fading, so the new message never shows at full
    /// opacity from the start. The duration is clamped to 0.05..1 s; for example 0.2 stays 0.2 and
    /// 3 becomes 1.
    /// </summary>
    private async UniTask ShowTextWithFadeInOnly(TMP_Text textComponent, string message, float duration = 0.4f, System.Threading.CancellationToken ct = default)
    {
        if (textComponent == null) return;

        // 取得 CanvasGroup（沒有則補上）
        if (!textComponent.TryGetComponent<CanvasGroup>(out var cg))
            cg = textComponent.gameObject.AddComponent<CanvasGroup>();

        // 設定內容與初始狀態
        textComponent.text = message;
        cg.alpha = 0f;

        // 保底的時長
        float fadeDuration = Mathf.Clamp(duration, 0.05f, 1f);

        // 執行淡入
        await DoFade(cg, 0f, 1f, fadeDuration, ct);
    }
    private async UniTask DoFade(CanvasGroup cg, float from, float to, float duration, System.Threading.CancellationToken ct)
    {
        await UniTask.Create(async token =>
        {
            // From(from) forces the fade to start at 0 even if a previous fade left alpha
            // elsewhere.
            var alphaTween = cg.DOFade(to, duration).From(from).SetEase(Ease.OutQuad);
            // Polls each frame until the tween finishes or is killed somewhere else. Cancelling
            // ends the wait and kills the tween.
            while (alphaTween != null && alphaTween.IsActive() && !alphaTween.IsComplete() && !token.IsCancellationRequested)
            {
                await UniTask.Yield();
            }
            // Cancelling rethrows as OperationCanceledException to the awaiting caller. The
            // callers here pass the default token, which never cancels.
            if (token.IsCancellationRequested)
            {
                alphaTween?.Kill();
                throw new OperationCanceledException(token);
            }
        }, ct);
    }

    #endregion
}
