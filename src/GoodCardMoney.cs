/*
 * Shows the player's gold in a text label and animates each change to it. Money_Use, Money_Add and
 * Money_Interest flash a message in money_Add, then count the money label from its current number
 * to the new total. Only after that do they add the amount to CardList's cardMoney.
 * GOOD_CARD_INCOME sets the interest figure by card rank, and COOK_CARD_BANK toggles doubling of
 * it. Start refreshes the label from the stored gold after five seconds. The label's text doubles
 * as the starting value for each count.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;
using TMPro;
using DG.Tweening;
using System.Threading;
using System;

public class GoodCardMoney : MonoBehaviour
{
    //资金
    [SerializeField]
    TextMeshProUGUI money;

    //新增的资金
    [SerializeField]
    TextMeshProUGUI money_Add;
    
    //银行卡是否能使用二倍
    public bool isDoubleInterest = false;

    private static GoodCardMoney _instance;
    /// <summary>
    /// Found in the scene on first access and cached; the static methods below reach the component
    /// through this.
    /// </summary>
    public static GoodCardMoney Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<GoodCardMoney>();
            return _instance;
        }
    }
   
    void Start()
    {
        // Not awaited, so the refresh runs on its own five seconds later.
        Empty_Score();

    }

    //资金归零
    async UniTask Empty_Score()
    {
        await UniTask.Delay(System.TimeSpan.FromSeconds(5));
        //现有资金
        money.text = CardList.Instance.cardMoney.GetGoldCoin().ToString();
        money_Add.text = "";
    }

    // 0 非属性牌 1 属性牌 2 稀有属性牌
    public static void GOOD_CARD_INCOME(int LevelUp=0)
    {        
        Debug.Log("GoodCardMoney GOOD_CARD_INCOME");
        
        //根据牌的属性进行收益
        switch (LevelUp)
        {
            // A LevelUp other than 0, 1 or 2 matches no case and makes no call.
            case 0:
                CardList.Instance.cardMoney.SetGoldCoinInterest(25);//非属性牌，+25
                break;
            case 1:
                CardList.Instance.cardMoney.SetGoldCoinInterest(50);//属性牌，+50
                break;
            case 2:
                CardList.Instance.cardMoney.SetGoldCoinInterest(100);//稀有属性牌，+100
                break;
        }


    }
    //可以启用银行卡+自动获取收益
    public static void COOK_CARD_BANK(bool is_use)
    {
        // Static, but writes through Instance, so a GoodCardMoney must exist in the scene.
        Instance.isDoubleInterest = is_use;

    }

    //能否支付
    public bool Money_Enough(int num)
    {

        // Inclusive: holding exactly num coins counts as enough.
        return CardList.Instance.cardMoney.GetGoldCoin() >= num;
    }

    //使用资金
    public async UniTask Money_Use(int num, float totalTime = 1f, CancellationToken ct = default)
    {
        // A zero amount skips both animations and the coin update.
        if (num == 0)
            return;
        // Shown without a "+", unlike Money_Add, so a negative num displays with its own minus
        // sign.
        string message = Mathf.Round(num).ToString();
        await ShowTextWithFade(money_Add, message, totalTime, ct);

        // Counting starts from the label's current number; if the text does not parse as a number,
        // counting starts from 0.
        float startValue = float.TryParse(money.text, out var initial) ? initial : 0;
        float targetValue = startValue + num;

        // Counts over half of totalTime (0.5s for the default 1s), after the message has already
        // taken the full totalTime.
        await AnimateTextValue(money, startValue, targetValue, totalTime * 0.5f, ct);
        
        // The stored coins change only after both animations finish; a cancellation throws before
        // this line and leaves them unchanged.
        CardList.Instance.cardMoney.AddGoldCoin( num);

    }

    //获取资金
    public async UniTask Money_Add(int num, float totalTime = 1f, CancellationToken ct = default)
    {

        string message = "+" + Mathf.Round(num).ToString();
        await ShowTextWithFade(money_Add, message, totalTime, ct);

        float startValue = float.TryParse(money.text, out var initial) ? initial : 0;
        float targetValue = startValue + num;

        await AnimateTextValue(money, startValue, targetValue, totalTime, ct);
        
        CardList.Instance.cardMoney.AddGoldCoin(num);
    }

    //获取利息
    public async UniTask Money_Interest(float totalTime = 1f, CancellationToken ct = default)
    {

        // With interest 40 and doubling on, the message shows 80 behind the doubling label; the
        // same product is recomputed for the count target and the payout.
        string message = (isDoubleInterest ? "双倍 " : "") + "利润+" +
                 Mathf.Round(CardList.Instance.cardMoney.GetGoldCoinInterest() *(isDoubleInterest?2:1)).ToString();
        await ShowTextWithFade(money_Add, message, totalTime, ct);

        float startValue = float.TryParse(money.text, out var initial) ? initial : 0;
        float targetValue = startValue + CardList.Instance.cardMoney.GetGoldCoinInterest() * (isDoubleInterest ? 2 : 1);

        await AnimateTextValue(money, startValue, targetValue, totalTime, ct);

        CardList.Instance.cardMoney.AddGoldCoin(CardList.Instance.cardMoney.GetGoldCoinInterest() * (isDoubleInterest ? 2 : 1));
    }


    // ------------------------ 动态数字动画 ------------------------
    private async UniTask AnimateTextValue(
        TMP_Text textComponent,
        float startValue,
        float targetValue,
        float duration,
        CancellationToken ct)
    {
        if (textComponent == null)
            return;

        // The tween only drives the label; the loop polls it once per frame until it ends or the
        // token is cancelled.
        await UniTask.Create(async token =>
        {
            var tween = DOTween.To(
                () => startValue,
                x =>
                {
                    // Rounded at each step, so a count from 100 to 150 shows only whole numbers.
                    textComponent.text = Mathf.Round(x).ToString();
                },
                targetValue,
                duration
            ).SetEase(Ease.OutQuad);

            while (tween.IsActive() && !tween.IsComplete() && !token.IsCancellationRequested)
            {
                await UniTask.Yield();
            }

            // On cancel, the tween is killed so it stops writing to the label, and the exception
            // ends the calling Money_ method before its coin update.
            if (token.IsCancellationRequested)
            {
                tween.Kill();
                throw new OperationCanceledException(token);
            }

            // 保证最后一定是最终值
            textComponent.text = Mathf.Round(targetValue).ToString();
        }, ct);
    }

    // ------------------------ 文本淡入显示 ------------------------
    private async UniTask ShowTextWithFade(
        TMP_Text tmpText,
        string message,
        float duration,
        CancellationToken ct)
    {
        if (tmpText == null)
            return;

        // A CanvasGroup is added on first use and reused afterwards, giving the label an alpha to
        // fade.
        if (!tmpText.TryGetComponent<CanvasGroup>(out var canvasGroup))
        {
            canvasGroup = tmpText.gameObject.AddComponent<CanvasGroup>();
        }

        tmpText.text = message;
        canvasGroup.alpha = 0f;

        // Each fade takes 20% of duration, held to between 0.05s and 0.2s, and the rest is hold
        // time. For 1s this gives a 0.2s fade in, a 0.6s hold and a 0.2s fade out; for 0.1s, 0.05s
        // fades and no hold.
        float fadeTime = Mathf.Clamp(duration * 0.2f, 0.05f, 0.2f);
        float holdTime = Mathf.Max(0f, duration - (2f * fadeTime));

        await DoFade(canvasGroup, 0f, 1f, fadeTime, ct);
        if (holdTime > 0f)
        {
            await UniTask.Delay(TimeSpan.FromSeconds(holdTime), cancellationToken: ct);
        }
        await DoFade(canvasGroup, 1f, 0f, fadeTime, ct);

        // Clears the text and restores full alpha, so the idle label is empty but not transparent.
        tmpText.text = "";
        canvasGroup.alpha = 1f;
    }

    private async UniTask DoFade(
        CanvasGroup cg,
        float from,
        float to,
        float duration,
        CancellationToken ct)
    {
        await UniTask.Create(async token =>
        {
            // From(from) sets the starting alpha explicitly, so each fade begins at from
            // regardless of the group's current alpha.
            var tween = cg.DOFade(to, duration).From(from).SetEase(Ease.Linear);

            while (tween.IsActive() && !tween.IsComplete() && !token.IsCancellationRequested)
            {
                await UniTask.Yield();
            }

            if (token.IsCancellationRequested)
            {
                tween.Kill();
                throw new OperationCanceledException(token);
            }
        }, ct);
    }
}
