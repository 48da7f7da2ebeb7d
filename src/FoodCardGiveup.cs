/*
 * Moves selected cards into this container and then back into the deck, one card per timed step,
 * updating the deck's counters as it goes. Move_Cards reparents each card's parent object under
 * this transform and centres it there. SetActive_Cards hands the same objects to the deck's
 * transform and shrinks each visual away. Both loops wait on one shared token, so an unfinished
 * loop ends when OnDestroy cancels it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine.Pool;
using System.Threading;

public class FoodCardGiveup : MonoBehaviour
{
    private RectTransform rect;
    /// <summary>
    /// Created once and never replaced, so one cancellation covers every loop this component has
    /// started.
    /// </summary>
    private readonly CancellationTokenSource cts = new CancellationTokenSource();

    void Start()
    {
        rect = GetComponent<RectTransform>();
    }
    void OnDestroy()
    {
        // Stops a card loop that is still waiting, so it does not go on with destroyed cards.
        cts.Cancel();
        cts.Dispose();
    }
    /// <summary>
    /// 转移卡片
    /// </summary>
    public async UniTask Move_Cards(List<Card> cards, FoodCardDeck cardDeck, int MAXCardCount, float time = 0.25f)
    {
        for (int i = 0; i < cards.Count; i++)
        {
            await UniTask.Delay(TimeSpan.FromSeconds(time), cancellationToken: cts.Token);
            cardDeck.SetGroupNum(-1, MAXCardCount, true);
            // Shows how many cards have been moved so far: with three cards it reads 1, then 2,
            // then 3.
            cardDeck.SetGiveUpNum(i + 1, 5);
            cards[i].transform.parent.gameObject.transform.SetParent(transform);
            cards[i].transform.parent.gameObject.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            // The width ends where it started, because these two writes cancel out.
            rect.sizeDelta += Vector2.right;
            rect.sizeDelta -= Vector2.right;
        }
    }
    /// <summary>
    /// 转移卡片并设置卡片
    /// </summary>
    public async UniTask SetActive_Cards(List<Card> cards, FoodCardDeck cardDeck, float time = 0.5f)
    {
        for (int i = 0; i < cards.Count; i++)
        {
            await UniTask.Delay(TimeSpan.FromSeconds(time), cancellationToken: cts.Token);
            cards[i].transform.parent.gameObject.transform.SetParent(cardDeck.transform);
            // Counts down the cards still waiting: with three cards it shows 2, then 1, then 0.
            cardDeck.SetGiveUpNum(cards.Count - i - 1, 5);
            AudioManager.Instance.Play(AudioName.Abandon);
            CardVisual currentCardVisual = cards[i].cardVisual;
            // The visual is captured in each pass, so the callback hides the card from that pass.
            // The null check covers a visual destroyed before the 0.2-second tween ends.
            currentCardVisual.transform.DOScale(0, 0.2f).OnComplete(() =>
            {
                if (currentCardVisual != null)
                {
                    currentCardVisual.gameObject.SetActive(false);
                }
            });
            rect.sizeDelta += Vector2.right;
            rect.sizeDelta -= Vector2.right;
        }
    }
}
