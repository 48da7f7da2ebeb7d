/*
 * Keeps a run's gold and interest; a fresh asset starts at 20 gold and 5 interest, and AddGoldCoin
 * with a negative amount takes gold away.
 */
using UnityEngine;

//金币存档
public class CardMoney : ScriptableObject
{
    //新游戏的金币与利息
    [SerializeField] private int goldCoin = 20;
    [SerializeField] private int goldCoinInterest = 5;

    public int GetGoldCoin()
    {
        return goldCoin;
    }

    //num为负数时扣钱
    public void AddGoldCoin(int num)
    {
        goldCoin += num;
    }

    public void SetGoldCoinInterest(int num)
    {
        goldCoinInterest = num;
    }

    public int GetGoldCoinInterest()
    {
        return goldCoinInterest;
    }
}
