/*
 * Keeps a separate panel of good cards. Refresh_Card moves a card's slot under the panel after a
 * delay, wires the card's pointer, drag and selection events to this class, and appends it to
 * CardList's goodGroupcards. ShowGoodGroupPanel then animates every listed card in or out.
 * Hovering forwards the card to GoodCardDeck for display, ending a drag springs the dragged card
 * back toward its slot, and any selection change locks every listed card against selection.
 * selectedCard is the state linking BeginDrag to EndDrag.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using DG.Tweening;


public class GoodCardGroup : MonoBehaviour
{
    private static GoodCardGroup _instance;
    /// <summary>
    /// Looked up in the scene on first access and cached; while none exists it stays null and the
    /// search repeats on each access.
    /// </summary>
    public static GoodCardGroup Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<GoodCardGroup>();
            return _instance;
        }
    }

    [SerializeField]
    private Card selectedCard;
    [SerializeReference]
    private Card hoveredCard;

    [SerializeField]
    private GameObject GoodGroupPanel;//好牌组面板

    // Time taken for card to return to slot after dragging
    private const float tweenCardReturn = 2f;

    //卡名字计数
    private int cardNameCount;

    private RectTransform rect;

    void Start()
    {
        rect=GoodGroupPanel.GetComponent<RectTransform>();
        // The panel starts hidden, and ShowGoodGroupPanel(true) is what opens it.
        GoodGroupPanel.SetActive(false);
    }

    /// <summary>
    /// 弹出一个面板，显示所有的好牌
    /// </summary>
    /// <param name="isShowGoodCard"></param>
    public void ShowGoodGroupPanel(bool isShowGoodCard)
    {
        // Showing: each card's visual is activated, pops to 1.2x in 0.2s, then settles back to 1x
        // in another 0.2s.
        if (isShowGoodCard == true)
        {
            GoodGroupPanel.SetActive(true);
            foreach (Card card in CardList.Instance.goodGroupcards)
            {
                card.cardVisual.gameObject.SetActive(true);
                card.cardVisual.transform.DOScale(1.2f, 0.2f).OnComplete(() =>
                {
                    card.cardVisual.transform.DOScale(1f, 0.2f);
                });
            }
        }
        else//消失
        {
            // Hiding: each card grows to 1.2x, shrinks to 0 and is deactivated. completeCount
            // counts finished cards, and the panel closes when it reaches hideCount; for example,
            // three cards close it on the third callback, about 0.4s in.
            int completeCount = 0;
            int hideCount = CardList.Instance.goodGroupcards.Count;

            // With no cards, no tween callback would ever fire, so the panel is closed here
            // directly.
            if (CardList.Instance.goodGroupcards.Count==0)//如果没好牌，就直接关闭
            {
                GoodGroupPanel.SetActive(false);
            }

            foreach (Card card in CardList.Instance.goodGroupcards)
            {
                card.cardVisual.transform.DOScale(1.2f, 0.2f).OnComplete(() =>
                {
                    card.cardVisual.transform.DOScale(0, 0.2f).OnComplete(() =>//放大后完全消失
                    {
                        card.cardVisual.gameObject.SetActive(false);
                        completeCount++;
                        // Compares against the count when the hide began, so a card added
                        // mid-animation does not keep the panel open.
                        if (completeCount == hideCount)
                        {
                            GoodGroupPanel.SetActive(false);
                        }
                    });
                });
            }
        }
    }


    //在动画延时后，更新牌组和状态
    public async UniTask Refresh_Card(Card cardsolt,float time=0.1f)
    {
        if (cardsolt == null)
        {
            return;
        }
        //在delay时间后，运行refresh逻辑
        await UniTask.Delay(System.TimeSpan.FromSeconds(time));

        // GetComponentInChildren checks cardsolt's own object first, so a Card on the slot itself
        // is returned.
        Card card = cardsolt.GetComponentInChildren<Card>();

        // Reparents the card's parent (its slot) rather than the card, so the slot travels with it
        // into the panel.
        card.transform.parent.transform.SetParent(GoodGroupPanel.transform);
        // 由于工厂生成的卡片没有事件订阅，这里手动添加
        card.PointerEnterEvent.AddListener(CardPointerEnter);
        card.PointerExitEvent.AddListener(CardPointerExit);
        card.BeginDragEvent.AddListener(BeginDrag);
        card.EndDragEvent.AddListener(EndDrag);
        // Each call adds these handlers again, so a card passed in twice receives every event
        // twice.
        card.OnSelectedChanged += OnCardSelectionChanged;

        // Names are sequential per instance: the first card becomes "0", the next "1".
        card.name = cardNameCount.ToString();
        ++cardNameCount;

        //先等一帧
        await UniTask.Yield();
        // 取消卡牌的当前选择状态（退出选牌模式）
        card.Deselect();
        //更改位置
        card.cardVisual.transform.position = GoodGroupPanel.transform.position;

        // The card is listed only after the frame wait and position change, so ShowGoodGroupPanel
        // never sees it half-set-up.
        CardList.Instance.goodGroupcards.Add(card);
        
        //关闭卡牌是否能被选中
        OnCardSelectionChanged(card);


        // Grows the width by one unit and shrinks it back, so sizeDelta ends as it was but is
        // assigned twice.
        rect.sizeDelta += Vector2.right;
        rect.sizeDelta -= Vector2.right;
    }

    private void BeginDrag(Card card)
    {
            selectedCard = card;
    }
    
    private void EndDrag(Card card)//松开卡牌
    {
        // The card argument is not used; the card recorded by BeginDrag is the one returned, and
        // with none recorded nothing moves.
        if (selectedCard == null)
        {
            return;
        }

        // Tween card returning to slot
        selectedCard.transform.DOLocalMove(
            selectedCard.Selected ? new Vector3(0, selectedCard.selectionOffset, 0) : Vector3.zero, tweenCardReturn
        ).SetEase(Ease.OutBack);

        rect.sizeDelta += Vector2.right;
        rect.sizeDelta -= Vector2.right;

        // Cleared so that a later EndDrag without a new BeginDrag does nothing.
        selectedCard = null;
    }

    /// <summary>
    /// Being async void, the event invoking this cannot await ShowGoodCard.
    /// </summary>
    private async void CardPointerEnter(Card card)
    {
        hoveredCard = card;

        //将card移到中间的位置进行显示
        await GoodCardDeck.Instance.ShowGoodCard(hoveredCard, false, 1f, false, 0.2f);
    }

    private async void CardPointerExit(Card card)
    {
        hoveredCard = null;

        //将card返回卡组位置进行显示（延长回到原地的时间）
        await GoodCardDeck.Instance.ShowGoodCard(null, false, 1f, false, 0.2f);
    }

   

    /// <summary>
    /// Ignores which card changed: every card in goodGroupcards, including one just added, gets
    /// itcanbeSelect set to false.
    /// </summary>
    private void OnCardSelectionChanged(Card card)
    {
        foreach (Card c in CardList.Instance.goodGroupcards)
        {
            c.itcanbeSelect = false;
        }
    }
}
