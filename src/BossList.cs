/*
 * Holds one save slot's save and money assets and a 24-entry boss table drawn from the save's
 * seed. Awake and Init fill the table. GetCardBoss hands out a per-day copy, so a day's counters
 * never touch the template asset. Copy and Init move slot data through separate copies, and a
 * reset builds fresh default assets and runs them through Init.
 */
using System.Collections.Generic;
using UnityEngine;

//一个存档位: 存档,金币和24天的Boss
public class BossList : MonoBehaviour
{
    //总天数
    private const int DAYS_COUNT = 24;

    public CardSave cardSave;
    public CardMoney cardMoney;
    //每种Boss一个,按CardBoss.BossType的顺序
    [SerializeField] private CardBoss[] cardBosses;
    //每天的Boss种类
    private CardBoss.BossType[] bossTypes = new CardBoss.BossType[DAYS_COUNT];

    private void Awake()
    {
        SetBossType(cardSave.seed);
    }

    //按种子决定每天的Boss
    public void SetBossType(int seed)
    {
        System.Random random = new System.Random(seed);
        for (int i = 0; i < DAYS_COUNT; i++)
        {
            // The index into cardBosses is cast to BossType and later used as the index again,
            // which relies on cardBosses following that order; the same seed always gives the same
            // 24 days.
            bossTypes[i] = (CardBoss.BossType)random.Next(cardBosses.Length);
        }
    }

    //第day天(1-24)的Boss,每次返回新的拷贝
    public CardBoss GetCardBoss(int day)
    {
        // Out-of-range days are clamped, so day 0 gets day 1's boss and day 30 gets day 24's.
        day = System.Math.Clamp(day, 1, DAYS_COUNT);
        CardBoss cardBoss = Instantiate(cardBosses[(int)bossTypes[day - 1]]);
        cardBoss.SetDay(day);
        return cardBoss;
    }

    public CardSave GetCardSave()
    {
        return cardSave;
    }

    public CardMoney GetCardMoney()
    {
        return cardMoney;
    }

    //拷贝本存档位
    public void Copy(out CardSave save, out CardMoney money)
    {
        save = Instantiate(cardSave);
        // New lists make the copy's card lists separate list objects from the slot's.
        save.foodSavecards = new List<FoodCard>(cardSave.foodSavecards);
        save.cookSavecards = new List<CookCard>(cardSave.cookSavecards);
        save.goodSavecards = new List<GoodCard>(cardSave.goodSavecards);
        money = Instantiate(cardMoney);
    }

    //把拷贝写进本存档位自己的资源(资源还是同一个对象,GameDate保存的就是它们)
    public void Init(ref CardSave save, ref CardMoney money)
    {
        // The JSON round trip overwrites the slot's own assets in place, so their identity stays
        // the same while their values change.
        JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(save), cardSave);
        cardSave.foodSavecards = new List<FoodCard>(save.foodSavecards);
        cardSave.cookSavecards = new List<CookCard>(save.cookSavecards);
        cardSave.goodSavecards = new List<GoodCard>(save.goodSavecards);
        //卡牌名字按卡牌重新生成
        cardSave.Save();
        JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(money), cardMoney);
        // The caller's references now point at the slot's assets rather than the copies passed in.
        save = cardSave;
        money = cardMoney;
        SetBossType(cardSave.seed);
    }

    //重置为新游戏,保留种子
    public void BossListReset_()
    {
        int seed = cardSave.seed;
        //新建的存档与金币就是新游戏的数值
        CardSave newSave = ScriptableObject.CreateInstance<CardSave>();
        newSave.seed = seed;
        CardMoney newMoney = ScriptableObject.CreateInstance<CardMoney>();
        Init(ref newSave, ref newMoney);
    }
}
