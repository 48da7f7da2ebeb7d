/*
 * Data asset for one recipe: display name, description, sprite and price, plus base score and
 * power. BookCardScore raises these by 10 and 1 per saved level, and BookCardDeck matches assets
 * by cardType.
 */
using UnityEngine;

//食谱卡牌: 按出牌中同种食材最多的张数决定(1到5张)
public class BookCard : ScriptableObject
{
    /// <summary>
    /// The values One to Five equal a card count, because BookCardDeck casts the largest same-kind
    /// count straight to this enum; None is 0, for no food cards.
    /// </summary>
    public enum BookCardType
    {
        None,
        One,
        Two,
        Three,
        Four,
        Five
    }

    public BookCardType cardType;
    [SerializeField] private string cardName;
    [SerializeField] private string description;
    [SerializeField] private Sprite cardSprite;
    [SerializeField] private int price;
    //基础得分与基础倍率,等级记在存档里
    [SerializeField] private float score;
    [SerializeField] private float power;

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

    public float GetScore()
    {
        return score;
    }

    public float GetPower()
    {
        return power;
    }
}
