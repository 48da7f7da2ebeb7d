/*
 * Title panel: on start it plays music and, unless ContinueFlag is set, waits for any key through
 * an input action before sliding its buttons into place; with the flag set it jumps straight to
 * the button layout. Four buttons lead to a FilePanel (two of them), the options panel, or
 * quitting. Each handler locks its button and the panel's CanvasGroup, plays its pressed
 * animation, waits 500 ms for it, then pops this panel before pushing the next. DoMoveButton picks
 * one layout per integer code, and every element is found by child name under ActiveObj.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class StartPanel : BasePanel
{
    /// 初始某些核心参数 ///
    private static readonly string name = "StartPanel";//叶片名
    private static readonly string path = "UI/Panel/UsePanel/StartPanel"; //叶片路径
    /// <summary>
    /// Hides the inherited instance field of the same name; the constructor passes it to the base.
    /// </summary>
    public static UIType uiType = new UIType(name, path);//叶片结构体 构建新结构体

    /// <summary>
    /// Each handler gets its own button's name so that it can lock that button; it also locks the
    /// whole panel, so a second button cannot pop and push while the first one waits.
    /// </summary>
    public StartPanel() : base(uiType) { }//构建新结构体添进叶片列表

    /// <summary>
    /// Set only by InitializeInput; stays null when ContinueFlag was true at start or the lookup
    /// failed.
    /// </summary>
    private InputAction anyKeyAction;

    //判断是否是继续游戏 true跳过动画
    public bool ContinueFlag = false;



    public override void OnStart()//重载叶片开始
    {
        // ContinueFlag has to be set before this runs, as OptionPanel does through an object
        // initializer, because the choice below is made once.
        base.OnStart();
        AudioManager.GetInstance().Play(AudioName.Start);

        // 触摸检测
        if (!ContinueFlag)
            InitializeInput();
        else
            DoMoveButton(-1);

        //绑定触发的方法
        var button1Component = UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Button1");
        button1Component.onClick.AddListener(async () => await LoadGame("Button1"));
        var button2Component = UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Button2");
        button2Component.onClick.AddListener(async () => await Continue("Button2"));
        var button3Component = UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Button3");
        button3Component.onClick.AddListener(async () => await OptionPl("Button3"));
        var button4Component = UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Button4");
        button4Component.onClick.AddListener(async () => await ExitGame("Button4"));

    }
    #region 四个按钮的响应函数
    /// <summary>
    /// Identical to Continue apart from animation code 1; both end on a new FilePanel.
    /// </summary>
    private async UniTask LoadGame(string button)
    {
        // 防止重复点击
        UnityEngine.UI.Button button_local = UIMethod.GetInstance().GetOrAddComponentInChild<UnityEngine.UI.Button>(ActiveObj, button);
        button_local.interactable = false;
        UIMethod.GetInstance().GetOrAddComponent<CanvasGroup>(ActiveObj).interactable = false;
        AudioManager.GetInstance().Play(AudioName.Button);
        // Code 1 grows Button1 and slides the other three left; the 0.5 s tweens end as the 500 ms
        // delay does.
        DoMoveButton(1);

        //延时完成动效再进入下一步
        await UniTask.Delay(500);
        //首先Pop掉当前的叶片 然后再切换跳转到filepanel
        GameRoot.GetInstance().UIManager_Root.Pop();
        GameRoot.GetInstance().UIManager_Root.Push(new FilePanel());

        // Re-enabled only after the swap, on the root of the panel just popped.
        button_local.interactable = true;
    }
    private async UniTask Continue(string button)
    {
        // 防止重复点击
        UnityEngine.UI.Button button_local = UIMethod.GetInstance().GetOrAddComponentInChild<UnityEngine.UI.Button>(ActiveObj, button);
        button_local.interactable = false;
        UIMethod.GetInstance().GetOrAddComponent<CanvasGroup>(ActiveObj).interactable = false;
        AudioManager.GetInstance().Play(AudioName.Button);
        // Code 2 grows Button2 and slides Button1, Button3 and Button4 left.
        DoMoveButton(2);

        //延时完成动效再进入下一步
        await UniTask.Delay(500);
        //首先Pop掉当前的叶片 然后再切换跳转到filepanel
        GameRoot.GetInstance().UIManager_Root.Pop();
        GameRoot.GetInstance().UIManager_Root.Push(new FilePanel());

        button_local.interactable = true;
    }
    private async UniTask OptionPl(string button)
    {
        // 防止重复点击
        UnityEngine.UI.Button button_local = UIMethod.GetInstance().GetOrAddComponentInChild<UnityEngine.UI.Button>(ActiveObj, button);
        button_local.interactable = false;
        UIMethod.GetInstance().GetOrAddComponent<CanvasGroup>(ActiveObj).interactable = false;
        AudioManager.GetInstance().Play(AudioName.Button);
        // Code 3 grows Button3 and slides the other three left before the options panel replaces
        // this one.
        DoMoveButton(3);

        //延时完成动效再进入下一步
        await UniTask.Delay(500);
        //Pop掉当前的叶片 然后切换到optionpanel
        GameRoot.GetInstance().UIManager_Root.Pop();
        // OptionPanel's exit later pushes a fresh StartPanel with ContinueFlag true, so the return
        // skips the any-key wait.
        GameRoot.GetInstance().UIManager_Root.Push(new OptionPanel());

        button_local.interactable = true;
    }
    private async UniTask ExitGame(string button)
    {
        // 防止重复点击
        UnityEngine.UI.Button button_local = UIMethod.GetInstance().GetOrAddComponentInChild<UnityEngine.UI.Button>(ActiveObj, button);
        button_local.interactable = false;
        UIMethod.GetInstance().GetOrAddComponent<CanvasGroup>(ActiveObj).interactable = false;
        AudioManager.GetInstance().Play(AudioName.Button);
        DoMoveButton(4);

        //延时完成动效再进入下一步
        await UniTask.Delay(500);
        //Pop掉当前的叶片 调用退出游戏方法
        GameRoot.GetInstance().UIManager_Root.Pop();
        button_local.interactable = true;
        // No panel is pushed here; after the pop, control passes to GameRoot's QuitGame.
        GameRoot.GetInstance().QuitGame();
    }
    #endregion

    #region  动画
    /// <summary>
    /// Codes 1 to 4 match the buttons' numbers; 0 is the entry after a key press, and any other
    /// value, -1 from OnStart, is the layout used when returning from options.
    /// </summary>
    private void DoMoveButton(int isMove = 0)
    {
        //根据按键决定
        switch (isMove) 
        {
            // Locals declared in this case share the switch block's scope, so later cases assign
            // them without redeclaring; each case assigns before it reads.
            case 0:
                ///进入panel动画////
                RectTransform Prompt = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Prompt");
                // Unlike OptionPanel's entry, these tweens have no From(), so the prompt moves
                // away to -2000 and the buttons rise to their target Y.
                Prompt.DOAnchorPosX(-2000, 0.5f);

                RectTransform Button1 = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Button1");
                // Durations are staggered, 0.7, 0.6 and 0.5 s for Y 400, 300 and 200, so the
                // lowest button arrives first; Button2 is not moved in this case.
                Button1.DOAnchorPosY(400, 0.7f);
                RectTransform Button3 = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Button3");
                Button3.DOAnchorPosY(300, 0.6f);
                RectTransform Button4 = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Button4");
                Button4.DOAnchorPosY(200, 0.5f);
                break;
            case 1:
                /// 开始游戏点击响应///
                RectTransform pressedButton = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Button1");
                // Each pressed-button case scales its button to 1.2 over 0.5 s and moves the other
                // three to X -200 over the same time.
                pressedButton.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.5f);

                /// 此按钮放大 其他按键滑出/////
                RectTransform Button2 = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Button2");
                Button3 = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Button3");
                Button4 = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Button4");
                Button2.DOAnchorPosX(-200, 0.5f);
                Button3.DOAnchorPosX(-200, 0.5f);
                Button4.DOAnchorPosX(-200, 0.5f);
                break;
            case 2:
                //继续游戏点击响应//
                pressedButton = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Button2");
                pressedButton.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.5f);

                Button1 = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Button1");
                Button3 = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Button3");
                Button4 = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Button4");
                Button1.DOAnchorPosX(-200, 0.5f);
                Button3.DOAnchorPosX(-200, 0.5f);
                Button4.DOAnchorPosX(-200, 0.5f);
                break;
            case 3:
                //option点击响应//
                pressedButton = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Button3");
                pressedButton.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.5f);

                Button1 = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Button1");
                Button2 = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Button2");
                Button4 = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Button4");
                Button1.DOAnchorPosX(-200, 0.5f);
                Button2.DOAnchorPosX(-200, 0.5f);
                Button4.DOAnchorPosX(-200, 0.5f);
                break;
            case 4:
                //退出游戏点击响应//
                pressedButton = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Button4");
                pressedButton.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.5f);

                Button1 = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Button1");
                Button2 = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Button2");
                Button3 = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Button3");
                Button1.DOAnchorPosX(-200, 0.5f);
                Button2.DOAnchorPosX(-200, 0.5f);
                Button3.DOAnchorPosX(-200, 0.5f);
                break;
            // Reached with -1 from OnStart when ContinueFlag is set. The prompt is pushed to -5000
            // in 0.1 s, and all four buttons rise to Y 400, 300, 200 and 100 with durations 0.8
            // down to 0.5 s, Button2 included this time.
            default:
                //continue后退
                Prompt = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Prompt");
                Prompt.DOAnchorPosX(-5000, 0.1f);
                Button1 = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Button1");
                Button1.DOAnchorPosY(400, 0.8f);
                Button2 = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Button2");
                Button2.DOAnchorPosY(300, 0.7f);
                Button3 = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Button3");
                Button3.DOAnchorPosY(200, 0.6f);
                Button4 = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Button4");
                Button4.DOAnchorPosY(100, 0.5f);
                break;

        }
    }
    #endregion

    /// 按任意键后播放进入动画//
    #region anyKeyResponse
    private void InitializeInput()
    {
        // 订阅 InputAction 动作事件
        InputActionAsset inputActions = Resources.Load<InputActionAsset>("Input/PlayerInput");
        // Resources.Load returns null when no asset exists at Resources/Input/PlayerInput, which
        // takes the error branch; the panel then never plays its entry animation.
        if (inputActions != null)
        {
            // The action is kept in a field so the callback can disable it after the first press.
            anyKeyAction = inputActions.FindActionMap("UI").FindAction("AnyKey");
            if (anyKeyAction != null)
            {
                anyKeyAction.performed += OnAnyKeyPressed;
                anyKeyAction.Enable();
            }
            else
            {
                Debug.LogError("找不到AnyKey输入动作，请检查输入设置");
            }
        }
        else
        {
            Debug.LogError("找不到输入动作资产，请检查路径");
        }
    }

    /// <summary>
    /// Runs on each performed AnyKey event until the action is disabled below, which makes the
    /// entry animation play at most once.
    /// </summary>
    private void OnAnyKeyPressed(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            // If ContinueFlag has become true since start, the key press only disables the action
            // and no entry animation plays.
            if (!ContinueFlag)
                DoMoveButton();
            // 完成任务，禁用输入操作
            anyKeyAction.Disable();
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
        // Stops the title music started in OnStart before the base clears the CanvasGroup's
        // interactable flag.
        AudioManager.GetInstance().Stop(AudioName.Start);
        base.OnDestroy();

    }

}
