/*
 * Shows a day-start card: it picks one of six child sprites at random, slides the Title, Shot and
 * Describe parts in, fades in text built from BossList, holds it, slides the parts out and pops
 * itself off the UI stack. AutoEnterGame drives this timeline, DoMove runs the in (0) and out (1)
 * tweens, and DoFade polls a DOTween alpha tween once per frame. The fade and the last delay share
 * the cts token, so cancelling it throws out of AutoEnterGame before Pop is reached.
 */
using UI;
using _2DGameKit;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using System;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class CheckoutPanel : BasePanel
{
    private static readonly string name = "CheckoutPanel";
    private static readonly string path = "UI/Panel/UsePanel/CheckoutPanel";
    public static UIType uiType = new UIType(name, path);

    /// <summary>
    /// GetWord reads this only after the first 0.5 s delay in AutoEnterGame, so it must be assigned
    /// by then.
    /// </summary>
    public BossList BossList;
    private CancellationTokenSource cts;
    TextMeshProUGUI Word_Text;
    Image ShowImage;
    /// <summary>
    /// Slots 1 to 6 hold the sprites of the children named 0001 to 0006; slot 0 is left empty.
    /// </summary>
    Sprite[] Image_List;
    public CheckoutPanel() : base(uiType)
    {

    }

    /// <summary>
    /// 对应Awake(), 开启面板触发的回调
    /// </summary>
    public override void OnStart()
    {
        Debug.Log("Calendar");


        base.OnStart();


        ShowImage = UIMethod.GetInstance().GetOrAddComponentInChild<Image>(ActiveObj, "ShowImage");

        Word_Text = UIMethod.GetInstance().GetOrAddComponentInChild<TextMeshProUGUI>(ActiveObj, "Word");

        Image_List = new Sprite[7];//声明数组长度为7
        for (int i = 1; i <= 6; i++)//循环6次，获取Sprite
        {
            Image_List[i] = UIMethod.GetInstance().GetOrAddComponentInChild<SpriteRenderer>(ActiveObj, $"000{i}").sprite;
        }

        // Random.Range with int bounds excludes the upper bound, so the index runs from 1 to 6 and
        // never lands on the empty slot 0.
        ShowImage.sprite = Image_List[UnityEngine.Random.Range(1, 7)];


        // This call is not awaited. It runs only up to its first 0.5 s delay and then returns
        // here, so cts is created below before AutoEnterGame first reads cts.Token.
        AutoEnterGame();

        cts = new CancellationTokenSource();
    }

    private string GetWord(BossList bossList)
    {
        // DAYS + 1 names the upcoming day: DAYS 2 shows day 3 and passes 3 to GetCardBoss for the
        // type, description and coin award, while the gold total comes from cardMoney.
        string result = $"今天是第{bossList.cardSave.DAYS + 1}次营业\n\n" +
                        $"你需要面对的顾客是 {bossList.GetCardBoss(bossList.cardSave.DAYS + 1).GetCardType()}\n" +
                        $"特点是{bossList.GetCardBoss(bossList.cardSave.DAYS + 1).GetCardTypeDesc()}\n\n" +
                        $"你当前的金币数量是{bossList.cardMoney.GetGoldCoin()}金币\n" +
                        $"正常通关的奖励是{bossList.GetCardBoss(bossList.cardSave.DAYS + 1).GetMoneyAward()}金币\n";
        return result;
    }

    /// <summary>
    /// Timeline is about 0.5 s slide-in, up to 1 s fade (clamped), 3 s hold, then 1 s slide-out
    /// before Pop. Only the fade and the last delay observe cts.
    /// </summary>
    private async UniTask AutoEnterGame()
    {
        DoMove(0);
        await UniTask.Delay(TimeSpan.FromSeconds(0.5));
        // The in-sequence lasts 0.9 s (0.4 s for Title, then 0.5 s for Shot and Describe
        // together), so this fade starts while those two are still sliding.
        await ShowTextWithFadeInOnly(Word_Text, GetWord(BossList), duration: 4.0f, ct: cts.Token);
        await UniTask.Delay(TimeSpan.FromSeconds(3));
        DoMove(1);
        // The 1 s wait matches the out-sequence: 0.5 s for the joined Shot and Describe, then 0.5
        // s for Title.
        await UniTask.Delay(TimeSpan.FromSeconds(1), cancellationToken: cts.Token);
        GameRoot.GetInstance().UIManager_Root.Pop();
    }

    private void DoMove(int isMove = 0)
    {
        // The extra 500 puts the targets past the screen edge; a 1920 px wide screen gives ±2420.
        float width = Screen.width + 500f;
        switch (isMove)
        {
            // From() makes each part travel from the off-screen X to its laid-out position, with
            // Title first and then Shot (from the left) and Describe (from the right) together.
            case 0:
                Sequence _sequence = DOTween.Sequence();
                _sequence.Append(
                  UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Title").DOAnchorPosX(-width, 0.4f).From());
                _sequence.Append(
                    UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Shot").DOAnchorPosX(-width, 0.5f).From());
                _sequence.Join(
                    UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Describe").DOAnchorPosX(width, 0.5f).From());
                _sequence.Play();
                break;
            // The out-sequence uses absolute X targets: Shot leaves left and Describe right, then
            // Title leaves left.
            case 1:
                Sequence _sequence1 = DOTween.Sequence();
                _sequence1.Append(
                    UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Shot").DOAnchorPosX(-width, 0.4f));
                _sequence1.Join(
                    UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Describe").DOAnchorPosX(width, 0.5f));
                _sequence1.Append(
                    UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Title").DOAnchorPosX(-width, 0.5f));
                _sequence1.Play();
                break;
            default:
                break;
        }
    }

    private async UniTask ShowTextWithFadeInOnly(
    TMP_Text textComponent,
    string message,
    float duration = 0.4f,
      CancellationToken ct = default)
    {
        // With no text component the fade does nothing, and AutoEnterGame goes straight to its 3 s
        // hold.
        if (textComponent == null)
        {
            return;
        }

        // 确保CanvasGroup组件存在
        if (!textComponent.TryGetComponent(out CanvasGroup cg))
        {
            cg = textComponent.gameObject.AddComponent<CanvasGroup>();
        }

        // 设置初始状态
        textComponent.text = message;
        // Alpha starts at 0 so the new text stays hidden until the fade. The clamp limits the fade
        // to between 0.05 s and 1 s, so 4.0 becomes 1.
        cg.alpha = 0f;

        // 限制渐显时间
        float fadeDuration = Mathf.Clamp(duration, 0.05f, 1f);

        // 执行渐显动画
        await DoFade(cg, 0f, 1f, fadeDuration, ct);
    }

    private async UniTask DoFade(CanvasGroup cg, float from, float to, float duration, CancellationToken ct)
    {
        await UniTask.Create(async (CancellationToken token) =>
        {
            var alphaTween = cg.DOFade(to, duration)
                .From(from, true)
                .SetEase(Ease.OutQuad);

            // This loop checks once per frame and ends when the tween completes, is killed
            // elsewhere (IsActive turns false), or the token is cancelled.
            while (alphaTween.IsActive() && !alphaTween.IsComplete() && !token.IsCancellationRequested)
            {
                await UniTask.Yield();
            }

            if (token.IsCancellationRequested)
            {
                // Kill leaves the alpha where it stopped. The exception then passes through
                // ShowTextWithFadeInOnly into AutoEnterGame and skips its remaining steps.
                alphaTween.Kill();
                throw new OperationCanceledException(token);
            }
        }, ct);
    }
}
