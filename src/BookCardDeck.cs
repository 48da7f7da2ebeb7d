using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;
using Cysharp.Threading.Tasks;

// 食谱牌堆
/// <summary>
/// Recipe deck: a show panel of every recipe, the pile the shop deals recipe cards from
/// (CardList.Instance.bookcards), and the rules that tell which recipe a set of food cards makes.
/// A recipe is the largest number of food cards of one kind, 1 to 5; its level lives in the save.
/// </summary>
public class BookCardDeck : MonoBehaviour
{
    [SerializeField] private GameObject CardSoltPrefab;
    [SerializeField] private GameObject PopWindowPrefab;

    [SerializeField] private GameObject bookCardShowPanel;
    [SerializeField] private GameObject cardshow;

    private GameObject PopWindow;
    [Header("卡牌数量")]
    // One per recipe, One to Five.
    [SerializeField] BookCard[] cardtypes;

    private int cardNameCount;
    [Header("打开食谱")]
    public bool isShowBookCard = false;

    private static BookCardDeck _instance;
    public static BookCardDeck Instance{get{
        if(_instance == null){
            _instance = FindObjectOfType<BookCardDeck>();
        }

        return _instance;
    }}

    #region MonoBehaviour

    private async void Start()
    {
        // Like the other decks: the popup goes under the parent's "<parent name>Show" child.
        PopWindow = Instantiate(PopWindowPrefab, transform.parent.transform.Find(transform.parent.name + "Show"));
        PopWindow.transform.SetSiblingIndex(0);
        // One show card per recipe, card i under child i of the show panel.
        for (int i = 0; i < cardtypes.Length; i++)
        {
            await CreateBookCard(cardtypes[i], cards_show, bookCardShowPanel.transform.GetChild(i));
        }
        // The pile holds one card of each recipe; a bought card comes back to it.
        for (int i = 0; i < cardtypes.Length; i++)
        {
            await CreateBookCard(cardtypes[i], CardList.Instance.bookcards, transform);
        }
        bookCardShowPanel.SetActive(false);
    }

    #endregion

    #region 创建食谱卡牌

    /// <summary>
    /// 实例化Card类. Cards parented to this deck are hidden stock; any other parent makes a show
    /// card with listeners, shrunk at the deck until the panel opens.
    /// </summary>
    public async UniTask CreateBookCard(BookCard bookcard, List<Card> cards, Transform parent = null)
    {
        GameObject cardslot = Instantiate(CardSoltPrefab, parent);
        Card card = cardslot.transform.GetChild(0).gameObject.GetComponent<Card>();
        card.addCardType = ScriptableObject.CreateInstance<AddCardType>();
        // Two frames: the card makes its visual in its Start.
        await UniTask.Yield();
        card.addCardType.cardType = AddCardType.CardType.isBookCard;
        card.addCardType.bookCard = bookcard;

        await UniTask.Yield();
        card.cardVisual.cardImage.sprite = card.addCardType.bookCard.GetCardSprite();
        cards.Add(card);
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
        await UniTask.Yield();
        if (card == null)
        {
            return;
        }
        card.transform.parent.transform.SetParent(parent);
        //让它注册到BookCardDeck上: a show card is only read, not picked
        card.PointerEnterEvent.AddListener(CardPointerEnter);
        card.itcanbeSelect = false;

        card.name = cardNameCount + "";
        card.Deselect();
        cardNameCount++;
    }

    #endregion

    #region API

    /// <summary>
    /// 使用食谱卡: a bought recipe card raises that recipe's level in the save, then goes back
    /// (hidden) into the pile so it can be dealt and bought again.
    /// </summary>
    public async UniTask UseBook_Card(Card bookCardObj, float time = 0.25f)
    {
        if (bookCardObj == null)
        {
            return;
        }
        Card card = bookCardObj.GetComponentInChildren<Card>();
        card.cardVisual.gameObject.SetActive(true);
        card.cardVisual.GetComponent<RectTransform>().DOShakePosition(time, 25);
        await UniTask.Delay(TimeSpan.FromSeconds(time));
        CardList.Instance.cardSave.AddBookLevel(card.addCardType.bookCard.cardType);
        // Out of the shop row (so closing the shop does not give it back a second time) and into
        // the pile.
        card.Deselect();
        card.transform.parent.transform.SetParent(transform);
        card.cardVisual.gameObject.SetActive(false);
        CardList.Instance.bookcards.Add(card);
    }

