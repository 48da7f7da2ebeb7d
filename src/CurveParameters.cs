/*
 * Holds two animation curves and two multipliers as an editor-created asset, for a hand swing
 * effect that reads position and rotation from it.
 */
using UnityEngine;

/// <summary>
/// 手部摆动特效动画曲线参数
/// </summary>
[CreateAssetMenu(fileName = "CurveParameters", menuName = "Hand Curve Parameters")]
public class CurveParameters : ScriptableObject
{
    //分别是位置和角度
    public AnimationCurve positioning;
    public AnimationCurve rotation;

    //动画影响因素 ，越小影响越小
    public float positioningInfluence = .1f;
    //appyRotation乘数，表示旋转的灵敏性，越大手摆动越大
    public float rotationInfluence = 10f;
}
