/*
 * Adds a float extension that linearly maps a value from one range into another, e.g. 5 from 0..10
 * into 0..100 gives 50.
 */
using UnityEngine;
/// <summary>
/// 新增Math函数Remap  三元函数映射  曲线图中常用
/// </summary>
public static class ExtensionMethods
{
    public static float Remap(this float value, float from1, float to1, float from2, float to2)
    {
        // The value is turned into its fraction of the first range and scaled into the second;
        // with from1 equal to to1 the float division gives infinity or NaN instead of throwing.
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }

}
