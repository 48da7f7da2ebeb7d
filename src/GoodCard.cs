/*
 * Describes an effect card asset and applies it: UseGoodCard passes a level to the static handler
 * for the card's type, 2 for an upgraded card and 1 otherwise. Only the Update handler is awaited,
 * so the returned task waits on that handler alone.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

//效果卡牌: 购买后立刻生效
public class GoodCard : ScriptableObject
{
    public enum GoodCardType
    {
        /// <summary>
        /// Save writes these names, with Up added for upgrades, as file names under Card/Good, so
        /// they must match the assets.
        /// </summary>
        Groups,
        Client,
        Income,
        Update,
        Buying,
        Staffs
    }

    //效果种类,升级卡与基础卡同种类
    public GoodCardType cardType;
    [SerializeField] private string cardName;
    [SerializeField] private string description;
    [SerializeField] private Sprite cardSprite;
    [SerializeField] private int price;
    [SerializeField] private bool levelUp;

    public string GetCardName()
    {
        return cardName;
    }

    public string GetDescription()
    {
        return description;
    }

    public Sprite GetCardSprite()
    {
        return cardSprite;
    }

    public int GetPrice()
    {
        return price;
    }

    public bool GetLevelUp()
    {
        return levelUp;
    }

    //使用效果: 基础卡等级1,升级卡等级2
    public async UniTask UseGoodCard()
    {
        // For example, an upgraded Income card calls GOOD_CARD_INCOME(2).
        int level = levelUp ? 2 : 1;
        switch (cardType)
        {
            case GoodCardType.Groups:
                FoodCardGroup.GOOD_CARD_GROUPS(level);
                break;
            case GoodCardType.Client:
                FoodCardGroup.GOOD_CARD_CLIENT(level);
                break;
            case GoodCardType.Income:
                GoodCardMoney.GOOD_CARD_INCOME(level);
                break;
            case GoodCardType.Update:
                await GoodCardShop.GOOD_CARD_UPDATE(level);
                break;
            case GoodCardType.Buying:
                GoodCardShop.GOOD_CARD_BUYING(level);
                break;
            case GoodCardType.Staffs:
                CookCardGroup.GOOD_CARD_STAFFS(level);
                break;
        }
    }
}
