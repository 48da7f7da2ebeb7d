/*
 * Runs one game day: it starts the card game with the given seed and state objects, plays a
 * day-dependent boss track, and wires the setting, end-day and card/shop buttons. The card and
 * shop buttons only play a click sound and lock their own group for a short time. Ending the day
 * stops play, waits, then pops this panel and pushes either the next day's calendar or the final
 * panel, depending on the shop's success flag and the day count. StopAudio and PlayAudio both pick
 * the track from GetDays() % 3, so the day value has to match between them.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine.Events;

public class GamePanel : BasePanel
{
    private static readonly string name = "GamePanel";
    private static readonly string path = "UI/Panel/UsePanel/" + name;
    public static UIType uiType = new UIType(name, path);

    /// <summary>
    /// Passed to CardList.StartGame along with the three state fields.
    /// </summary>
    public int Seed;
    /// <summary>
    /// These three fields are passed by ref, so StartGame may replace the objects they hold.
    /// </summary>
    public CardSave cardSave;
    public CardBoss cardBoss;
    public CardMoney cardMoney;
    public BossList BossList;

    public GamePanel() : base(uiType)
    {
    }

    /// <summary>
    /// async void, so whoever calls it does not wait for the awaits inside to finish.
    /// </summary>
    public override async void OnStart()
    {
        base.OnStart();
        // Not awaited: the 0.5 s music delay runs while setup carries on.
        PlayAudio();
        //初始化
        await UniTask.Yield();
        UIMethod.GetInstance().GetOrAddComponentInChild<CardList>(ActiveObj, "CardList").StartGame(ref cardSave,
            ref cardBoss,
            ref cardMoney,
            Seed);

        #region Game

        // SettingButton opens the pause panel, and EndGameButton settles the day.
        UIMethod.GetInstance().GetOrAddComponentInChild<UnityEngine.UI.Button>(ActiveObj, "SettingButton").onClick
            .AddListener(
                async () => { await Show_ESC_Panel(); });
        UIMethod.GetInstance().GetOrAddComponentInChild<UnityEngine.UI.Button>(ActiveObj, "EndGameButton").onClick
            .AddListener(
                async () => { await Show_Cal_Panel(); });

        #endregion

        #region CardOPenButton

        // All five show buttons share CardShowButton, so pressing any one of them locks all five
        // together.
        UIMethod.GetInstance().GetOrAddComponentInChild<UnityEngine.UI.Button>(ActiveObj, "BookShowButton").onClick
            .AddListener(
                async () => { await CardShowButton(); });
        UIMethod.GetInstance().GetOrAddComponentInChild<UnityEngine.UI.Button>(ActiveObj, "CookShowButton").onClick
            .AddListener(
                async () => { await CardShowButton(); });
        UIMethod.GetInstance().GetOrAddComponentInChild<UnityEngine.UI.Button>(ActiveObj, "FoodShowButton").onClick
            .AddListener(
                async () => { await CardShowButton(); });
        UIMethod.GetInstance().GetOrAddComponentInChild<UnityEngine.UI.Button>(ActiveObj, "GoodShowButton").onClick
            .AddListener(
                async () => { await CardShowButton(); });
        UIMethod.GetInstance().GetOrAddComponentInChild<UnityEngine.UI.Button>(ActiveObj, "ShopShowButton").onClick
            .AddListener(
                async () => { await CardShowButton(); });
        // These four buttons share ShopShowButton and lock as a group.
        UIMethod.GetInstance().GetOrAddComponentInChild<UnityEngine.UI.Button>(ActiveObj, "RefBookButton").onClick
            .AddListener(
                async () => { await ShopShowButton(); });
        UIMethod.GetInstance().GetOrAddComponentInChild<UnityEngine.UI.Button>(ActiveObj, "RefCookButton").onClick
            .AddListener(
                async () => { await ShopShowButton(); });
        UIMethod.GetInstance().GetOrAddComponentInChild<UnityEngine.UI.Button>(ActiveObj, "RefGoodButton").onClick
            .AddListener(
                async () => { await ShopShowButton(); });
        UIMethod.GetInstance().GetOrAddComponentInChild<UnityEngine.UI.Button>(ActiveObj, "UseCardButton").onClick
            .AddListener(
                async () => { await ShopShowButton(); });

        #endregion
    }

    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    public override void OnDestroy()
    {
        StopAudio();
        base.OnDestroy();
    }

    /// <summary>
    /// Starts one of three boss tracks, chosen by day, after a half-second delay.
    /// </summary>
    private async UniTask PlayAudio()
    {
        await UniTask.Delay(TimeSpan.FromSeconds(0.5f));
        // The day count modulo 3 cycles through the tracks: for example, day 4 gives 1, which
        // plays Boss2. A negative count would match no case and play nothing.
        switch (cardSave.GetDays() % 3)
        {
            case 0:
                AudioManager.GetInstance().Play(AudioName.Boss1);
                break;
            case 1:
                AudioManager.GetInstance().Play(AudioName.Boss2);
                break;
            case 2:
                AudioManager.GetInstance().Play(AudioName.Boss3);
                break;
        }
    }

    /// <summary>
    /// Uses the same day-modulo mapping as PlayAudio to stop the current boss track, then stops
    /// whichever result clip matches the shop's success flag.
    /// </summary>
    private void StopAudio()
    {
        switch (cardSave.GetDays() % 3)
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

        AudioManager.GetInstance().Stop(GoodCardShop.Instance.isSuccessfulDay ? AudioName.Success : AudioName.Failure);
    }

    /// <summary>
    /// Plays a click and disables the five show buttons for one second, so they cannot be spammed
    /// while a card view opens.
    /// </summary>
    private async UniTask CardShowButton()
    {
        var buttonNames = new string[]
        { "BookShowButton", "CookShowButton", "FoodShowButton", "GoodShowButton", "ShopShowButton" };
        AudioManager.GetInstance().Play(AudioName.Button);
        foreach (var buttonName in buttonNames)
            UIMethod.GetInstance().GetOrAddComponentInChild<UnityEngine.UI.Button>(ActiveObj, buttonName)
                .interactable = false;
        await UniTask.Delay(TimeSpan.FromSeconds(1f));
        foreach (var buttonName in buttonNames)
            UIMethod.GetInstance().GetOrAddComponentInChild<UnityEngine.UI.Button>(ActiveObj, buttonName)
                .interactable = true;
    }

    /// <summary>
    /// The same lock as CardShowButton for the four refresh/use buttons, but only 0.2 s long.
    /// </summary>
    private async UniTask ShopShowButton()
    {
        var buttonNames = new string[]
            { "RefBookButton", "RefCookButton", "RefGoodButton", "UseCardButton" };
        AudioManager.GetInstance().Play(AudioName.Button);
        foreach (var buttonName in buttonNames)
            UIMethod.GetInstance().GetOrAddComponentInChild<UnityEngine.UI.Button>(ActiveObj, buttonName)
                .interactable = false;
        await UniTask.Delay(TimeSpan.FromSeconds(0.2f));
        foreach (var buttonName in buttonNames)
            UIMethod.GetInstance().GetOrAddComponentInChild<UnityEngine.UI.Button>(ActiveObj, buttonName)
                .interactable = true;
    }

    /// <summary>
    /// Disables SettingButton while it stops play and pushes the pause panel, then enables it
    /// again.
    /// </summary>
    private async UniTask Show_ESC_Panel()
    {
        UIMethod.GetInstance().GetOrAddComponentInChild<UnityEngine.UI.Button>(ActiveObj, "SettingButton").interactable =
            false;
        AudioManager.GetInstance().Play(AudioName.Button);
        // Sets the shared stop flag; this method never clears it.
        FoodCardGroup.Instance.isStopGame = true;
        await UniTask.Delay(100);
        // The pause panel gets the same BossList, so both panels work on one shared state.
        GameRoot.GetInstance().UIManager_Root.Push(new EscPanel { BossList = BossList });
        UIMethod.GetInstance().GetOrAddComponentInChild<UnityEngine.UI.Button>(ActiveObj, "SettingButton").interactable =
            true;
    }

    /// <summary>
    /// Settles the day when EndGameButton is pressed.
    /// </summary>
    private async UniTask Show_Cal_Panel()
    {
        // Does nothing while the card shop is showing.
        if (GoodCardShop.Instance.IsShowCardShop()) return;
        UIMethod.GetInstance().GetOrAddComponentInChild<UnityEngine.UI.Button>(ActiveObj, "EndGameButton").interactable =
            false;
        AudioManager.GetInstance().Play(AudioName.Button);
        FoodCardGroup.Instance.isStopGame = true;
        // Waits 2 s after stopping play before deciding the outcome.
        await UniTask.Delay(2000);
        if (GoodCardShop.Instance.isSuccessfulDay)
        {
            // A successful day below day 23 moves to the next day: for example, DAYS 22 becomes 23
            // and the calendar panel is pushed, and a success at 23 leads to the winning final
            // panel instead.
            if (BossList.cardSave.DAYS < 23)
            {
                GameRoot.GetInstance().UIManager_Root.Pop();
                // The saved food cards are cleared before the day counter moves forward, so the
                // next day starts without them.
                BossList.cardSave.foodSavecards.Clear();
                BossList.cardSave.DAYS += 1;
                GameRoot.GetInstance().UIManager_Root.Push(new NewCalendarPanel { BossList = BossList });
            }
            else
            {
                GameRoot.GetInstance().UIManager_Root.Pop();
                GameRoot.GetInstance().UIManager_Root.Push(new FinalPanel { isSuccess = true, bossList = BossList });
            }
        }
        else
        {
            // A failed day always ends the run with the losing final panel.
            GameRoot.GetInstance().UIManager_Root.Pop();
            GameRoot.GetInstance().UIManager_Root.Push(new FinalPanel { isSuccess = false, bossList = BossList });
        }
    }
}
