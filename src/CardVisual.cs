using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the player sees of a card: its picture. Made by Card.Start as the card's child, inactive
/// until a deck, group or shop shows it.
/// </summary>
public class CardVisual : MonoBehaviour
{
    [Header("卡牌图片")]
    public Image cardImage;

    [System.NonSerialized] public Card parentCard;
    // The slot index the visual was last put in step with.
    private int savedIndex;

    private const float swapTime = 0.15f;
    private bool isSwapping;

    /// <summary>
    /// 交换时的小晃动: a short push to the side the card came from, then back. A swap that comes
    /// while one is running is skipped, so the visual always returns to where it was.
    /// </summary>
    public void Swap(float dir = 1)
    {
        if (isSwapping)
        {
            return;
        }
        isSwapping = true;
        Vector3 start = transform.localPosition;
        transform.DOLocalMove(start + new Vector3(10f * dir, 0, 0), swapTime / 2).OnComplete(() =>
        {
            transform.DOLocalMove(start, swapTime / 2).OnComplete(() => { isSwapping = false; });
        });
    }

    /// <summary>
    /// Follows the card's slot order after a swap or sort.
    /// </summary>
    public void UpdateIndex()
    {
        if (parentCard == null || parentCard.transform.parent == null)
        {
            return;
        }
        savedIndex = parentCard.ParentIndex();
    }
}
