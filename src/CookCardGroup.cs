/*
 * Keeps the player's row of cook cards and the shared list CardList.Instance.cookGroupcards in
 * step with the UI. Refresh_Card adopts a new card: it wires the card's pointer, drag and
 * selection events to this component, adds it to the list and updates the count shown by
 * CookCardDeck. While a card is dragged, Update calls SwapPre every frame, which trades slots with
 * a passed neighbour and re-sorts the list by slot index. Selection changes are handled one frame
 * later to show the abandon button and lock selection. GetCookAndFoodCard builds the scoring
 * sequence from the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class CookCardGroup : MonoBehaviour
{
    private static CookCardGroup _instance;
    /// <summary>
    /// Found with FindObjectOfType on first access and cached after that.
    /// </summary>
    public static CookCardGroup Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CookCardGroup>();
            }
            return _instance;
        }
    }
    #region Card Select

    [SerializeField] private Card selectedCard;

    /// <summary>
    /// Set on pointer enter and cleared on exit; it is passed to CookCardDeck.ShowCookCard.
    /// </summary>
    [SerializeReference] private Card hoveredCard;
    [Header("Card Settings")]
    public int MAXCardCount = 5;
    [SerializeField] private GameObject cookCardAbandonButton;
    private const int MAXSelectCardCount = 1;
    /// <summary>
    /// Duration in seconds of the tween that brings a dropped card back into its slot.
    /// </summary>
    private const float tweenCardReturn = 2f;

    /// <summary>
    /// Incremented per adopted card, so each card is named with a distinct increasing number.
    /// </summary>
    int cardNameCount;
    private RectTransform rect;
    #endregion
    #region Swap

    /// <summary>
    /// True only inside Swap while parents are exchanged; Update skips SwapPre while it is set.
    /// </summary>
    private bool isCrossing = false;
    #endregion

    #region MonoBehaviour

    private void Start()
    {
        rect = GetComponent<RectTransform>();
        cookCardAbandonButton.SetActive(false);
    }

    private void Update()
    {
        // The second argument makes SwapPre return at once when no card is being dragged.
        SwapPre(CardList.Instance.cookGroupcards, isCrossing || selectedCard == null);
    }
    /// <summary>
    /// Level 0, 1 and 2 give caps of 5, 6 and 7. Any other value leaves the cap unchanged, but the
    /// count display is still refreshed.
    /// </summary>
    public static void GOOD_CARD_STAFFS(int LevelUp = 0)
    {
        CookCardGroup _cards = Instance;
        Debug.Log("CookCardGroup GOOD_CARD_STAFFS");
        switch (LevelUp)
        {
            case 0:
                _cards.MAXCardCount = 5;
                break;
            case 1:
                _cards.MAXCardCount = 6;
                break;
            case 2:
                _cards.MAXCardCount = 7;
                break;
            default: break;
        }
        CookCardDeck.Instance.SetCookNum(CardList.Instance.cookGroupcards.Count, _cards.MAXCardCount);
    }

    #endregion

    #region API

    /// <summary>
    /// For each food card it appends the food card, then every cook card whose AddCookCard accepts
    /// it. After that it appends each cook card whose AddCookCardScore accepts the book card.
    /// isFCScard is parallel: -1 for food cards, 0 for cook cards in the first part, 1 for
    /// book-triggered ones. Example: food F1 and F2, cook C1 matching F1 and C2 matching the book
    /// gives F1, C1, F2, C2 with markers -1, 0, -1, 1. A cook card can appear several times.
    /// </summary>
    public List<Card> GetCookAndFoodCard(List<Card> foodcardsToScore, BookCard bookcard, out int[] isFCScard)
    {
        List<Card> cards = new List<Card>();
        int num = 0;
        for (int i = 0; i < foodcardsToScore.Count; i++)
        {
            cards.Add(foodcardsToScore[i]);
            num++;
            for (int k = 0; k < CardList.Instance.cookGroupcards.Count; k++)
            {
                if (CardList.Instance.cookGroupcards[k].addCardType.cookCard.AddCookCard(foodcardsToScore[i].addCardType.foodCard))
                {
                    cards.Add(CardList.Instance.cookGroupcards[k]);
                    num++;
                }
            }
        }
        for (int i = 0; i < CardList.Instance.cookGroupcards.Count; i++)
        {
            if (CardList.Instance.cookGroupcards[i].addCardType.cookCard.AddCookCardScore(bookcard))
            {
                cards.Add(CardList.Instance.cookGroupcards[i]);
            }
        }
        isFCScard = new int[cards.Count];
        for (int i = 0; i < cards.Count; i++)
        {
            // num counts the entries of the food-driven first part, so any index past it belongs
            // to the book part.
            if (i < num)
            {
                isFCScard[i] = cards[i].addCardType.cardType == AddCardType.CardType.isFoodCard ? -1 : 0;
            }
            else
            {
                isFCScard[i] = 1;
            }
        }
        return cards;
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

        // A selected card returns to its slot raised by selectionOffset, and an unselected one
        // returns to the slot origin.
        selectedCard.transform.DOLocalMove(selectedCard.Selected ? new Vector3(0, selectedCard.selectionOffset, 0) : Vector3.zero, tweenCardReturn).SetEase(Ease.OutBack);
        // The width grows by one unit and then shrinks back, so the final size is unchanged.
        rect.sizeDelta += Vector2.right;
        rect.sizeDelta -= Vector2.right;

        selectedCard = null;
    }

    #region Hover

    private async void CardPointerEnter(Card card)
    {
        hoveredCard = card;
        await CookCardDeck.Instance.ShowCookCard(hoveredCard, false, 1f, false, 0.2f);
    }

    private async void CardPointerExit(Card card)
    {
        hoveredCard = null;
        // Passing null lets CookCardDeck clear the hover display.
        await CookCardDeck.Instance.ShowCookCard(hoveredCard, false, 1f, false, 0.2f);
    }
    #endregion

    #region Selection Handling

    private void OnCardSelectionChanged(Card card)
    {
        StartCoroutine(EnsureUpdateSelectionStatus());
    }
    /// <summary>
    /// The count is taken after the yield, one frame later. Any selected card shows the abandon
    /// button and sets itcanbeSelect false on every card, the selected one included. With none
    /// selected, all cards become selectable.
    /// </summary>
    private IEnumerator EnsureUpdateSelectionStatus()
    {
        yield return null;
        var selectedCount = CardList.Instance.cookGroupcards.Where(c => c.Selected).ToList().Count;
        cookCardAbandonButton.SetActive(selectedCount > 0);
        foreach (var item in CardList.Instance.cookGroupcards)
        {
            item.itcanbeSelect = selectedCount < 1;
        }
    }
    #endregion

    #endregion
    #region Refresh Card
    /// <summary>
    /// A null slot is logged and ignored. The card is looked up among cardsolt's children, and the
    /// wiring starts after a delay of time seconds.
    /// </summary>
    public async UniTask Refresh_Card(Card cardsolt, Transform startTransform = null, float time = 0.1f)
    {
        if (cardsolt == null)
        {
            Debug.LogError("失败");
            return;
        }
        Card card = cardsolt.GetComponentInChildren<Card>();
        await UniTask.Delay(TimeSpan.FromSeconds(time));
        // The card's parent slot is moved under this group, not the card itself.
        card.transform.parent.transform.SetParent(transform);
        card.PointerEnterEvent.AddListener(CardPointerEnter);
        card.PointerExitEvent.AddListener(CardPointerExit);
        card.BeginDragEvent.AddListener(BeginDrag);
        card.EndDragEvent.AddListener(EndDrag);
        card.OnSelectedChanged += OnCardSelectionChanged;

        card.name = cardNameCount.ToString();
        cardNameCount++;
        await UniTask.Yield();
        card.Deselect();
        card.cardVisual.gameObject.SetActive(true);
        // The visual starts at startTransform, or at the world origin when none is given, then
        // pops to 1.2 and back to 1 over 0.4 s.
        card.cardVisual.transform.position = startTransform != null ? startTransform.transform.position : Vector3.zero;
        card.cardVisual.transform.DOScale(1.2f, 0.2f).OnComplete(() =>
        {
            card.cardVisual.transform.DOScale(1f, 0.2f);
        });
        // Called before the Add below; the coroutine's count runs a frame later, so it already
        // includes this card.
        OnCardSelectionChanged(card);
        CardList.Instance.cookGroupcards.Add(card);
        CookCardDeck.Instance.SetCookNum(CardList.Instance.cookGroupcards.Count, MAXCardCount);

        rect.sizeDelta += Vector2.right;
        rect.sizeDelta -= Vector2.right;
    }

    #endregion
    #region Button

    /// <summary>
    /// Only the first selected card is handled. Its GetPrice(true) value is credited, food cards
    /// are deselected, and CookCardDeck animates it away. It is then removed and the list is saved.
    /// The selection update is queued before removal and runs a frame later, so it counts only the
    /// remaining cards.
    /// </summary>
    public void Button_Abandon_CookCard()
    {
        for (int _index = 0; _index < CardList.Instance.cookGroupcards.Count; _index++)
        {
            if (CardList.Instance.cookGroupcards[_index].Selected)
            {
                AudioManager.GetInstance().Play(AudioName.CookCardDelate);
                GoodCardMoney.Instance.Money_Add(CardList.Instance.cookGroupcards[_index].addCardType.cookCard.GetPrice(true), 1f);
                CardList.Instance.cardBoss.IsDrunkman(true, false);
                foreach (Card card in CardList.Instance.foodGroupcards)
                {
                    card.Deselect();
                }
                CookCardDeck.Instance.Abandon_Card(CardList.Instance.cookGroupcards[_index], CookCardDeck.Instance.transform, rect);
                OnCardSelectionChanged(CardList.Instance.cookGroupcards[_index]);
                CardList.Instance.cookGroupcards.Remove(CardList.Instance.cookGroupcards[_index]);
                CookCardDeck.Instance.SetCookNum(CardList.Instance.cookGroupcards.Count, MAXCardCount);
                CardList.Instance.SaveCard();
                return;
            }
        }
    }
    #endregion
    #region Swap

    /// <summary>
    /// A neighbour is crossed when the dragged card's x position and slot index disagree. Example:
    /// the dragged card is in slot 1 at x=300 and a neighbour is in slot 2 at x=250; position &gt;
    /// nextPosition with index &lt; nextIndex triggers a swap. At most one swap happens per frame.
    /// Then the list is sorted by slot index so list order matches on-screen order.
    /// </summary>
    private void SwapPre(List<Card> cards, bool _return)
    {
        if (_return)
            return;

        float position = selectedCard.transform.position.x;
        int index = selectedCard.ParentIndex();

        for (int i = 0; i < cards.Count; i++)
        {
            if (cards[i] == selectedCard) continue;

            float nextPosition = cards[i].transform.position.x;
            int nextIndex = cards[i].ParentIndex();

            if ((position > nextPosition && index < nextIndex) || (position < nextPosition && index > nextIndex))
            {
                Swap(CardList.Instance.cookGroupcards, i);
                break;
            }
        }

        cards.Sort((Card a, Card b) => { return a.ParentIndex().CompareTo(b.ParentIndex()); });
    }


    /// <summary>
    /// The crossed card snaps into the dragged card's old slot, raised if selected. The dragged
    /// card only changes parent and keeps its current position, so it goes on following the
    /// pointer.
    /// </summary>
    private void Swap(List<Card> cards, int index)
    {
        isCrossing = true;

        Transform focusedParent = selectedCard.transform.parent;
        Transform crossedParent = cards[index].transform.parent;

        cards[index].transform.SetParent(focusedParent);
        cards[index].transform.localPosition = cards[index].Selected ? new Vector3(0, cards[index].selectionOffset, 0) : Vector3.zero;
        selectedCard.transform.SetParent(crossedParent);
        isCrossing = false;

        if (cards[index].cardVisual == null)
            return;

        // The crossed card's visual is told -1 when it ended up to the right of the dragged card,
        // otherwise 1.
        bool swapIsRight = cards[index].ParentIndex() > selectedCard.ParentIndex();
        cards[index].cardVisual.Swap(swapIsRight ? -1 : 1);

        // Updated to reflect the new transform for 'that' visual swap
        foreach (Card c in cards)
            c.cardVisual.UpdateIndex();
    }
    #endregion
}
