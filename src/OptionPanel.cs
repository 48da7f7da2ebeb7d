/*
 * Options panel: on start it slides its parts in, plays a sound, loads the two volume sliders from
 * AudioManager and wires the sliders, the plus and minus buttons, the exit button and five gallery
 * buttons. Every volume change, dragged or stepped, goes through ValueChange, which writes the
 * slider value back to AudioManager. Exit plays the slide-out animation, waits for it, then
 * replaces this panel with a StartPanel that skips its intro. Every element is looked up by child
 * name under ActiveObj, so the prefab's child names must match these strings.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class OptionPanel : BasePanel
{
    /// 初始某些核心参数 ///
    private static readonly string name = "OptionPanel";//叶片名
    private static readonly string path = "UI/Panel/UsePanel/OptionPanel"; //叶片路径
    /// <summary>
    /// This static field hides the inherited instance field of the same name; the constructor hands
    /// it to the base, which stores it there.
    /// </summary>
    public static UIType uiType = new UIType(name, path);//叶片结构体 构建新结构体

    public OptionPanel() : base(uiType) { }//构建新结构体添进叶片列表

    public override void OnStart()//重载叶片开始
    {
        base.OnStart();
        AudioManager.GetInstance().Play(AudioName.ESC);

        DoMoveButton();

        // GetOrAddComponentInChild returns null when no child has that name, so a renamed child in
        // the prefab makes the following lines throw.
        Slider slider2 = UIMethod.GetInstance().GetOrAddComponentInChild<Slider>(ActiveObj, "Slider2");
        Slider slider3 = UIMethod.GetInstance().GetOrAddComponentInChild<Slider>(ActiveObj, "Slider3");
        // The sliders are filled before the listeners below are attached, so these assignments do
        // not reach ValueChange.
        slider2.value = AudioManager.GetInstance().GetVolumn_BGM();
        slider3.value = AudioManager.GetInstance().GetVolumn_SE();
        // Drags pass mode 0, so ValueChange takes the dragged value as the new absolute level.
        slider2.onValueChanged.AddListener((float value) => ValueChange("Slider2", 0, value));
        slider3.onValueChanged.AddListener((float value) => ValueChange("Slider3", 0, value));

        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Button1").onClick.AddListener(async () => await ExitPl("Button1")); //确认退出


        #region 点击Slider自动变化
        // 音量调小一点 保存并自动
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "sub2").onClick.AddListener(() => ValueChange("Slider2", -1, 0.1f));
        // 音量调大一点 保存并自动
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "add2").onClick.AddListener(() => ValueChange("Slider2", 1, 0.1f));

        // Like the Slider2 pair above, each click passes -1 or +1 with 0.1, so the level moves by
        // 0.1, e.g. 0.5 to 0.4 or 0.6, clamped to the slider's own min and max.
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "sub3").onClick.AddListener(() => ValueChange("Slider3", -1, 0.1f));
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "add3").onClick.AddListener(() => ValueChange("Slider3", 1, 0.1f));
        #endregion

        #region 点击工具书图鉴按钮
        // All five gallery buttons share one handler, which only plays a sound and locks the whole
        // group for a second.
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "BookShowButton").onClick.AddListener(async () => await CardShowButton());
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "CookShowButton").onClick.AddListener(async () => await CardShowButton());
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "FoodShowButton").onClick.AddListener(async () => await CardShowButton());
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "GoodShowButton").onClick.AddListener(async () => await CardShowButton());
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "ShopShowButton").onClick.AddListener(async () => await CardShowButton());
        #endregion
    }

    #region 图片展示按钮
    private async UniTask CardShowButton()
    {
        string[] buttonNames = { "BookShowButton", "CookShowButton", "FoodShowButton", "GoodShowButton", "ShopShowButton" };
        AudioManager.GetInstance().Play(AudioName.Button);
        // 暂时禁用所有图鉴按钮
        foreach (var button in buttonNames)
        {
            UIMethod.GetInstance().GetOrAddComponentInChild<UnityEngine.UI.Button>(ActiveObj, button).interactable = false;
        }
        // Between the two loops none of the five buttons react, so clicks during the one-second
        // wait are ignored.
        await UniTask.Delay(System.TimeSpan.FromSeconds(1));
        foreach (var button in buttonNames)
        {
            UIMethod.GetInstance().GetOrAddComponentInChild<UnityEngine.UI.Button>(ActiveObj, button).interactable = true;
        }
    }
    #endregion
    #region 退出
    private async UniTask ExitPl(string button)
    {
        // 防止重复点击
        UnityEngine.UI.Button button_local = UIMethod.GetInstance().GetOrAddComponentInChild<UnityEngine.UI.Button>(ActiveObj, button);
        // Locking the pressed button stops a second click from starting another pop and push while
        // the delay runs.
        button_local.interactable = false;
        // 执行删除panel和返回startpanel
        AudioManager.GetInstance().Play(AudioName.Button);
        DoMoveButton(-1);
        // 500 ms matches the 0.5 s exit tweens, so the panel swap happens after the animation
        // ends.
        await UniTask.Delay(500);
        GameRoot.GetInstance().UIManager_Root.Pop();
        // ContinueFlag true makes the new StartPanel skip its any-key wait and go straight to its
        // button layout.
        GameRoot.GetInstance().UIManager_Root.Push(new StartPanel() { ContinueFlag = true});

        button_local.interactable = true;
    }
    #endregion

    #region  Slider x Button
    /// <summary>
    /// 处理option滑动条和点击加减
    /// </summary>
    /// <param name="slider_name">Slider2 || Slider3</param>
    /// <param name="sub_or_add">-1 || +1</param>
    /// <param name="value">值</param>
    private void ValueChange(string slider_name, int sub_or_add = 0, float value = 0.1f)
    {
        // Mode 0 sets the slider to value directly; -1 or +1 adds value times that sign. Setting a
        // Slider to the value it already holds raises no onValueChanged, so the drag path does not
        // loop.
        Slider slider = UIMethod.GetInstance().GetOrAddComponentInChild<Slider>(ActiveObj, slider_name);
        if (sub_or_add != 0)
        {
            Debug.Log("点击按钮");
            AudioManager.GetInstance().Play(AudioName.Button);
            // This assignment raises onValueChanged, which re-enters ValueChange with mode 0 and
            // the new value; that nested call stores the volume, and this call then stores it
            // again.
            slider.value += value * sub_or_add;
        }
        else
        {
            Debug.Log("拖动滑条");
            slider.value = value;
        }
        // 设置Option音量
        switch (slider_name) {
            // Slider2 drives background music and Slider3 sound effects; any other name moves the
            // slider but changes no volume.
            case "Slider2":
                AudioManager.GetInstance().SetVolumn_BGM(slider.value);
                break;
            case "Slider3":
                AudioManager.GetInstance().SetVolumn_SE(slider.value);
                break;
            default:
                break;
        }
    }
    #endregion

    #region 动画
    /// <summary>
    /// 0 plays the entry animation and any other value the exit one; every tween lasts 0.5 s.
    /// </summary>
    private void DoMoveButton(int isMove = 0)
    {
        if (isMove == 0)
        {
            ///进入panel动画////
            RectTransform rectTitle = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Title");
            // With From(), DOTween starts at the given X and animates back to the current anchored
            // position, so each part slides in from off-screen to its prefab place.
            rectTitle.DOAnchorPosX(2000, 0.5f).From();
            RectTransform rectMove1 = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Move1");
            rectMove1.DOAnchorPosX(-1000, 0.5f).From();
            RectTransform rectMove2 = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Move2");
            rectMove2.DOAnchorPosX(1000, 0.5f).From();

            //ATitle 装饰条
            RectTransform rectTitle2 = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ATitle2");
            rectTitle2.DOAnchorPosX(-2000, 0.5f).From();
            RectTransform rectTitle3 = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ATitle3");
            rectTitle3.DOAnchorPosX(-2000, 0.5f).From();
            RectTransform rectTitle4 = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ATitle4");
            rectTitle4.DOAnchorPosX(-2000, 0.5f).From();

            RectTransform Prompt = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Button1");
            Prompt.DOAnchorPosX(-2000, 0.5f).From();

            RectTransform ButtonMove = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ButtonMove");
            ButtonMove.DOAnchorPosX(2000, 0.5f).From();

            RectTransform CardShow = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "CardShow");
            CardShow.DOAnchorPosX(2000, 0.5f).From();
        }
        else 
        {
            RectTransform rectMove1 = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Move1");
            RectTransform rectMove2 = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Move2");
            // Without From(), these tweens move the parts from where they are to the given X,
            // sliding them out.
            rectMove1.DOAnchorPosX(-1000, 0.5f);
            rectMove2.DOAnchorPosX(1000, 0.5f);

            //ATitle 装饰条
            RectTransform rectTitle2 = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ATitle2");
            rectTitle2.DOAnchorPosX(-1000, 0.5f);
            RectTransform rectTitle3 = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ATitle3");
            rectTitle3.DOAnchorPosX(-1000, 0.5f);

            RectTransform rectTitle4 = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ATitle4");
            rectTitle4.DOAnchorPosX(-1000, 0.5f);

            RectTransform Prompt = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Button1");
            // The exit button is not moved but grows to 1.2 times its size, marking it as the
            // pressed one.
            Prompt.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.5f);

            RectTransform ButtonMove = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ButtonMove");
            ButtonMove.DOAnchorPosX(2000, 0.5f);

            RectTransform CardShow = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "CardShow");
            CardShow.DOAnchorPosX(2000, 0.5f);
        }
    }
    #endregion

    public override void OnEnable()//重载叶片开启
    {
        base.OnEnable();
    }

    public override void OnDisable()//重载叶片失活
    {
        base.OnDisable();
    }

    public override void OnDestroy()//重载叶片注销
    {
        // Stops the sound started in OnStart before the base locks the panel.
        AudioManager.GetInstance().Stop(AudioName.ESC);
        base.OnDestroy();

    }

}