    /// <summary>
    /// 返回一张食谱卡, of the given recipe if there is one, else a random one; null when the pile is
    /// empty.
    /// </summary>
    public Card GetCard(BookCard bookCard = null)
    {
        if (CardList.Instance.bookcards.Count > 0)
        {
            Card card = bookCard ? FindCard(CardList.Instance.bookcards, bookCard) : Random(CardList.Instance.bookcards);
            CardList.Instance.bookcards.Remove(card);
            return card;
        }
        return null;
    }

    /// <summary>
    /// 食谱: the largest number of food cards of one kind among the cards (1..5), None for none.
    /// </summary>
    public BookCard.BookCardType GetCardType(List<Card> cards)
    {
        int most = 0;
        foreach (var count in CountKinds(cards, out _))
        {
            most = Mathf.Max(most, count);
        }
        most = Mathf.Min(most, (int)BookCard.BookCardType.Five);
        return (BookCard.BookCardType)most;
    }

    /// <summary>
    /// The cards that make the recipe: those of the most common food kind (on a tie the kind seen
    /// first), in their order, and the recipe's card.
    /// </summary>
    public List<Card> GetListCard(List<Card> cards, out BookCard bookCard)
    {
        List<int> counts = CountKinds(cards, out List<FoodCard.FoodCardType> kinds);
        List<Card> list = new List<Card>();
        bookCard = null;
        if (kinds.Count == 0)
        {
            return list;
        }
        int best = 0;
        for (int i = 1; i < counts.Count; i++)
        {
            if (counts[i] > counts[best])
            {
                best = i;
            }
        }
        foreach (Card card in cards)
        {
            if (IsFood(card) && card.addCardType.foodCard.cardType == kinds[best])
            {
                list.Add(card);
            }
        }
        bookCard = GetBookCard(GetCardType(cards));
        return list;
    }

    /// <summary>
    /// 记录食谱使用次数 in the save.
    /// </summary>
    public async UniTask BookCardCountUp(List<Card> cards)
    {
        var type = GetCardType(cards);
        if (type != BookCard.BookCardType.None)
        {
            CardList.Instance.cardSave.AddBookCount(type);
        }
        await UniTask.Yield();
    }

    /// <summary>
    /// True when the recipe is the save's most used one.
    /// </summary>
    public bool IsMostCardType(BookCard.BookCardType kind)
    {
        string most = CardList.Instance.cardSave.GetMostBookCardType(out int num);
        BookCard bookCard = GetBookCard(kind);
        return num > 0 && bookCard != null && bookCard.GetCardName() == most;
    }

    #endregion

    #region Private Function

    public BookCard GetBookCard(BookCard.BookCardType kind)
    {
        foreach (BookCard bookCard in cardtypes)
        {
            if (bookCard.cardType == kind)
            {
                return bookCard;
            }
        }
        return null;
    }

    private static bool IsFood(Card card)
    {
        return card != null && card.addCardType != null &&
               card.addCardType.cardType == AddCardType.CardType.isFoodCard && card.addCardType.foodCard != null;
    }

    // Counts per food kind, kinds in the order first seen.
    private static List<int> CountKinds(List<Card> cards, out List<FoodCard.FoodCardType> kinds)
    {
        kinds = new List<FoodCard.FoodCardType>();
        List<int> counts = new List<int>();
        if (cards == null)
        {
            return counts;
        }
        foreach (Card card in cards)
        {
            if (!IsFood(card))
            {
                continue;
            }
            int index = kinds.IndexOf(card.addCardType.foodCard.cardType);
            if (index < 0)
            {
                kinds.Add(card.addCardType.foodCard.cardType);
                counts.Add(1);
            }
            else
            {
                counts[index]++;
            }
        }
        return counts;
    }

    private Card FindCard(List<Card> cards, BookCard bookCard)//找指定的卡
    {
        for (int i = 0; i < cards.Count; i++)
        {
            if (cards[i].addCardType.bookCard.cardType == bookCard.cardType)
            {
                cards[cards.Count - 1] = (cards[i], cards[i] = cards[cards.Count - 1]).Item1;
                break;
            }
        }
        return cards[cards.Count - 1];
    }

