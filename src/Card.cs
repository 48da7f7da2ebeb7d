using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// One card, the only child of a card slot. It holds which card data it shows (addCardType),
/// makes its visual in Start, toggles selection on click and reports hover and drag to whichever
/// deck, group or shop has registered on its events.
/// </summary>
public class Card : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler,
    IBeginDragHandler, IDragHandler, IEndDragHandler
{
    #region Data

    [Header("卡牌数据")]
    public AddCardType addCardType;

    [Header("卡牌显示")]
    [SerializeField] private GameObject cardVisualPrefab;
    public CardVisual cardVisual;

    #endregion

    #region Selection

    [Header("选中")]
    public bool Selected;
    // Raised this far (local y) inside its slot while selected.
    public float selectionOffset = 50;
    // Only stops selecting; a selected card can always be clicked off again.
    public bool itcanbeSelect = true;

    #endregion

    #region Events

    // Listeners are added at run time by whoever takes the card; NonSerialized so every copy of
    // the slot prefab starts with its own empty events.
    [NonSerialized] public UnityEvent<Card> PointerEnterEvent = new UnityEvent<Card>();
    [NonSerialized] public UnityEvent<Card> PointerExitEvent = new UnityEvent<Card>();
    [NonSerialized] public UnityEvent<Card> BeginDragEvent = new UnityEvent<Card>();
    [NonSerialized] public UnityEvent<Card> EndDragEvent = new UnityEvent<Card>();
    public event Action<Card> OnSelectedChanged;

    #endregion

    #region MonoBehaviour

    void Start()
    {
        // The visual prefab's root is inactive, so it stays hidden until a deck, group or shop
        // switches it on. The decks wait two frames after Instantiate before they use it.
        GameObject visual = Instantiate(cardVisualPrefab, transform);
        cardVisual = visual.GetComponent<CardVisual>();
        cardVisual.parentCard = this;
    }

    #endregion

    #region API

    /// <summary>
    /// 取消选中: back into its slot, and the listeners hear about it.
    /// </summary>
    public void Deselect()
    {
        if (Selected)
        {
            Selected = false;
            transform.localPosition = Vector3.zero;
            OnSelectedChanged?.Invoke(this);
        }
    }

    /// <summary>
    /// The slot's place among its siblings, the order the player sees.
    /// </summary>
    public int ParentIndex()
    {
        return transform.parent.GetSiblingIndex();
    }

    #endregion

    #region Pointer

    public void OnPointerEnter(PointerEventData eventData)
    {
        PointerEnterEvent.Invoke(this);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        PointerExitEvent.Invoke(this);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // 不能选的时候只能取消
        if (!Selected && !itcanbeSelect)
        {
            return;
        }
        Selected = !Selected;
        transform.localPosition = Selected ? new Vector3(0, selectionOffset, 0) : Vector3.zero;
        OnSelectedChanged?.Invoke(this);
    }

    #endregion

    #region Drag

    public void OnBeginDrag(PointerEventData eventData)
    {
        BeginDragEvent.Invoke(this);
    }

    public void OnDrag(PointerEventData eventData)
    {
        transform.position += new Vector3(eventData.delta.x, eventData.delta.y, 0);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // The listener tweens the card back into its slot.
        EndDragEvent.Invoke(this);
    }

    #endregion
}
