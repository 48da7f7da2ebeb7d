/*
 * Stores one save slot's run: the seed, days passed, four counters, per-recipe use counts and
 * levels, plus today's hand, the hired staff and the owned effects. The card lists hold asset
 * references. Save turns them into resource names before the object is written, and Load turns
 * names back into assets after it is read, so the names only change when Save runs. Both recipe
 * arrays are indexed by the BookCard.BookCardType value.
 */
using System.Collections.Generic;
using UnityEngine;

//卡牌存档: 种子,天数,统计,食谱等级,员工,效果和当天的手牌
public class CardSave : ScriptableObject
{
    //种子
    public int seed;
    //已通过的天数
    public int DAYS;
    //统计: 0出牌 1弃牌 2刷新 3购买
    [SerializeField] private int[] dates = new int[4];
    //每种食谱的使用次数与等级(从0开始,买一张食谱+1),按BookCard.BookCardType排列
    [SerializeField] private int[] bookCounts = new int[6];
    [SerializeField] private int[] bookLevels = new int[6];

    //当天的手牌,雇佣的员工,拥有的效果(JsonUtility不写这些,存成下面的名字)
    public List<FoodCard> foodSavecards = new List<FoodCard>();
    public List<CookCard> cookSavecards = new List<CookCard>();
    public List<GoodCard> goodSavecards = new List<GoodCard>();
    //卡牌资源名,即 Card/Food/<名字> 等路径的文件名
    [SerializeField] private List<string> foodSaveNames = new List<string>();
    [SerializeField] private List<string> cookSaveNames = new List<string>();
    [SerializeField] private List<string> goodSaveNames = new List<string>();

    public int GetDays()
    {
        return DAYS;
    }

    public int GetSeed()
    {
        return seed;
    }

    /// <summary>
    /// index runs from 0 to 3 in the order listed above; any other value throws
    /// IndexOutOfRangeException.
    /// </summary>
    public void AddDate(int index)
    {
        dates[index]++;
    }

    public int GetDate(int index)
    {
        return dates[index];
    }

    /// <summary>
    /// Throws IndexOutOfRangeException for any type whose value is 6 or more, since the recipe
    /// arrays hold six slots.
    /// </summary>
    public void AddBookCount(BookCard.BookCardType type)
    {
        bookCounts[(int)type]++;
    }

    //使用最多的食谱名字和次数,没有用过返回"无"和0
    public string GetMostBookCardType(out int num)
    {
        int most = 0;
        num = 0;
        for (int i = 1; i < bookCounts.Length; i++)
        {
            // Strict greater-than keeps the lower index on a tie: counts 0,3,3,0,0,0 give most 1
            // and num 3.
            if (bookCounts[i] > num)
            {
                most = i;
                num = bookCounts[i];
            }
        }
        if (num == 0)
        {
            return "无";
        }
        return Resources.Load<BookCard>("Card/Book/" + (BookCard.BookCardType)most).GetCardName();
    }

    public int GetBookLevel(BookCard.BookCardType type)
    {
        return bookLevels[(int)type];
    }

    public void AddBookLevel(BookCard.BookCardType type)
    {
        bookLevels[(int)type]++;
    }

    //卡牌转成名字,存档写文件前调用
    public void Save()
    {
        foodSaveNames = new List<string>();
        cookSaveNames = new List<string>();
        goodSaveNames = new List<string>();
        //资源名就是种类名,升级卡加"Up"
        foreach (FoodCard card in foodSavecards)
        {
            // Concatenating the enum gives its name: an upgraded Beef card is stored as BeefUp,
            // which Load then reads from Card/Food/BeefUp.
            foodSaveNames.Add(card.cardType + (card.GetLevelUp() ? "Up" : ""));
        }
        foreach (CookCard card in cookSavecards)
        {
            cookSaveNames.Add(card.cardType + (card.GetLevelUp() ? "Up" : ""));
        }
        foreach (GoodCard card in goodSavecards)
        {
            goodSaveNames.Add(card.cardType + (card.GetLevelUp() ? "Up" : ""));
        }
    }

    //名字转回卡牌资源,读完存档文件后调用
    public void Load(int slot)
    {
        foodSavecards = new List<FoodCard>();
        cookSavecards = new List<CookCard>();
        goodSavecards = new List<GoodCard>();
        foreach (string cardName in foodSaveNames)
        {
            // A name with no asset under that path adds a null entry, since Resources.Load returns
            // null when nothing is found.
            foodSavecards.Add(Resources.Load<FoodCard>("Card/Food/" + cardName));
        }
        foreach (string cardName in cookSaveNames)
        {
            cookSavecards.Add(Resources.Load<CookCard>("Card/Cook/" + cardName));
        }
        foreach (string cardName in goodSaveNames)
        {
            goodSavecards.Add(Resources.Load<GoodCard>("Card/Good/" + cardName));
        }
        Debug.Log($"存档{slot}: 第{DAYS}天 手牌{foodSavecards.Count} 员工{cookSavecards.Count} 效果{goodSavecards.Count}");
    }
}
