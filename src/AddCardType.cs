/*
 * Pairs a kind tag with one data slot per kind; readers check cardType before reading the matching
 * slot.
 */
using UnityEngine;

//卡牌类型: 一张Card上挂的是哪种卡牌数据
public class AddCardType : ScriptableObject
{
    public enum CardType
    {
        isFoodCard,
        isCookCard,
        isGoodCard,
        isBookCard
    }

    public CardType cardType;
    //按cardType只有对应的那一个有值
    public FoodCard foodCard;
    public CookCard cookCard;
    public GoodCard goodCard;
    public BookCard bookCard;
}
