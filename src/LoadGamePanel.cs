/*
 * Loading screen whose slider fills from 0 to 100 linearly over 4 seconds when the panel starts,
 * driven by a timer.
 */
using DG.Tweening;
using UnityEngine.UI;

public class LoadGamePanel : BasePanel
{
    static string name = "LoadGamePanel";
    private static string path = "UI/Panel/UsePanel/" + name;
    public static UIType uiType = new UIType(name, path);

    public LoadGamePanel() : base(uiType)
    {
    }

    public override void OnStart()
    {
        base.OnStart();
        MockLoad();
    }

    void MockLoad()
    {
        #region Slider

        var slider = UIMethod.GetInstance().GetOrAddComponentInChild<Slider>(ActiveObj, "Slider");
        slider.minValue = 0;
        slider.maxValue = 100;
        slider.value = 0;
        // Kills any earlier tween on the slider so that each restart begins cleanly from 0.
        slider.DOKill();
        slider.DOValue(100f, 4).SetEase(Ease.Linear);

        #endregion
    }
}
