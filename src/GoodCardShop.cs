/*
 * Runs a shop panel that slides in a pop-up window, shows refresh, submit-order and end-day
 * buttons, and fills three groups with offered cards drawn from the cook, good and book decks.
 * ShowCardShop toggles the panel open and closed. While open, the player selects one card and buys
 * it for money or for free under boss or discount flags, or pays a rising price to redraw a whole
 * group. The shared cards list and the per-group bought counters decide what is cleaned up and how
 * many slots are refilled on the next open. Busy flags stop toggles, refreshes and purchases from
 * overlapping while their awaited animations run, and static methods change refresh discounts,
 * purchase percentages and free refreshes through Instance.
 */
using UnityEngine;
using DG.Tweening;
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Threading;
using UnityEngine.Events;
using TMPro;
using System;

public class GoodCardShop : MonoBehaviour
{
    /// <summary>
    /// Lazily looks up the scene's component and caches it; while none exists the getter returns
    /// null and searches again on every access.
    /// </summary>
    public static GoodCardShop Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<GoodCardShop>();
            }
            return _instance;
        }
    }
    private static GoodCardShop _instance;

    /// <summary>
    /// Set by BeginDrag and cleared by EndDrag; null means no drag is in progress.
    /// </summary>
    [SerializeField] Card selectedCard;   // 拖拽的卡

    /// <summary>
    /// Set on pointer enter and cleared on pointer exit; only used to choose which card ShowCard
    /// describes.
    /// </summary>
    [SerializeReference] Card hoveredCard;      // 鼠标掠过的卡

    [Header("子物体")]
    [SerializeField] GameObject cookShopGroup;
    [SerializeField] GameObject goodShopGroup;
    [SerializeField] GameObject bookShopGroup;

    [Header("Card GoodCardMoney ")]

    [Header("Card CookCard ")]

    [Header("Card GoodCard ")]

    [Header("Card BookCard ")]

    [Header("Card FoodCard ")]

    [Header("滑动窗口")]
    [SerializeField] GameObject PopWindowPrefab;
    /// <summary>
    /// Scene instance created from PopWindowPrefab in Start; it is shown and hidden by moving its
    /// anchored position, not by deactivating it.
    /// </summary>
    GameObject PopWindow;

    [Header("Card Settings")]
    public List<Card> cards;
    /// <summary>
    /// Slot counts per group: opening the shop draws up to 2 book, 2 cook and 1 good card, and a
    /// paid or free refresh redraws exactly that many.
    /// </summary>
    const int MAXBookCardCount = 2;
    const int MAXCookCardCount = 2;
    const int MAXGoodCardCount = 1;
    /// <summary>
    /// Cards bought from each group since its last refresh; ShowCardShop fills only MAX minus this
    /// count, e.g. MAXBookCardCount 2 with one book bought gives one book draw on reopen, and only
    /// the refresh buttons reset it to 0.
    /// </summary>
    int UseBookCardCount;
    int UseGoodCardCount;
    int UseCookCardCount;
    /// <summary>
    /// Duration in seconds of the tween that returns a dragged card to its slot in EndDrag.
    /// </summary>
    const float tweenCardReturn = 2f;
    /// <summary>
    /// Raised for each card added by Refresh_Card and lowered for each card returned to its deck by
    /// ToClean_Card; its current value becomes the new card's name.
    /// </summary>
    int cardNameCount;

    /// <summary>
    /// Multiplier applied to every purchase price and passed to the detail panels; GOOD_CARD_BUYING
    /// sets 1, 0.75 or 0.5, and prices are truncated, so a price of 9 at 0.75 gives 6.75 and is
    /// charged as 6.
    /// </summary>
    [Header("Card Price")]
    float price_percent = 1;

    /// <summary>
    /// Its token is passed to every delay in this class, so cancelling it would end the awaiting
    /// toggle, refresh, purchase or clean-up sequence at its next delay.
    /// </summary>
    CancellationTokenSource cts;

    /// <summary>
    /// Cached in Start and only touched in EndDrag.
    /// </summary>
    RectTransform cookShopRect, bookShopRect;

    [Header("Button")]
    [SerializeField] GameObject button_Refresh_BookCard;
    [SerializeField] GameObject button_Refresh_CookCard;
    [SerializeField] GameObject button_Refresh_GoodCard;
    [SerializeField] GameObject button_UseCard_____Card;
    [SerializeField] GameObject button_Day_End_SaveCard;

    /// <summary>
    /// Labels fetched in Start from the buttons' children; refresh labels show either a price or a
    /// free-refresh text.
    /// </summary>
    TextMeshProUGUI button_Refresh_BookCard_Text;
    TextMeshProUGUI button_Refresh_CookCard_Text;
    TextMeshProUGUI button_Refresh_GoodCard_Text;
    TextMeshProUGUI button_UseCard_____Card_Text;
    TextMeshProUGUI button_Day_End_SaveCard_Text;

    [Header("ShopBButton")]
    [SerializeField] GameObject button_Shop;

    /// <summary>
    /// isShowCardShop holds whether the shop is open and flips on every toggle that gets past the
    /// busy check.
    /// </summary>
    [Header("GoodCard改变")]
    bool isShowCardShop;
    /// <summary>
    /// True only while a ShowCardShop toggle is running; IsShowCardShop reports this busy state,
    /// not whether the shop is open.
    /// </summary>
    bool isShowCardShop_TAG;

    /// <summary>
    /// Base refresh prices: 5 at start, then plus 1 after each paid refresh of that group. The
    /// charge is base minus price_Refreshdiscounts, e.g. base 5 with discount 2 costs 3, and the
    /// label then shows 6 - 2 = 4.
    /// </summary>
    int price_BookCardShopRefresh;
    int price_CookCardShopRefresh;
    int price_GoodCardShopRefresh;

    /// <summary>
    /// Amount subtracted from every refresh price; GOOD_CARD_UPDATE sets it to 0, 2 or 4.
    /// </summary>
    [Header("Refresh")]
    int price_Refreshdiscounts;
    /// <summary>
    /// When true at the moment the shop opens after a successful day, that opening grants one free
    /// refresh per group and then clears the flag.
    /// </summary>
    public bool isFreeRefreshAtFirst;
    public bool isFreeRefreshBookCard;
    public bool isFreeRefreshCookCard;
    public bool isFreeRefreshGoodCard;
    /// <summary>
    /// Lets a book card be taken for free when BookCardDeck reports its type as the most common
    /// type, checked after the plain free-book flag and before money.
    /// </summary>
    public bool isFreeMostBookCard;

    /// <summary>
    /// Boss-granted free purchases read from cardBoss in Start. A purchase does not clear them, so
    /// every purchase of that kind is free until the group is refreshed, which sets the flag to
    /// false.
    /// </summary>
    [Header("CardBoss_Free")]
    public bool isFreeBookCard;
    public bool isFreeCookCard;
    public bool isFreeGoodCard;

    public bool isOpenedShop;
    /// <summary>
    /// When false the shop shows only the end-day button, draws no cards and plays the failure
    /// sound instead of the success sound.
    /// </summary>
    [Header("GameOver")]
    public bool isSuccessfulDay = true;

    /// <summary>
    /// Guard for PlayAudio: once set, no further result sound is played.
    /// </summary>
    public bool playonce = false;

    /// <summary>
    /// Caches components and hides every shop button; labels are fetched while the buttons are
    /// still active because GetComponentInChildren without includeInactive skips inactive objects.
    /// </summary>
    void Start()
    {
        cts = new CancellationTokenSource();
        // Instantiated as a sibling of this object and moved to index 0, so it is drawn before,
        // and beneath, the other UI siblings.
        PopWindow = Instantiate(PopWindowPrefab, transform.parent);
        PopWindow.transform.SetSiblingIndex(0);
        cookShopRect = cookShopGroup.GetComponent<RectTransform>();
        bookShopRect = bookShopGroup.GetComponent<RectTransform>();

        // The shop button starts visible only under a shop boss, though ShowCardShop makes it
        // visible on every call.
        button_Shop.SetActive(CardList.Instance.cardBoss.IsShopBoss());

        isFreeBookCard = CardList.Instance.cardBoss.IsFreeBookCard();
        isFreeCookCard = CardList.Instance.cardBoss.IsFreeCookCard();
        isFreeGoodCard = CardList.Instance.cardBoss.IsFreeGoodCard();

        // Starting base prices for each group's refresh; GOOD_CARD_UPDATE and GOOD_CARD_BUYING
        // reset only the book price back to 5.
        price_BookCardShopRefresh = 5;
        price_CookCardShopRefresh = 5;
        price_GoodCardShopRefresh = 5;

        button_Refresh_BookCard_Text = button_Refresh_BookCard.GetComponentInChildren<TextMeshProUGUI>();
        button_Refresh_CookCard_Text = button_Refresh_CookCard.GetComponentInChildren<TextMeshProUGUI>();
        button_Refresh_GoodCard_Text = button_Refresh_GoodCard.GetComponentInChildren<TextMeshProUGUI>();
        button_UseCard_____Card_Text = button_UseCard_____Card.GetComponentInChildren<TextMeshProUGUI>();
        button_Day_End_SaveCard_Text = button_Day_End_SaveCard.GetComponentInChildren<TextMeshProUGUI>();

        button_Refresh_BookCard.SetActive(false);
        button_Refresh_CookCard.SetActive(false);
        button_Refresh_GoodCard.SetActive(false);
        button_UseCard_____Card.SetActive(false);
        button_Day_End_SaveCard.SetActive(false);

    }

    //--------------------------------------------------------------//

    public bool IsShowCardShop() {
        // True only during a toggle animation, so callers can tell the shop is busy.
        return isShowCardShop_TAG;
    }

    /// <summary>
    /// Because ShowCardShop toggles, calling it only while open guarantees this can close the shop
    /// but never open it.
    /// </summary>
    public void DeShowCardShop() {
        if (isShowCardShop) {
            ShowCardShop();
        }
    }

    /// <summary>
    /// Hides the detail panel of each of the four decks so none stays over the shop when it opens.
    /// </summary>
    void DeshowOther() {
        BookCardDeck.Instance.DeShowBookCard();
        CookCardDeck.Instance.DeShowCookCard();
        FoodCardDeck.Instance.DeShowFoodCard();
        GoodCardDeck.Instance.DeShowGoodCard();
    }

    /// <summary>
    /// Sets all four button guards at once, so refresh and submit buttons are ignored while the
    /// panel is opening or closing.
    /// </summary>
    void SetOtherTAG(bool tag) {
        isRefresh_BookCard_TAG = isRefresh_CookCard_TAG = isRefresh_GoodCard_TAG = isUseCard_TAG = tag;
    }

    /// <summary>
    /// Toggles the shop. Each call stops the day's boss music and plays the result sound, which
    /// PlayAudio limits to once. A call during a running toggle returns after that; otherwise the
    /// open state flips and the open or close sequence runs with 0.5 s waits matching the tween
    /// lengths, then the busy flags are cleared.
    /// </summary>
    public async void ShowCardShop()
    {
        isOpenedShop = true;
        if (isOpenedShop) {
            StopAudio();
            PlayAudio();
        }

        button_Shop.SetActive(true);
        // Re-entrancy guard: while a toggle is running, further calls do nothing beyond audio and
        // the shop button.
        if (isShowCardShop_TAG) {
            return;
        }
        isShowCardShop_TAG = true;
        SetOtherTAG(true);

        isShowCardShop = !isShowCardShop;

        if (isShowCardShop)
        {
            DeshowOther();
            AudioManager.GetInstance().Play(AudioName.AtherButton);
            // The stop flag on FoodCardGroup stays true while the shop is open and is set back to
            // false as the close branch starts.
            FoodCardGroup.Instance.isStopGame = true;

            DoPopWindowScaleAndActive(PopWindow, true);
            // Waits out the 0.5 s slide of the window before the buttons appear.
            await UniTask.Delay(TimeSpan.FromSeconds(0.5), DelayType.DeltaTime, PlayerLoopTiming.Update, cts.Token);

            if (isSuccessfulDay) {
                // The first free refresh is granted through COOK_CARD_SHOP(true), which also sets
                // isFreeRefreshAtFirst, so it is cleared only after that await; otherwise labels
                // show base minus discount, e.g. "$5" with no discount.
                if (isFreeRefreshAtFirst) {
                    await COOK_CARD_SHOP(true);
                    isFreeRefreshAtFirst = false;
                }
                else {
                    button_Refresh_BookCard_Text.text = "刷新食谱$" + (price_BookCardShopRefresh - price_Refreshdiscounts);
                    button_Refresh_CookCard_Text.text = "刷新员工$" + (price_CookCardShopRefresh - price_Refreshdiscounts);
                    button_Refresh_GoodCard_Text.text = "刷新效果$" + (price_GoodCardShopRefresh - price_Refreshdiscounts);
                }
                button_UseCard_____Card_Text.text = "提交订单";
                button_Day_End_SaveCard_Text.text = "结束今天";

                DoButtonScaleAndActive(button_Refresh_BookCard, true);
                DoButtonScaleAndActive(button_Refresh_CookCard, true);
                DoButtonScaleAndActive(button_Refresh_GoodCard, true);
                DoButtonScaleAndActive(button_UseCard_____Card, true);
                DoButtonScaleAndActive(button_Day_End_SaveCard, true);
                DoShopGroupActive(cookShopGroup, true);
                DoShopGroupActive(goodShopGroup, true);
                DoShopGroupActive(bookShopGroup, true);
            }
            else {
                button_Day_End_SaveCard_Text.text = "结束今天";
                DoButtonScaleAndActive(button_Day_End_SaveCard, true);
            }

            await UniTask.Delay(TimeSpan.FromSeconds(0.5), DelayType.DeltaTime, PlayerLoopTiming.Update, cts.Token);

            // Draw tasks are started together and awaited as a group, so each group's slots fill
            // concurrently; with nothing bought this draws 2 cook, 1 good and 2 book cards.
            if (isSuccessfulDay) {
                var tasks = new List<UniTask>();
                for (int i = 0; i < MAXCookCardCount - UseCookCardCount; i++) {
                    tasks.Add(Refresh_CookCard(CookCardDeck.Instance, cookShopGroup.transform));
                }
                for (int i = 0; i < MAXGoodCardCount - UseGoodCardCount; i++) {
                    tasks.Add(Refresh_GoodCard(GoodCardDeck.Instance, goodShopGroup.transform));
                }
                for (int i = 0; i < MAXBookCardCount - UseBookCardCount; i++) {
                    tasks.Add(Refresh_BookCard(BookCardDeck.Instance, bookShopGroup.transform));
                }
                await UniTask.WhenAll(tasks);
            }

        }
        else
        {
            FoodCardGroup.Instance.isStopGame = false;
            // Closing after a successful day recreates every card still on offer in its own deck,
            // then discards the shop copies; the three groups are handled concurrently.
            if (isSuccessfulDay) {
                var tasks = new List<UniTask>
                {
                    ToClean_Card(CookCardDeck.Instance.transform, cookShopGroup.transform, true),
                    ToClean_Card(GoodCardDeck.Instance.transform, goodShopGroup.transform, true),
                    ToClean_Card(BookCardDeck.Instance.transform, bookShopGroup.transform, true)
                };
                await UniTask.WhenAll(tasks);
            }
            await UniTask.Delay(TimeSpan.FromSeconds(0.5), DelayType.DeltaTime, PlayerLoopTiming.Update, cts.Token);

            if (isSuccessfulDay) {
                isFreeRefreshAtFirst = false;
                DoButtonScaleAndActive(button_Refresh_BookCard, false);
                DoButtonScaleAndActive(button_Refresh_CookCard, false);
                DoButtonScaleAndActive(button_Refresh_GoodCard, false);
                DoButtonScaleAndActive(button_UseCard_____Card, false);
                DoButtonScaleAndActive(button_Day_End_SaveCard, false);
                DoShopGroupActive(cookShopGroup, false);
                DoShopGroupActive(goodShopGroup, false);
                DoShopGroupActive(bookShopGroup, false);
            }
            else {
                DoButtonScaleAndActive(button_Day_End_SaveCard, false);
            }

            await UniTask.Delay(TimeSpan.FromSeconds(0.5), DelayType.DeltaTime, PlayerLoopTiming.Update, cts.Token);
            // The window slides away only after buttons and groups have had 0.5 s to shrink and
            // fade.
            DoPopWindowScaleAndActive(PopWindow, false);
        }
        await UniTask.Delay(TimeSpan.FromSeconds(0.5), DelayType.DeltaTime, PlayerLoopTiming.Update, cts.Token);
        // Released only after the final 0.5 s wait, so any toggle request during the whole
        // sequence was ignored rather than queued.
        isShowCardShop_TAG = false;
        SetOtherTAG(false);

    }

    //--------------------------------------------------------------//

    private void DoPopWindowScaleAndActive(GameObject popWindow, bool isActive)
    {
        // Showing slides the window to anchored position (500, 100) in 0.5 s, then pops the scale
        // to 1.1 and back to 1; hiding slides it to x 2000 and leaves it active and at its current
        // scale.
        if (isActive)
        {
            popWindow.transform.GetComponent<RectTransform>().DOAnchorPos(new Vector2(500, 100), 0.5f).OnComplete(() => {
                popWindow.transform.DOScale(1.1f, 0.2f).OnComplete(() => {
                    popWindow.transform.DOScale(1f, 0.2f);
                });
            });
        }
        else
        {
            popWindow.transform.GetComponent<RectTransform>().DOAnchorPos(new Vector2(2000, 100), 0.5f);
        }

    }
    /// <summary>
    /// The alpha is set to 0 before activation so the group fades in from transparent to 200/255;
    /// hiding deactivates the group only when its 0.4 s fade-out finishes.
    /// </summary>
    private void DoShopGroupActive(GameObject group, bool isActive)
    {
        if (isActive)
        {
            group.transform.GetComponent<Image>().color = new Color(150.0f / 255, 75.0f / 255, 150.0f / 255, 0);
            group.SetActive(true);
            group.transform.GetComponent<Image>().DOFade(200.0f / 255, 0.4f);
        }
        else
        {
            group.transform.GetComponent<Image>().DOFade(0, 0.4f).OnComplete(() => { group.SetActive(false); });
        }
    }

    /// <summary>
    /// Showing starts at scale 0, pops to 1.1 and settles at 1; hiding briefly grows to 1.1,
    /// shrinks to 0 and deactivates only after that 0.4 s sequence.
    /// </summary>
    private void DoButtonScaleAndActive(GameObject button, bool isActive)
    {
        if (isActive)
        {
            button.transform.localScale = Vector3.zero;
            button.SetActive(true);
            button.transform.DOScale(1.1f, 0.2f).OnComplete(() => { button.transform.DOScale(1f, 0.2f); });
        }
        else
        {

            button.transform.DOScale(1.1f, 0.2f).OnComplete(() => {
                button.transform.DOScale(0f, 0.2f).OnComplete(() => {
                    button.SetActive(false);
                });
            });
        }
    }

    //--------------------------------------------------------------//

    public static async UniTask GOOD_CARD_UPDATE(int LevelUp = 0)
    {
        // Sets the refresh discount for level 0, 1 or 2 (0, 2 or 4); any other level keeps the old
        // discount. The book base price is reset to 5 first, so level 2 shows book "$1", while a
        // cook base raised to 7 shows "$3".
        var instance = Instance;
        Debug.Log("GoodCardShop GOOD_CARD_UPDATE");

        instance.price_BookCardShopRefresh = 5;
        switch (LevelUp)
        {
            case 0:
                instance.price_Refreshdiscounts = 0;
                break;
            case 1:
                instance.price_Refreshdiscounts = 2;
                break;
            case 2:
                instance.price_Refreshdiscounts = 4;
                break;
        }

        var tasks = new List<UniTask>();
        tasks.Add(instance.ShowTextWithFadeInOnly(instance.button_Refresh_BookCard_Text, "刷新食谱$" + (instance.price_BookCardShopRefresh - instance.price_Refreshdiscounts)));
        tasks.Add(instance.ShowTextWithFadeInOnly(instance.button_Refresh_CookCard_Text, "刷新员工$" + (instance.price_CookCardShopRefresh - instance.price_Refreshdiscounts)));
        tasks.Add(instance.ShowTextWithFadeInOnly(instance.button_Refresh_GoodCard_Text, "刷新效果$" + (instance.price_GoodCardShopRefresh - instance.price_Refreshdiscounts)));

        await UniTask.WhenAll(tasks);
    }

    /// <summary>
    /// Sets the purchase multiplier for level 0, 1 or 2 (1, 0.75, 0.5), keeping the old one for
    /// other levels, and resets the book refresh base to 5 but updates no label.
    /// </summary>
    public static void GOOD_CARD_BUYING(int LevelUp = 0)
    {
        var instance = Instance;
        Debug.Log("GoodCardShop GOOD_CARD_BUYING");

        instance.price_BookCardShopRefresh = 5;
        switch (LevelUp)
        {
            case 0:
                instance.price_percent = 1;
                break;
            case 1:
                instance.price_percent = 0.75f;
                break;
            case 2:
                instance.price_percent = 0.5f;
                break;
        }
    }

    /// <summary>
    /// Always marks the first refresh as free for the next opening; with is_use it also grants one
    /// free refresh per group and shows the free text, and without it revokes those refreshes and
    /// restores price labels.
    /// </summary>
    public static async UniTask COOK_CARD_SHOP(bool is_use)
    {
        var instance = Instance;
        instance.isFreeRefreshAtFirst = true;
        if (is_use)
        {
            instance.isFreeRefreshBookCard = true;
            instance.isFreeRefreshCookCard = true;
            instance.isFreeRefreshGoodCard = true;
            
            var tasks = new List<UniTask>();
            tasks.Add(instance.ShowTextWithFadeInOnly(instance.button_Refresh_BookCard_Text, "刷新食谱免费1次"));
            tasks.Add(instance.ShowTextWithFadeInOnly(instance.button_Refresh_CookCard_Text, "刷新员工免费1次"));
            tasks.Add(instance.ShowTextWithFadeInOnly(instance.button_Refresh_GoodCard_Text, "刷新效果免费1次"));

            await UniTask.WhenAll(tasks); 
        }
        else
        {
            instance.isFreeRefreshBookCard = false;
            instance.isFreeRefreshCookCard = false;
            instance.isFreeRefreshGoodCard = false;

            var tasks = new List<UniTask>();
            tasks.Add(instance.ShowTextWithFadeInOnly(instance.button_Refresh_BookCard_Text, "刷新食谱$" + (instance.price_BookCardShopRefresh - instance.price_Refreshdiscounts)));
            tasks.Add(instance.ShowTextWithFadeInOnly(instance.button_Refresh_CookCard_Text, "刷新员工$" + (instance.price_CookCardShopRefresh - instance.price_Refreshdiscounts)));
            tasks.Add(instance.ShowTextWithFadeInOnly(instance.button_Refresh_GoodCard_Text, "刷新效果$" + (instance.price_GoodCardShopRefresh - instance.price_Refreshdiscounts)));
            
            await UniTask.WhenAll(tasks);
        }
    }

    //--------------------------------------------------------------//

    public async void Button_Exit_Card()
    {
        // Waits one frame before acting. The stop flag is set to true and then cleared by the
        // close branch of ShowCardShop; if the shop is not open, or a toggle is already running,
        // that branch does not run and the flag stays true.
        await UniTask.Yield();
        FoodCardGroup.Instance.isStopGame = true;
        DeShowCardShop();
    }

    /// <summary>
    /// Plain toggle with no open-state check, so it opens a closed shop and closes an open one.
    /// </summary>
    public void Button_Debug()
    {
        ShowCardShop();
    }

    /// <summary>
    /// Chooses the success or failure sound from isSuccessfulDay as it stands at the first call;
    /// later changes to that flag have no audio effect once playonce is set.
    /// </summary>
    void PlayAudio()
    {
        if (playonce == true) { return; }

        AudioManager.GetInstance().Play(isSuccessfulDay ? AudioName.Success : AudioName.Failure);
        playonce = true;
    }

    void StopAudio()
    {
        // The day count modulo 3 picks which boss track to stop, e.g. day 4 gives remainder 1 and
        // stops Boss2.
        switch (CardList.Instance.cardSave.GetDays() % 3)
        {
            case 0:
                AudioManager.GetInstance().Stop(AudioName.Boss1);
                break;
            case 1:
                AudioManager.GetInstance().Stop(AudioName.Boss2);
                break;
            case 2:
                AudioManager.GetInstance().Stop(AudioName.Boss3);
                break;
        }
    }

    //--------------------------------------------------------------//

    bool isRefresh_BookCard_TAG = false;
    /// <summary>
    /// Redraws the book group. It is refused while any refresh or purchase is running, including
    /// during a toggle through SetOtherTAG. A free refresh consumes its flag without raising the
    /// price; a paid one deducts base minus discount and raises the base by 1. The offered books
    /// are discarded without returning to the deck, then both slots are redrawn one after another.
    /// </summary>
    public async void Button_Refresh_BookCard()
    {
        // This shared guard is the same in every refresh and purchase button, so only one of them
        // can run at a time.
        if (isUseCard_TAG || isRefresh_BookCard_TAG || isRefresh_CookCard_TAG || isRefresh_GoodCard_TAG) { return; }
        isRefresh_BookCard_TAG = true;
        if (GoodCardMoney.Instance.Money_Enough(price_BookCardShopRefresh - price_Refreshdiscounts) || isFreeRefreshBookCard)
        {
            CardList.Instance.cardSave.AddDate(2);
            // Refreshing ends the boss's free book purchases for the rest of the session.
            isFreeBookCard = false;
            if (isFreeRefreshBookCard)
            {
                isFreeRefreshBookCard = false;
            }
            else
            {
                // Money_Use receives the cost negated, e.g. base 5 with discount 2 passes -3.
                await GoodCardMoney.Instance.Money_Use(-(price_BookCardShopRefresh - price_Refreshdiscounts));
                price_BookCardShopRefresh++;
            }
            await ShowTextWithFadeInOnly(button_Refresh_BookCard_Text, "刷新食谱$" + (price_BookCardShopRefresh - price_Refreshdiscounts));
            await ToClean_Card(BookCardDeck.Instance.transform, bookShopGroup.transform);

            // The counter is reset before drawing, so the next reopening fills all book slots
            // again.
            UseBookCardCount = 0;
            for (int i = 0; i < MAXBookCardCount; i++)
            {
                await Refresh_BookCard(BookCardDeck.Instance, bookShopGroup.transform);
            }
        }
        else
        {
            AudioManager.GetInstance().Play(AudioName.CookCardDelate);
        }
        isRefresh_BookCard_TAG = false;
    }

    bool isRefresh_CookCard_TAG = false;
    /// <summary>
    /// Same flow as the book refresh for the cook group: it ends the boss's free cook purchases,
    /// charges or consumes the free refresh, discards the offered cooks without returning them to
    /// the deck and draws both slots again in sequence.
    /// </summary>
    public async void Button_Refresh_CookCard()
    {
        if (isUseCard_TAG || isRefresh_BookCard_TAG || isRefresh_CookCard_TAG || isRefresh_GoodCard_TAG) { return; }
        isRefresh_CookCard_TAG = true;
        if (GoodCardMoney.Instance.Money_Enough(price_CookCardShopRefresh - price_Refreshdiscounts) || isFreeRefreshCookCard)
        {
            CardList.Instance.cardSave.AddDate(2);
            isFreeCookCard = false;
            if (isFreeRefreshCookCard)
            {
                isFreeRefreshCookCard = false;
            } 
            else
            {
                await GoodCardMoney.Instance.Money_Use(-(price_CookCardShopRefresh - price_Refreshdiscounts));
                price_CookCardShopRefresh++;
            }
            await ShowTextWithFadeInOnly(button_Refresh_CookCard_Text, "刷新员工$" + (price_CookCardShopRefresh - price_Refreshdiscounts));
            await ToClean_Card(CookCardDeck.Instance.transform, cookShopGroup.transform);

            UseCookCardCount = 0;
            for (int i = 0; i < MAXCookCardCount; i++)
            {
                await Refresh_CookCard(CookCardDeck.Instance, cookShopGroup.transform);
            }
        }
        else
        {
            AudioManager.GetInstance().Play(AudioName.CookCardDelate);
        }
        isRefresh_CookCard_TAG = false;
    }
    

    bool isRefresh_GoodCard_TAG = false;
    /// <summary>
    /// Same flow as the book refresh for the single good-card slot; the label written after a free
    /// refresh replaces the free-refresh text with the still unchanged price.
    /// </summary>
    public async void Button_Refresh_GoodCard()
    {
        if (isUseCard_TAG || isRefresh_BookCard_TAG || isRefresh_CookCard_TAG || isRefresh_GoodCard_TAG) { return; }
        isRefresh_GoodCard_TAG = true;
        if (GoodCardMoney.Instance.Money_Enough(price_GoodCardShopRefresh - price_Refreshdiscounts) || isFreeRefreshGoodCard)
        {
            CardList.Instance.cardSave.AddDate(2);
            isFreeGoodCard = false;
            if (isFreeRefreshGoodCard)
            {
                isFreeRefreshGoodCard = false;
            }
            else
            {
                await GoodCardMoney.Instance.Money_Use(-(price_GoodCardShopRefresh - price_Refreshdiscounts));
                price_GoodCardShopRefresh++;
            }
            await ShowTextWithFadeInOnly(button_Refresh_GoodCard_Text, "刷新效果$" + ( price_GoodCardShopRefresh - price_Refreshdiscounts));
            await ToClean_Card(GoodCardDeck.Instance.transform, goodShopGroup.transform);

            UseGoodCardCount = 0;
            for (int i = 0; i < MAXGoodCardCount; i++)
            {
                await Refresh_GoodCard(GoodCardDeck.Instance, goodShopGroup.transform);
            }
        }
        else
        {
            AudioManager.GetInstance().Play(AudioName.CookCardDelate);
        }
        isRefresh_GoodCard_TAG = false;
    }

    bool isUseCard_TAG = false;
    /// <summary>
    /// Submits the selected card; the cook group's transform is given as the start point for a
    /// bought cook card's animation.
    /// </summary>
    public async void Button_Use_Card()
    {
        if (isUseCard_TAG || isRefresh_BookCard_TAG || isRefresh_CookCard_TAG || isRefresh_GoodCard_TAG) { return; }
        isUseCard_TAG = true;
        await Use_Card(cookShopGroup.transform);
        isUseCard_TAG = false;

    }

    //--------------------------------------------------------------//

    public async UniTask Use_Card(Transform starttransform, float time = 0.25f)
    {
        // Buys at most one card: the first selected card whose rule succeeds is removed, counted,
        // saved and the method returns. Selected cards are collected into a separate list first
        // because purchases remove them from cards. Free rules are tried before money; an
        // unaffordable card plays the error sound and the next selected card is tried.
        await UniTask.Delay(TimeSpan.FromSeconds(time), DelayType.DeltaTime, PlayerLoopTiming.Update, cts.Token);

        List<Card> cardsToUse = new();

        foreach (Card card in cards) {
            if(card.Selected)
                cardsToUse.Add(card);
        }

        for (int i = 0; i < cardsToUse.Count; i++) {
            switch (cardsToUse[i].addCardType.cardType) {
                case AddCardType.CardType.isBookCard:
                    //rule 1
                    if (isFreeBookCard) {
                        // Each successful purchase calls AddDate(3), while each refresh calls
                        // AddDate(2).
                        CardList.Instance.cardSave.AddDate(3);
                        cards.Remove(cardsToUse[i]);
                        UseBookCardCount++;
                        AudioManager.GetInstance().Play(AudioName.Buying);
                        await BookCardDeck.Instance.UseBook_Card(cardsToUse[i]);
                        CardList.Instance.SaveCard();
                        return;
                    }
                    // rule 2
                    if (isFreeMostBookCard && BookCardDeck.Instance.IsMostCardType(cardsToUse[i].addCardType.bookCard.cardType)) {
                        CardList.Instance.cardSave.AddDate(3);
                        cards.Remove(cardsToUse[i]);
                        UseBookCardCount++;
                        AudioManager.GetInstance().Play(AudioName.Buying);
                        await BookCardDeck.Instance.UseBook_Card(cardsToUse[i]);
                        CardList.Instance.SaveCard();
                        return;
                    }
                    // rule 3
                    if (GoodCardMoney.Instance.Money_Enough((int)(cardsToUse[i].addCardType.bookCard.GetPrice() * price_percent))) {
                        CardList.Instance.cardSave.AddDate(3);
                        cards.Remove(cardsToUse[i]);
                        UseBookCardCount++;
                        await GoodCardMoney.Instance.Money_Use(-(int)(cardsToUse[i].addCardType.bookCard.GetPrice() * price_percent));
                        AudioManager.GetInstance().Play(AudioName.Buying);
                        await BookCardDeck.Instance.UseBook_Card(cardsToUse[i]);
                        CardList.Instance.SaveCard();
                        return;
                    }
                    else {
                        AudioManager.GetInstance().Play(AudioName.CookCardDelate);
                    }
                    break;
                case AddCardType.CardType.isCookCard:
                    // rule 1
                    if (isFreeCookCard) {
                        CardList.Instance.cardSave.AddDate(3);
                        cards.Remove(cardsToUse[i]);
                        UseCookCardCount++;
                        AudioManager.GetInstance().Play(AudioName.Buying);
                        await CookCardDeck.Instance.UseCook_Card(cardsToUse[i], starttransform);
                        CardList.Instance.SaveCard();
                        return;
                    }
                    // rule 2
                    if (GoodCardMoney.Instance.Money_Enough((int)(cardsToUse[i].addCardType.cookCard.GetPrice(false) * price_percent))) {
                        CardList.Instance.cardSave.AddDate(3);
                        cards.Remove(cardsToUse[i]);
                        UseCookCardCount++;
                        AudioManager.GetInstance().Play(AudioName.Buying);
                        await GoodCardMoney.Instance.Money_Use(-(int)(cardsToUse[i].addCardType.cookCard.GetPrice(false) * price_percent));
                        await CookCardDeck.Instance.UseCook_Card(cardsToUse[i], starttransform);
                        CardList.Instance.SaveCard();
                        return;
                    }
                    else {
                        AudioManager.GetInstance().Play(AudioName.CookCardDelate);
                    }
                    break;
                case AddCardType.CardType.isGoodCard:
                    // rule 1
                    if (isFreeGoodCard) {
                        CardList.Instance.cardSave.AddDate(3);
                        cards.Remove(cardsToUse[i]);
                        UseGoodCardCount++;
                        AudioManager.GetInstance().Play(AudioName.Buying);
                        await GoodCardDeck.Instance.UseGood_Card(cardsToUse[i]);
                        CardList.Instance.SaveCard();
                        return;
                    }
                    // rule 2
                    if (GoodCardMoney.Instance.Money_Enough((int)(cardsToUse[i].addCardType.goodCard.GetPrice() * price_percent))) {
                        CardList.Instance.cardSave.AddDate(3);
                        cards.Remove(cardsToUse[i]);
                        UseGoodCardCount++;
                        AudioManager.GetInstance().Play(AudioName.Buying);
                        await GoodCardMoney.Instance.Money_Use(-(int)(cardsToUse[i].addCardType.goodCard.GetPrice() * price_percent));
                        await GoodCardDeck.Instance.UseGood_Card(cardsToUse[i]);
                        CardList.Instance.SaveCard();
                        return;
                    }
                    else {
                        AudioManager.GetInstance().Play(AudioName.CookCardDelate);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Empties a shop group after a 0.25 s wait. Each child is a slot holding one Card. The card is
    /// removed from cards, optionally recreated in its deck, and its slot is moved under cardDeck
    /// and deactivated by tween callbacks that this method does not await, so slots leave the group
    /// about 0.2 s after it returns.
    /// </summary>
    public async UniTask ToClean_Card(Transform cardDeck, Transform cardgroup, bool isAddtoDeck = false, float time = 0.25f)
    {
        await UniTask.Delay(TimeSpan.FromSeconds(time), DelayType.DeltaTime, PlayerLoopTiming.Update, cts.Token);

        List<Transform> cardslots = new ();

        // Children are copied to a list first so the later reparenting of slots cannot change the
        // collection being walked.
        foreach (Transform card in cardgroup)
        {
            cardslots.Add(card.transform);
        }

        foreach (Transform cardsolt in cardslots)
        {
            if(cardsolt == null) { continue; }
            Card card = cardsolt.GetComponentInChildren<Card>();
            cards.Remove(card);
            if (isAddtoDeck)
            {
                // Recreation builds a new card from the same data in the deck's own list, one
                // await at a time; cards of other types are skipped but still lower cardNameCount.
                switch (card.addCardType.cardType)
                {
                    case AddCardType.CardType.isCookCard:
                        await CookCardDeck.Instance.CreateCookCard(card.addCardType.cookCard, CardList.Instance.cookcards, CookCardDeck.Instance.transform);
                        break;
                    case AddCardType.CardType.isGoodCard:
                        await GoodCardDeck.Instance.CreateGoodCard(card.addCardType.goodCard, CardList.Instance.goodcards, GoodCardDeck.Instance.transform);
                        break;
                    case AddCardType.CardType.isBookCard:
                        await BookCardDeck.Instance.CreateBookCard(card.addCardType.bookCard, CardList.Instance.bookcards, BookCardDeck.Instance.transform);
                        break;
                }
                cardNameCount--;
            }
            if (card != null)
            {
                // The slot moves to the deck only after the 0.2 s pop to scale 1.2, then the
                // visual shrinks to 0 and the card object is deactivated.
                card.cardVisual.transform.DOScale(1.2f, 0.2f).OnComplete(() => {
                    cardsolt.SetParent(cardDeck);
                    card.cardVisual.transform.DOScale(0f, 0.2f).OnComplete(() => {
                        card.gameObject.SetActive(false);
                    });
                });
                
            }

        }
    }

    //--------------------------------------------------------------//

    public async UniTask Refresh_CookCard(CookCardDeck cardDeck, Transform grouptransform, float time=0.25f)
    {
        // Waits the given time, then draws from the cook deck; the book and good wrappers below do
        // the same for their decks.
        await UniTask.Delay(TimeSpan.FromSeconds(time), DelayType.DeltaTime, PlayerLoopTiming.Update, cts.Token);
        await Refresh_Card(cardDeck.GetCard(), grouptransform);
    }
    public async UniTask Refresh_BookCard(BookCardDeck cardDeck, Transform grouptransform, float time = 0.25f)
    {
        await UniTask.Delay(TimeSpan.FromSeconds(time), DelayType.DeltaTime, PlayerLoopTiming.Update, cts.Token);
        await Refresh_Card(cardDeck.GetCard(), grouptransform);
    }
    public async UniTask Refresh_GoodCard(GoodCardDeck cardDeck, Transform grouptransform, float time = 0.25f)
    {
        await UniTask.Delay(TimeSpan.FromSeconds(time), DelayType.DeltaTime, PlayerLoopTiming.Update, cts.Token);
        await Refresh_Card(cardDeck.GetCard(), grouptransform);
    }

    /// <summary>
    /// Places one drawn card into a group. A null card adds nothing and does not count. Otherwise
    /// the card is tracked in cards, named from the running counter (the third card becomes "3"),
    /// made selectable, moved with its slot into the group and subscribed to hover, drag and
    /// selection events. After one frame it is deselected and its visual grows from 0 to 1 at the
    /// group's position.
    /// </summary>
    async UniTask Refresh_Card(Card card,Transform grouptransform)
    {
        if (card == null) { return; }
        cards.Add(card);
        cardNameCount++;
        card.itcanbeSelect = true;

        // The card's parent is the slot, so the whole slot is moved and ToClean_Card later finds
        // the card inside it.
        card.transform.parent.transform.SetParent(grouptransform);

        card.PointerEnterEvent.AddListener(CardPointerEnter);
        card.PointerExitEvent.AddListener(CardPointerExit);
        card.BeginDragEvent.AddListener(BeginDrag);
        card.EndDragEvent.AddListener(EndDrag);

        card.OnSelectedChanged += OnCardSelectionChanged;

        card.name = cardNameCount.ToString();
        await UniTask.Yield();
        card.Deselect();
        card.cardVisual.gameObject.SetActive(true);

        card.cardVisual.transform.localScale = Vector3.zero;
        card.cardVisual.transform.DOScale(1f, 0.2f);

        card.cardVisual.transform.position = grouptransform.transform.position;
    }

    void BeginDrag(Card card) {
        selectedCard = card;
    }

    void EndDrag(Card card) {
        if (selectedCard == null)
            return;

        // Sends the dragged card back to its slot origin, or raised by selectionOffset when
        // selected, with an overshooting OutBack ease.
        selectedCard.transform.DOLocalMove(selectedCard.Selected ? new Vector3(0f, selectedCard.selectionOffset, 0f) : Vector3.zero, tweenCardReturn)
            .SetEase(Ease.OutBack);
        // Each rect gets one unit of width added and removed, so its final size is unchanged.
        cookShopRect.sizeDelta += Vector2.right;
        cookShopRect.sizeDelta -= Vector2.right;
        bookShopRect.sizeDelta += Vector2.right;
        bookShopRect.sizeDelta -= Vector2.right;
        selectedCard = null;
    }

    /// <summary>
    /// Shows the hovered card's detail panel with the current price multiplier and free state.
    /// </summary>
    async void CardPointerEnter(Card card) {
        hoveredCard = card;
        await ShowCard(hoveredCard);
    }

    /// <summary>
    /// ShowCard ignores null, so leaving a card only clears hoveredCard and leaves any open panel
    /// to its deck.
    /// </summary>
    async void CardPointerExit(Card card) {
        hoveredCard = null;
        await ShowCard(hoveredCard);
    }

    async UniTask ShowCard(Card card)
    {
        if (card) {
            switch (card.addCardType.cardType) {
                case AddCardType.CardType.isBookCard:
                    // The free flag mirrors the purchase rules: && binds tighter than ||, so this
                    // reads isFreeBookCard or (isFreeMostBookCard and the type is the most
                    // common).
                    await BookCardDeck.Instance.ShowBookCard(card, false, price_percent, (isFreeBookCard || isFreeMostBookCard && BookCardDeck.Instance.IsMostCardType(card.addCardType.bookCard.cardType)), 0.2f);
                    break;
                case AddCardType.CardType.isCookCard:
                    await CookCardDeck.Instance.ShowCookCard(card, false, price_percent, isFreeCookCard, 0.2f);
                    break;
                case AddCardType.CardType.isGoodCard:
                    await GoodCardDeck.Instance.ShowGoodCard(card, false, price_percent, isFreeGoodCard, 0.2f);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Keeps at most one selected card among the offered cards by deselecting every other selected
    /// one. Selecting a book previews its score and power through BookCardScore, selecting any
    /// other type clears the preview, and deselecting clears it only for a book. The parameter
    /// hides the drag field of the same name, so drag state is untouched.
    /// </summary>
    void OnCardSelectionChanged(Card selectedCard)
    {
        if (selectedCard.Selected)
        {
            foreach (var otherCard in cards)
            {
                if (otherCard != selectedCard && otherCard.Selected)
                {
                    otherCard.Deselect();
                }
            }
            if (selectedCard.addCardType.cardType == AddCardType.CardType.isBookCard) {
                BookCardScore.Instance.Pre_Score_And_Power(selectedCard.addCardType.bookCard.cardType);
            }
            else {
                BookCardScore.Instance.Empty_Score();
            }

        }
        else if (selectedCard.addCardType.cardType == AddCardType.CardType.isBookCard)
        {
             BookCardScore.Instance.Empty_Score();
        }
        
    }

    //--------------------------------------------------------------//

    /// <summary>
    /// 仅淡入显示文本（0 → 1），无淡出逻辑。
    /// 用例：await ShowTextWithFadeInOnly(txt, "新消息", 0.4f);
    /// </summary>
    /// <param name="textComponent">目标文本组件</param>
    /// <param name="message">要显示的文本</param>
    /// <param name="duration">淡入时长（秒，0.05s~1s）</param>
    /// <param name="ct">取消令牌（可选）</param>
    /// <exception cref="OperationCanceledException">当取消时抛出</exception>
    async UniTask ShowTextWithFadeInOnly(
            TMP_Text textComponent,
            string message,
            float duration = 0.4f,
            CancellationToken ct = default)
    {
        // A null text returns at once. A CanvasGroup is added on first use and also fades the
        // text's children; the duration is clamped, so 0.4 stays 0.4 and 2 becomes 1.
        if (textComponent == null)
            return;

        // 确保存在CanvasGroup（首次自动添加）
        if (!textComponent.TryGetComponent<CanvasGroup>(out var canvasGroup))
        {
            canvasGroup = textComponent.gameObject.AddComponent<CanvasGroup>();
        }

        // 设置文本并强制初始透明度为0（防止延迟初始化导致闪烁）
        textComponent.text = message;
        canvasGroup.alpha = 0f;

        // 钳制时长在合理范围（0.05s~1s）
        float clampedDuration = Mathf.Clamp(duration, 0.05f, 1f);

        // 执行淡入（0 → 1）
        await DoFade(canvasGroup, from: 0f, to: 1f, duration: clampedDuration, ct: ct);
    }

    /// <summary>
    /// 内部淡变逻辑（DOTween + UniTask自动绑定生命周期）
    /// </summary>
    private async UniTask DoFade(CanvasGroup cg, float from, float to, float duration, CancellationToken ct)
    {
        // Polls once per frame until the tween completes, is no longer active or the token is
        // cancelled; on cancellation it kills the tween and throws, so callers awaiting the fade
        // see OperationCanceledException.
        await UniTask.Create(async token =>
        {
            var tween = cg.DOFade(to, duration)
                         .From(from) // 强制从起始值开始
                         .SetEase(Ease.OutQuad); // 平滑曲线（避免线性突兀）

            // 等待Tween完成（同时监听取消令牌）
            while (tween.IsActive() && !tween.IsComplete() && !token.IsCancellationRequested)
            {
                await UniTask.Yield();
            }

            // 取消时强制终止Tween
            if (token.IsCancellationRequested)
            {
                tween.Kill();
                throw new OperationCanceledException(token);
            }
        }, ct);
    }
}
