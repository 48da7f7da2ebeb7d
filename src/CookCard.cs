/*
 * Describes a staff card asset: its type, prices, upgrade flags and two optional bonuses, one tied
 * to a food type and one to a recipe type. Each bonus has a bool check that tests a card's type
 * against the paired one, and getters for its values. UseCookCard turns on the effects of Banker,
 * Shopkeeper and Gourmet when given true and turns them off when given false.
 */
using UnityEngine;

//员工卡牌: 雇佣后按食材或食谱加分,或者带一个效果
public class CookCard : ScriptableObject
{
    public enum CookCardType
    {
        Chef,
        Butcher,
        Waiter,
        Banker,
        Shopkeeper,
        Gourmet
    }

    //员工种类,升级卡与基础卡同种类
    public CookCardType cardType;
    public string objectName;
    [SerializeField] private string description;
    [SerializeField] private Sprite cardSprite;
    //雇佣价格与出售价格
    [SerializeField] private int price;
    [SerializeField] private int sellPrice;
    //有没有升级版,是不是升级版
    [SerializeField] private bool canLevelUp;
    [SerializeField] private bool levelUp;

    [Header("搭配食材")]
    [SerializeField] private bool isPairFood;
    [SerializeField] private FoodCard.FoodCardType pairFood;
    [SerializeField] private float scoreAdd;
    [SerializeField] private float powerAdd;
    /// <summary>
    /// Starts at 1, the neutral value for a multiplier; powerMulEnd below does the same.
    /// </summary>
    [SerializeField] private float powerMul = 1;

    [Header("擅长食谱")]
    [SerializeField] private bool isPairBook;
    [SerializeField] private BookCard.BookCardType pairBook;
    [SerializeField] private float scoreAddEnd;
    [SerializeField] private float powerAddEnd;
    [SerializeField] private float powerMulEnd = 1;

    //已雇佣(显示出售价)
    private bool isSell;

    public string GetDescription()
    {
        return description;
    }

    public Sprite GetCardSprite()
    {
        return cardSprite;
    }

    /// <summary>
    /// The argument picks the price, not the isSell field: true gives sellPrice, false gives price.
    /// </summary>
    public int GetPrice(bool isSell)
    {
        return isSell ? sellPrice : price;
    }

    public bool GetIsSell()
    {
        return isSell;
    }

    public void SetIsSell(bool isSell)
    {
        this.isSell = isSell;
    }

    public bool GetCanLevelUp()
    {
        return canLevelUp;
    }

    public bool GetLevelUp()
    {
        return levelUp;
    }

    public void SetLevelUp()
    {
        levelUp = true;
    }

    //雇佣(true)或出售(false)时开关员工效果
    public void UseCookCard(bool isUse)
    {
        // Chef, Butcher and Waiter reach default and change nothing here.
        switch (cardType)
        {
            case CookCardType.Banker:
                GoodCardMoney.COOK_CARD_BANK(isUse);
                break;
            case CookCardType.Shopkeeper:
                // The returned task is discarded, so UseCookCard returns without waiting for the
                // shop change.
                _ = GoodCardShop.COOK_CARD_SHOP(isUse);
                break;
            case CookCardType.Gourmet:
                GoodCardShop.Instance.isFreeMostBookCard = isUse;
                break;
            default:
                break;
        }
    }

    //这张食材是否是搭配的食材
    public bool AddCookCard(FoodCard foodCard)
    {
        // False for a null card or when isPairFood is off; a card paired with Beef matches base
        // and upgraded Beef alike, as both share the type.
        return isPairFood && foodCard != null && foodCard.cardType == pairFood;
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

    //这道食谱是否是擅长的食谱
    public bool AddCookCardScore(BookCard bookCard)
    {
        return isPairBook && bookCard != null && bookCard.cardType == pairBook;
    }

    public float GetScoreAddEnd()
    {
        return scoreAddEnd;
    }

    public float GetPowerAddEnd()
    {
        return powerAddEnd;
    }

    public float GetPowerMulEnd()
    {
        return powerMulEnd;
    }
}
