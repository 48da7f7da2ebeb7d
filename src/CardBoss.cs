/*
 * Describes one day's customer: a BossType, display text, and tunable numbers from which the
 * target score, money award and remaining play and discard counts are derived for a given day.
 * BossList instantiates a copy per day and calls SetDay, so the used counters and the drunk flag
 * live on that copy. Each rule query compares bossType with a single type. For the thief,
 * MeetWithBoss takes coins through GoodCardMoney.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;

//当天的顾客(Boss): 目标分数,奖励,出牌弃牌次数和它的规则
public class CardBoss : ScriptableObject
{
    public enum BossType
    {
        Normal,
        Homeless,
        Supplier,
        Thief,
        Drunk,
        Merchant,
        FreeBook,
        FreeCook,
        FreeGood
    }

    [SerializeField] private BossType bossType;
    [SerializeField] private string cardType;
    [SerializeField] private string cardTypeDesc;
    //目标分数 = 基础 + 每天增加 * (天数 - 1)
    [SerializeField] private int targetScore = 150;
    [SerializeField] private int targetScoreAdd = 50;
    //奖励 = 基础 + 每天增加 * 天数
    [SerializeField] private int moneyAward = 10;
    [SerializeField] private int moneyAwardAdd = 2;
    //每天的出牌与弃牌次数
    [SerializeField] private int publishCardNum = 4;
    [SerializeField] private int abandonCardNum = 3;
    //小偷每次出牌偷走的金币
    [SerializeField] private int stealGoldCoin = 3;

    //当天的状态,每天一份拷贝
    private int day = 1;
    private int publishCardUsed;
    private int abandonCardUsed;
    /// <summary>
    /// Starts true, so a drunk boss begins each day drunk until IsDrunkman is called to set it
    /// otherwise.
    /// </summary>
    private bool isDrunk = true;

    //设置第几天,次数用满,醉汉重新喝醉
    public void SetDay(int day)
    {
        this.day = day;
        publishCardUsed = 0;
        abandonCardUsed = 0;
        isDrunk = true;
    }

    public string GetCardType()
    {
        return cardType;
    }

    public string GetCardTypeDesc()
    {
        return cardTypeDesc;
    }

    public int GetMoneyAward()
    {
        // With the defaults on day 3: 10 + 2 * 3 = 16.
        return moneyAward + moneyAwardAdd * day;
    }

    public int GetTargetScore()
    {
        // With the defaults on day 3: 150 + 50 * 2 = 250; day 1 gets the base 150.
        return targetScore + targetScoreAdd * (day - 1);
    }

    #region 出牌与弃牌次数

    public int GetPublishCardNum()
    {
        // With the default 4, after three uses this returns 1; CanUsePublishCard turns false once
        // it reaches 0.
        return publishCardNum - publishCardUsed;
    }

    public bool CanUsePublishCard()
    {
        return GetPublishCardNum() > 0;
    }

    public void UsePublishCard()
    {
        publishCardUsed++;
    }

    public int GetAbandonCardNum()
    {
        return abandonCardNum - abandonCardUsed;
    }

    public bool CanUseAbandonCard()
    {
        return GetAbandonCardNum() > 0;
    }

    public void UseAbandonCard()
    {
        abandonCardUsed++;
    }

    #endregion

    #region Boss规则

    //流浪汉占用一个手牌位
    public int IsHomeless()
    {
        // Returned as a count, 1 for the homeless boss and 0 for every other type.
        return bossType == BossType.Homeless ? 1 : 0;
    }

    //供应商: 弃牌总是升级
    public bool IsSupplier()
    {
        return bossType == BossType.Supplier;
    }

    //小偷: 不能切换丢弃/升级,出牌时偷金币
    public bool IsThiefman()
    {
        return bossType == BossType.Thief;
    }

    //醉汉: isSet时设置醉酒状态,返回是否醉酒(只有醉汉会醉)
    public bool IsDrunkman(bool isSet = false, bool value = false)
    {
        if (bossType != BossType.Drunk)
        {
            return false;
        }
        if (isSet)
        {
            // Only the drunk type stores the value; every other type ignores isSet and returns
            // false.
            isDrunk = value;
        }
        return isDrunk;
    }

    //醉酒时不吃菜
    public bool BossEatFood(List<Card> cards)
    {
        // The cards are not read; the answer depends only on the drunk state, so any boss that is
        // not drunk eats.
        return !IsDrunkman();
    }

    //商人: 营业中也能打开商店
    public bool IsShopBoss()
    {
        return bossType == BossType.Merchant;
    }

    public bool IsFreeBookCard()
    {
        return bossType == BossType.FreeBook;
    }

    public bool IsFreeCookCard()
    {
        return bossType == BossType.FreeCook;
    }

    public bool IsFreeGoodCard()
    {
        return bossType == BossType.FreeGood;
    }

    //出牌后计分前Boss的反应
    public async UniTask MeetWithBoss(List<Card> cards)
    {
        switch (bossType)
        {
            case BossType.Thief:
                // Takes at most the coins held: with stealGoldCoin 3 and 2 coins, num is 2; with 0
                // coins nothing is charged.
                int num = Math.Min(stealGoldCoin, CardList.Instance.cardMoney.GetGoldCoin());
                Debug.Log($"{cardType}偷走了{num}金币");
                if (num > 0)
                {
                    //Money_Use会扣掉存档里的金币
                    await GoodCardMoney.Instance.Money_Use(-num);
                }
                break;
            case BossType.Drunk:
                Debug.Log(isDrunk ? $"{cardType}喝醉了,不吃这{cards.Count}道菜" : $"{cardType}清醒了,吃下{cards.Count}道菜");
                break;
            default:
                Debug.Log($"{cardType}收到了{cards.Count}道菜");
                break;
        }
    }

    #endregion
}
