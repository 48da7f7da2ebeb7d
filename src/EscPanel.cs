/*
 * Pause menu that plays the ESC sound on opening, slides its titles and buttons in, and binds two
 * sliders plus four step buttons to the BGM (Slider2) and SE (Slider3) volumes in AudioManager.
 * The return button resumes by popping this panel. The exit button pops two panels and pushes a
 * NewCalendarPanel that carries the same BossList. Each of these two buttons has a second listener
 * that restarts or stops the music after 0.5 s; PlayAudio and StopAudio pick the track the same
 * way.
 */
using UI;
using _2DGameKit;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class EscPanel : BasePanel
{
    private static readonly string name = "EscPanel";
    private static readonly string path = "UI/Panel/UsePanel/EscPanel";
    public static UIType uiType = new UIType(name, path);

    /// <summary>
    /// This is used to pick the boss track and is handed to the calendar panel on exit, so it must
    /// be set before either button is pressed.
    /// </summary>
    public BossList BossList;

    public EscPanel() : base(uiType)
    {

    }

    /// <summary>
    /// 对应Awake(), 开启面板触发的回调
    /// </summary>
    public override void OnStart()
    {
        base.OnStart();

        AudioManager.GetInstance().Play(AudioName.ESC);
        DoMoveButton();

        Slider slider1 = UIMethod.GetInstance().GetOrAddComponentInChild<Slider>(ActiveObj, "Slider2");
        Slider slider2 = UIMethod.GetInstance().GetOrAddComponentInChild<Slider>(ActiveObj, "Slider3");
        // The sliders take the current volumes before any listener is attached, so this setup
        // never calls ValueChange or writes the volumes back.
        slider1.value = AudioManager.GetInstance().GetVolumn_BGM();
        slider2.value = AudioManager.GetInstance().GetVolumn_SE();

        // Dragging passes the absolute value with sub_or_add 0, which ValueChange assigns and
        // forwards to the matching volume.
        slider1.onValueChanged.AddListener((float value) =>
        {
            ValueChange("Slider2", value: value);
        });
        slider2.onValueChanged.AddListener((float value) =>
        {
            ValueChange("Slider3", value: value);
        });

        // Each step button moves the slider by the default value of 1 per click.
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "sub2").onClick.AddListener(() =>
        {
            ValueChange(slider_name: "Slider2", sub_or_add: -1);
        });
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "add2").onClick.AddListener(() =>
        {
            ValueChange(slider_name: "Slider2", sub_or_add: 1);
        });
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "sub3").onClick.AddListener(() =>
        {
            ValueChange(slider_name: "Slider3", sub_or_add: -1);
        });
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "add3").onClick.AddListener(() =>
        {
            ValueChange(slider_name: "Slider3", sub_or_add: 1);
        });

        // Both listeners on this button run in the order they were added: ReturnToButton pops
        // after 0.5 s, and PlayAudio restarts the music after the same 0.5 s.
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "ReturnToButton").onClick.AddListener(async () =>
        {
            await ReturnToButton("ReturnToButton");
        });
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "ReturnToButton").onClick.AddListener(async () =>
        {
            await PlayAudio();
        });

        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "ExitGameButton").onClick.AddListener(async () =>
        {
            await ExitGameButton("ExitGameButton");
        });
        // StopAudio runs alongside ExitGameButton and stops the music 0.5 s in, before that
        // method's 1 s wait ends.
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "ExitGameButton").onClick.AddListener(async () =>
        {
            await StopAudio();
        });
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
        // Stops the ESC sound that OnStart played.
        AudioManager.GetInstance().Stop(AudioName.ESC);

        base.OnDestroy();

    }

    private async UniTask StopAudio()
    {
        await UniTask.Delay(TimeSpan.FromSeconds(0.5));
        // When playonce is set, isSuccessfulDay picks the success or failure track. Otherwise the
        // boss track cycles with the day count: 4 days gives 4 % 3 = 1, which is Boss2. A negative
        // count gives a negative remainder and matches no case.
        if (GoodCardShop.Instance.playonce)
        {
            AudioManager.GetInstance().Stop(GoodCardShop.Instance.isSuccessfulDay ? AudioName.Success : AudioName.Failure);
        }
        else
        {
            switch (BossList.cardSave.GetDays() % 3)
            {
                case 0:
                    AudioManager.GetInstance().Stop(AudioName.Boss1);
                    break;
                case 1:
                    AudioManager.GetInstance().Stop(AudioName.Boss2);
                    break;
                case 2:
                    AudioManager.GetInstance().Stop(AudioName.Boss3);
                    break;
            }
        }
    }
    private async UniTask PlayAudio()
    {
        await UniTask.Delay(TimeSpan.FromSeconds(0.5));
        // This makes the same choice as StopAudio, so a stop on exit and a play on return address
        // the same track.
        if (GoodCardShop.Instance.playonce)
        {
            AudioManager.GetInstance().Play(GoodCardShop.Instance.isSuccessfulDay ? AudioName.Success : AudioName.Failure);
        }
        else
        {
            switch (BossList.cardSave.GetDays() % 3)
            {
                case 0:
                    AudioManager.GetInstance().Play(AudioName.Boss1);
                    break;
                case 1:
                    AudioManager.GetInstance().Play(AudioName.Boss2);
                    break;
                case 2:
                    AudioManager.GetInstance().Play(AudioName.Boss3);
                    break;
            }
        }
    }

    private async UniTask ExitGameButton(string button)
    {
        // The button is disabled at once, so a second click cannot start another transition during
        // the 1 s wait.
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, button).interactable = false;
        AudioManager.GetInstance().Play(AudioName.Button);

        DoMoveButton(1);


        await UniTask.Delay(TimeSpan.FromSeconds(1));

        // Pops the top two panels off the stack, then pushes the calendar with the same BossList.
        GameRoot.GetInstance().UIManager_Root.Pop();

        GameRoot.GetInstance().UIManager_Root.Pop();

        Debug.Log("thisDay:" + BossList.cardSave.DAYS);

        GameRoot.GetInstance().UIManager_Root.Push(new NewCalendarPanel() { BossList = BossList });

        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, button).interactable = true;
    }

    private async UniTask ReturnToButton(string button)
    {
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, button).interactable = false;
        AudioManager.GetInstance().Play(AudioName.Button);
        // The flag is cleared at click time, before the 0.5 s slide-out, so it is already false
        // while this panel animates away.
        FoodCardGroup.Instance.isStopGame = false;

        DoMoveButton(2);

        await UniTask.Delay(TimeSpan.FromSeconds(0.5));

        GameRoot.GetInstance().UIManager_Root.Pop();

        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, button).interactable = true;
    }

    /// <summary>
    /// In stepping mode (nonzero sub_or_add), the slider moves by value times the sign of
    /// sub_or_add and the click sound plays: 0.4 minus 1 gives -0.6, which the slider clamps to its
    /// range. With zero, value is assigned directly. Either way, the clamped slider value is
    /// written to the volume matching slider_name, and any other name changes no volume. A stepped
    /// change also fires the slider's listener, which calls back here in assign mode with the same
    /// value.
    /// </summary>
    private void ValueChange(string slider_name, int sub_or_add = 0, float value = 1f)
    {
        Slider slider = UIMethod.GetInstance().GetOrAddComponentInChild<Slider>(ActiveObj, slider_name);

        if (sub_or_add != 0)
        {
            Debug.Log("点击按钮");
            AudioManager.GetInstance().Play(AudioName.Button);
            slider.value += value * sub_or_add;
        }
        else
        {
            slider.value = value;
        }

        switch (slider_name)
        {
            case "Slider2":
                AudioManager.GetInstance().SetVolumn_BGM(slider.value);
                break;
            case "Slider3":
                AudioManager.GetInstance().SetVolumn_SE(slider.value);
                break;
        }
    }

    /// <summary>
    /// Mode 0 is the entrance: From() moves each element from the given position to its laid-out
    /// one, with ATitle2 to ATitle4 staggered at 0.8, 0.7 and 0.6 s. Modes 1 and 2 drop ATitle2 to
    /// ATitle4 to Y -1000 and scale the pressed button to 1.2, leaving ATitle1 in place. Any other
    /// value moves every element, including ATitle1, to fixed positions.
    /// </summary>
    private void DoMoveButton(int isMove = 0)
    {
        switch (isMove)
        {
            case 0:
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ATitle1").DOAnchorPos(new Vector2(200f, 200f), 0.5f).From();

                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ATitle2").DOAnchorPosY(-100, 0.8f).From();
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ATitle3").DOAnchorPosY(-100, 0.7f).From();

                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ATitle4").DOAnchorPosY(-100, 0.6f).From();

                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ExitGameButton").DOAnchorPosX(-200, 0.5f).From();

                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ReturnToButton").DOAnchorPosX(-200, 0.5f).From();
                break;
            case 1:
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ATitle2").DOAnchorPosY(-1000, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ATitle3").DOAnchorPosY(-1000, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ATitle4").DOAnchorPosY(-1000, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ExitGameButton").DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.5f);

                break;
            case 2:
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ATitle2").DOAnchorPosY(-1000, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ATitle3").DOAnchorPosY(-1000, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ATitle4").DOAnchorPosY(-1000, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ReturnToButton").DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.5f);
                break;
            default:
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ATitle1").DOAnchorPos(new Vector2(200f, 200f), 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ATitle2").DOAnchorPosY(-1000, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ATitle3").DOAnchorPosY(-1000, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ATitle4").DOAnchorPosY(-1000, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ExitGameButton").DOAnchorPosX(-1000, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ReturnToButton").DOAnchorPosX(-1000, 0.5f);
                break;
        }
    }
}
