using System;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// The score board of the day: the chosen recipe with its score and power, the cards adding to
/// them while a dish is scored, and the day's total against the customer's target. Reaching the
/// target wins the day and opens the shop.
/// </summary>
public class BookCardScore : MonoBehaviour
{
    private static BookCardScore _instance;
    public static BookCardScore Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<BookCardScore>();
            }
            return _instance;
        }
    }

    #region Text

    [Header("文本")]
    [SerializeField] private TextMeshProUGUI bookNameText;
    [SerializeField] private TextMeshProUGUI scoreText;
    [SerializeField] private TextMeshProUGUI powerText;
    [SerializeField] private TextMeshProUGUI targetText;
    [SerializeField] private TextMeshProUGUI scoreAllText;

    #endregion

    #region Score

    //当前得分与倍率
    private float score;
    private float power;
    //当天总分
    private float scoreAll;
    // The day is won once; later dishes still count but pay no second award.
    private bool isDayWon;

    // Score at level L: base + 10 * L; power: base + L.
    private const float SCORE_PER_LEVEL = 10f;
    private const float POWER_PER_LEVEL = 1f;

    #endregion

    #region MonoBehaviour

    void Start()
    {
        ShowScore();
        ShowScoreAll();
    }

    #endregion

    #region API

    /// <summary>
    /// 预览: the recipe's name, score and power at its level (nothing for None); given a boss also
    /// its target. The shown score and power are where the next dish starts.
    /// </summary>
    public void Pre_Score_And_Power(BookCard.BookCardType kind, CardBoss boss = null)
    {
        BookCard bookCard = BookCardDeck.Instance.GetBookCard(kind);
        if (kind == BookCard.BookCardType.None || bookCard == null)
        {
            bookNameText.text = "食谱:";
            score = 0;
            power = 0;
        }
        else
        {
            int level = CardList.Instance.cardSave.GetBookLevel(kind);
            bookNameText.text = "食谱:" + bookCard.GetCardName() + " 等级" + level;
            score = bookCard.GetScore() + SCORE_PER_LEVEL * level;
            power = bookCard.GetPower() + POWER_PER_LEVEL * level;
        }
        ShowScore();
        if (boss != null)
        {
            targetText.text = "目标:" + boss.GetTargetScore() + " (" + boss.GetCardType() + ")";
        }
    }

    /// <summary>
    /// 清空: no recipe, score and power 0. The target and the day's total stay.
    /// </summary>
    public void Empty_Score()
    {
        bookNameText.text = "食谱:";
        score = 0;
        power = 0;
        ShowScore();
    }

    /// <summary>
    /// 加分: adds a card's score, counting up over time.
    /// </summary>
    public async UniTask Score_(float add, float time)
    {
        float start = score;
        score += add;
        await AnimateValue(start, score, time, value => scoreText.text = "得分:" + Format(value));
        ShowScore();
    }

    /// <summary>
    /// 加倍率: adds, then multiplies the power, counting over time.
    /// </summary>
    public async UniTask Power_(float add, float mul, float time)
    {
        float start = power;
        power = (power + add) * mul;
        await AnimateValue(start, power, time, value => powerText.text = "倍率:" + Format(value));
        ShowScore();
    }

    /// <summary>
    /// 结算: score x power goes into the day's total and the dish is cleared. At the target the day
    /// is won (award, interest, shop); with no cooks left short of it, the day is lost and the
    /// shop opens with only the day-end button.
    /// </summary>
    public async UniTask ScoreAll_Add()
    {
        scoreAll += score * power;
        score = 0;
        power = 0;
        bookNameText.text = "食谱:";
        ShowScore();
        ShowScoreAll();

        CardBoss boss = CardList.Instance.cardBoss;
        if (isDayWon)
        {
            return;
        }
        if (scoreAll >= boss.GetTargetScore())
        {
            isDayWon = true;
            await GoodCardMoney.Instance.Money_Add(boss.GetMoneyAward());
            await GoodCardMoney.Instance.Money_Interest();
            GoodCardShop.Instance.ShowCardShop();
        }
        else if (!boss.CanUsePublishCard())
        {
            GoodCardShop.Instance.isSuccessfulDay = false;
            GoodCardShop.Instance.ShowCardShop();
        }
    }

    #endregion

    #region Private Function

    private void ShowScore()
    {
        scoreText.text = "得分:" + Format(score);
        powerText.text = "倍率:" + Format(power);
    }

    private void ShowScoreAll()
    {
        scoreAllText.text = "今日总分:" + Format(scoreAll);
    }

    private static string Format(float value)
    {
        return Mathf.Round(value * 100f) / 100f + "";
    }

    private async UniTask AnimateValue(float from, float to, float time, Action<float> setter)
    {
        if (time <= 0f || from == to)
        {
            await UniTask.Delay(TimeSpan.FromSeconds(Mathf.Max(time, 0f)));
            return;
        }
        float value = from;
        var tween = DOTween.To(() => value, x => { value = x; setter(x); }, to, time).SetEase(Ease.OutQuad);
        await UniTask.Delay(TimeSpan.FromSeconds(time));
        tween.Kill();
    }

    #endregion
}