    private Card Random(List<Card> cards)//随机一张卡
    {
        if (cards.Count == 0)
        {
            return null;
        }
        // Seeded per call like the other decks: the same seed and pile size give the same index.
        System.Random random = new System.Random(CardList.Instance.GetSeed());
        int randomcounts = random.Next(cards.Count);
        cards[cards.Count - 1] = (cards[randomcounts], cards[randomcounts] = cards[cards.Count - 1]).Item1;

        return cards[cards.Count - 1];
    }

    #endregion

    #region BookCard Show

    //写在点击菜单控制中
    public void DeShowBookCard()
    {
        if (isShowBookCard)
        {
            ShowBookCard();
        }
    }

    private void DeshowOther()
    {
        FoodCardDeck.Instance.DeShowFoodCard();
        CookCardDeck.Instance.DeShowCookCard();
        GoodCardDeck.Instance.DeShowGoodCard();
        GoodCardShop.Instance.DeShowCardShop();
    }

    private bool isShowBookCard_TAG = false;
    /// <summary>
    /// BookShowButton: opens or closes the recipe view (about one second locked either way) and
    /// closes the other views when opening.
    /// </summary>
    public async void ShowBookCard()
    {
        if (isShowBookCard_TAG)
        {
            return;
        }
        isShowBookCard_TAG = true;
        isShowBookCard = !isShowBookCard;

        if (isShowBookCard)//显示卡堆
        {
            DeshowOther();
            AudioManager.GetInstance().Play(AudioName.AtherButton);
            bookCardShowPanel.SetActive(true);
            PopWindow.GetComponent<RectTransform>().DOAnchorPos(new Vector2(500, 100), 0.5f);
            await UniTask.Delay(TimeSpan.FromSeconds(.5));
            foreach (var item in cards_show)//显示他们
            {
                item.cardVisual.gameObject.SetActive(true);
                item.cardVisual.transform.DOScale(1f, 0.2f);
            }
        }
        else//关闭卡堆
        {
            foreach (var item in cards_show)//关闭他们
            {
                item.cardVisual.transform.DOScale(0f, 0.2f);
            }
            await UniTask.Delay(TimeSpan.FromSeconds(.5));
            PopWindow.GetComponent<RectTransform>().DOAnchorPos(new Vector2(2000, 100), 0.5f);
            bookCardShowPanel.SetActive(false);
        }
        await UniTask.Delay(TimeSpan.FromSeconds(.5));
        isShowBookCard_TAG = false;
    }

    private readonly List<Card> cards_show = new List<Card>();

    #endregion

    #region Hover

    private async void CardPointerEnter(Card card)
    {
        await ShowBookCard(card);
    }

    #endregion

    #region 展示食谱卡

    /// <summary>
    /// 展示食谱卡: name, description with the recipe's level, and price into cardshow's Show1..Show3.
    /// From the deck view's hover (isCardDeckShow) only while the view is open; a null card leaves
    /// the texts as they are.
    /// </summary>
    public async UniTask ShowBookCard(Card card, bool isCardDeckShow = true, float price_percent = 1f, bool isfreecard = false, float time = 0.2f)
    {
        if (isCardDeckShow && !isShowBookCard)
        {
            return;
        }
        if (card)
        {
            var bookcard = card.addCardType.bookCard;
            var show_name = cardshow.transform.Find("Show1");
            var show_description = cardshow.transform.Find("Show2");
            var show_cost = cardshow.transform.Find("Show3");
            var name = bookcard.GetCardName();
            var description = bookcard.GetDescription() + " 等级:" + CardList.Instance.cardSave.GetBookLevel(bookcard.cardType);
            // Same price tags as the effect deck: 1 none, 0.75 discount, anything else clearance.
            var cost = (isfreecard ? "免费" : ((price_percent == 1 ? "" : price_percent == 0.75 ? "打折" : "清仓")) + "售价:" +
                $"{(int)(bookcard.GetPrice() * price_percent)}");

            show_name.GetComponentsInChildren<TextMeshProUGUI>()[0].text = name;
            show_description.GetComponentsInChildren<TextMeshProUGUI>()[0].text = description;
            show_cost.GetComponentsInChildren<TextMeshProUGUI>()[0].text = cost;
        }
        await UniTask.Yield();
    }

    #endregion
}
