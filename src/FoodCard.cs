/*
 * Holds a food card's fixed data, read only through getters: its type, name, picture, upgrade
 * flag, refresh time, score values and sort order.
 */
using UnityEngine;

//食材卡牌
public class FoodCard : ScriptableObject
{
    public enum FoodCardType
    {
        /// <summary>
        /// Save writes these names, with Up added for upgrades, as resource file names, so renaming
        /// a member breaks loading of saved hands.
        /// </summary>
        Tomato,
        Egg,
        Beef,
        Fish
    }

    //食材种类,升级卡与基础卡同种类
    public FoodCardType cardType;
    [SerializeField] private string objectName;
    [SerializeField] private Sprite cardSprite;
    [SerializeField] private bool levelUp;
    //刷新时间(每步0.5秒)
    [SerializeField] private int refreshTime;
    //得分与倍率
    [SerializeField] private float scoreAdd;
    [SerializeField] private float powerAdd;
    [SerializeField] private float powerMul = 1;
    //排序序号,大的在前
    [SerializeField] private int sortNum;

    public string GetObjectName()
    {
        return objectName;
    }

    public Sprite GetCardSprite()
    {
        return cardSprite;
    }

    public bool GetLevelUp()
    {
        return levelUp;
    }

    /// <summary>
    /// Counted in steps: a value of 4 means 2 seconds.
    /// </summary>
    public int GetRefreshTime()
    {
        return refreshTime;
    }

    public float GetScoreAdd()
    {
        return scoreAdd;
    }

    public float GetPowerAdd()
    {
        return powerAdd;
    }

    public float GetPowerMul()
    {
        return powerMul;
    }

    public int GetSortNum()
    {
        return sortNum;
    }
}
