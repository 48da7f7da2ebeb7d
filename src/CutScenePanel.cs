/*
 * Transition panel that starts the Switch sound on opening and fills a child slider from 0 to 100
 * at a steady rate over 0.5 s. Destroying the panel stops that sound.
 */
using UI;
using _2DGameKit;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CutScenePanel : BasePanel
{
    private static readonly string name = "CutScenePanel";
    private static readonly string path = "UI/Panel/UsePanel/CutScenePanel";
    public static UIType uiType = new UIType(name, path);

    public CutScenePanel() : base(uiType)
    {

    }

    /// <summary>
    /// 对应Awake(), 开启面板触发的回调
    /// </summary>
    public override void OnStart()
    {
        base.OnStart();

        AudioManager.GetInstance().Play(AudioName.Switch);

        DoMove();
    }


    /// <summary>
    /// 对应OnEnable(), 启用面板触发回调
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();

    }

    /// <summary>
    /// 对应OnDisable(), 禁用面板触发回调
    /// </summary>
    public override void OnDisable()
    {
        base.OnDisable();

    }

    /// <summary>
    /// 对应OnDestroy(), 销毁游戏物体时触发的回调
    /// </summary>
    public override void OnDestroy()
    {
        // Stops the Switch sound started in OnStart, before the base cleanup runs.
        AudioManager.GetInstance().Stop(AudioName.Switch);
        base.OnDestroy();

    }

    private void DoMove()
    {
        Slider slider = UIMethod.GetInstance().GetOrAddComponentInChild<Slider>(ActiveObj, "Slider");

        slider.minValue = 0f;  // 最小值
        slider.maxValue = 100f;  // 最大值
        slider.value = 0f;    // 当前值
        // Kills any earlier tween on this slider, so a rerun starts cleanly from 0 instead of
        // competing with an old tween.
        DOTween.Kill(slider);

        // 到 100，时长 0.5 秒，线性
        slider.DOValue(100f, 0.5f).SetEase(Ease.Linear);

    }


}
