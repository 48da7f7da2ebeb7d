/*
 * Runs the card animations for a scoring round. Move_Cards pulls cards one by one under this
 * RectTransform. SetActive_Card sends them back to the deck one by one and shrinks their visuals
 * away. ScoreAsync plays an effect for each card and waits for BookCardScore to finish that card's
 * score and power before going to the next card, then adds up the total. The first two methods
 * step through their lists with delays that stop when this object is destroyed. All three read the
 * rect cached in Start, so they must not run before Start.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;
using System.Threading;

public class FoodCardScore : MonoBehaviour
{
    /// <summary>
    /// Owned by this component only and cancelled in OnDestroy; it is passed only to the delays in
    /// Move_Cards and SetActive_Card, not to ScoreAsync.
    /// </summary>
    private readonly CancellationTokenSource cts = new ();
    private RectTransform rect;
    [SerializeField] private GameObject PS_Prefab;
    // Start is called before the first frame update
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
    /// 移动牌堆
    /// </summary>
    public async UniTask Move_Cards(List<Card> cards, FoodCardDeck cardDeck, int MAXCardCount, float time = 0.25f)
    {
        for (int i = 0; i < cards.Count; i++)
        {      
            // Each card waits its delay before moving, so the first move also lands one delay
            // after the call; the token is cancelled when this object is destroyed.
            await UniTask.Delay((int)(time * 1000), cancellationToken: cts.Token);//给延迟
            // Counters rise with each card moved; for three cards the score number is set to 1, 2,
            // then 3.
            cardDeck.SetGroupNum(-1, MAXCardCount, true);
            cardDeck.SetScoreNum(i + 1, 5);
            // The card's parent slot is moved, not the card itself, so the card keeps its slot.
            cards[i].transform.parent.gameObject.transform.SetParent(transform);//改变层级
            cards[i].transform.parent.gameObject.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;//让他们的位置一致
            // Growing the width by one unit and shrinking it back leaves the size as it was, but
            // the dimensions still change, and the layout refresh relies on that.
            rect.sizeDelta += Vector2.right;                                //刷新它的父类对象的布局位置
            rect.sizeDelta -= Vector2.right;//用回父类吧
        }
    }
    /// <summary>
    /// 将能用的卡亮出来
    /// </summary>
    public async UniTask SetActive_Card(List<Card> cards, FoodCardDeck cardDeck, float time = 0.25f)
    {
        for (int i = 0; i < cards.Count; i++)
        {
            await UniTask.Delay(TimeSpan.FromSeconds(time), false, PlayerLoopTiming.Update, cts.Token);//给延迟
            cards[i].transform.parent.gameObject.transform.SetParent(cardDeck.transform);//改变层级
            // Counts down as cards leave; for three cards the score number is set to 2, 1, then 0.
            cardDeck.SetScoreNum(cards.Count - i - 1, 5);
            // The visual is captured before the tween so the completion callback checks the same
            // object; the Unity null check skips it if it was destroyed during the 0.2 s shrink.
            CardVisual here = cards[i].cardVisual;
            cards[i].cardVisual.transform.DOScale(0, 0.2f).OnComplete(() =>//画面需要看到
             {
                 if (here != null)
                 {
                     here.gameObject.SetActive(false);
                 }
             });

            rect.sizeDelta += Vector2.right;                                //刷新它的父类对象的布局位置
            rect.sizeDelta -= Vector2.right;//用回父类吧
        }
    }
    /// <summary>
    /// 计分
    /// </summary>
    /// <param name="cardsFoodAndCook">鲜食菜谱卡库</param>
    public async UniTask ScoreAsync(List<Card> cardsFoodAndCook, float[] S_A = null, float[] P_A = null, float[] P_M = null, int[] isFCScard = null, float time = 1f)
    {
        #region 多计分·已使用


        // A null list skips the card effects and goes straight to the total. Otherwise isFCScard,
        // S_A, P_A and P_M are indexed by card and must have at least as many entries as the list.
        if (cardsFoodAndCook != null)
        {
            for (int i = 0; i < cardsFoodAndCook.Count; i++)
            {
                // -1 scales up with the food sound, 0 shakes with the cook sound, and 1 scales up
                // with the cook sound. Any other value gets no tween or sound but still spawns the
                // particle and scores.
                switch (isFCScard[i])
                {
                    case -1:
                        cardsFoodAndCook[i].cardVisual.GetComponent<RectTransform>().DOScale(new Vector3(1.2f, 1.2f, 1.2f), time / 4);
                        AudioManager.Instance.Play(AudioName.FoodCard);
                        break;
                    case 0:
                        cardsFoodAndCook[i].cardVisual.GetComponent<RectTransform>().DOShakePosition(time / 4, 25);
                        AudioManager.Instance.Play(AudioName.CookCard);
                        break;
                    case 1:
                        cardsFoodAndCook[i].cardVisual.GetComponent<RectTransform>().DOScale(new Vector3(1.2f, 1.2f, 1.2f), time / 4);
                        AudioManager.Instance.Play(AudioName.CookCard);
                        break;
                }
                Instantiate(PS_Prefab, cardsFoodAndCook[i].transform.position, Quaternion.identity);
                // Awaiting both routines here makes cards score strictly one after another.
                await UniTask.WhenAll(
                BookCardScore.Instance.Score_(S_A[i], time),
                BookCardScore.Instance.Power_(P_A[i], P_M[i], time));
                rect.sizeDelta += Vector2.right;                                //刷新它的父类对象的布局位置
                rect.sizeDelta -= Vector2.right;//用回父类吧
            }
            // Only cards marked 1 are scaled back to 1; cards marked -1 keep their 1.2 scale.
            for (int i = 0; i < cardsFoodAndCook.Count; i++)
            {
                if (isFCScard[i] == 1)
                {
                    cardsFoodAndCook[i].cardVisual.GetComponent<RectTransform>().DOScale(new Vector3(1f, 1f, 1f), time / 4);
                }
            }
        }

        #endregion
        await BookCardScore.Instance.ScoreAll_Add();
    }
}
