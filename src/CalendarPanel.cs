/*
 * Drives a calendar screen of 24 boss buttons plus an exit button, each wired to async handlers
 * when the panel starts. A boss button swaps this panel for a GamePanel built from the shared
 * BossList for that day number, with a LoadGamePanel shown on top for five seconds. The exit
 * button waits briefly, closes the panel and asks SceneControl to load the start scene. The
 * panel's GameObject (ActiveObj) and the UI stack on GameRoot are shared with the base class and
 * other panels, and BossList must be assigned before OnStart runs.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 日历面板
/// </summary>
public class CalendarPanel : BasePanel
{
    /// <summary>
    /// name and path only feed the static uiType below, which every instance passes to BasePanel;
    /// changing path changes what the base class is given to load.
    /// </summary>
    private static readonly string name = "CalendarPanel";
    private static readonly string path = "UI/Panel/UsePanel/CalendarPanel";
    public static UIType uiType = new UIType(name, path);
    /// <summary>
    /// cts
    /// </summary>
    private CancellationTokenSource cts;
    //boss集合
    public BossList BossList;
    
    /// <summary>
    /// All instances share the one static uiType, so every CalendarPanel is described by the same
    /// name and path.
    /// </summary>
    public CalendarPanel() : base(uiType)
    {
    }

    public override void OnStart()
    {
        base.OnStart();
        // A new token source is made on each start; its token is used only by the delay in
        // ExitGame.
        cts = new();
        // BossList is read here, so it must be set before OnStart (for example in an object
        // initializer), otherwise this line throws NullReferenceException.
        Debug.Log("thisDay:" + BossList.cardSave.DAYS);

        // The handler is an async lambda, so the click returns at the first await and ExitGame
        // continues on later frames.
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Exit").onClick.AddListener(async () =>
        {
            await ExitGame("Exit");
        });

        // Child buttons are found by exact name "Boss (n)" and each passes its own n, 1 through
        // 24, as the day; LoadGame rebuilds the same name from that number, so the hierarchy names
        // and this format must match.
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Boss (1)").onClick.AddListener(async () =>
        {
            await LoadGame(1);
        });
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Boss (2)").onClick.AddListener(async () =>
        {
            await LoadGame(2);
        });
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Boss (3)").onClick.AddListener(async () =>
        {
            await LoadGame(3);
        });
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Boss (4)").onClick.AddListener(async () =>
        {
            await LoadGame(4);
        });
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Boss (5)").onClick.AddListener(async () =>
        {
            await LoadGame(5);
        });
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Boss (6)").onClick.AddListener(async () =>
        {
            await LoadGame(6);
        });
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Boss (7)").onClick.AddListener(async () =>
        {
            await LoadGame(7);
        });
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Boss (8)").onClick.AddListener(async () =>
        {
            await LoadGame(8);
        });
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Boss (9)").onClick.AddListener(async () =>
        {
            await LoadGame(9);
        });
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Boss (10)").onClick.AddListener(async () =>
        {
            await LoadGame(10);
        });
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Boss (11)").onClick.AddListener(async () =>
        {
            await LoadGame(11);
        });
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Boss (12)").onClick.AddListener(async () =>
        {
            await LoadGame(12);
        });
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Boss (13)").onClick.AddListener(async () =>
        {
            await LoadGame(13);
        });
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Boss (14)").onClick.AddListener(async () =>
        {
            await LoadGame(14);
        });
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Boss (15)").onClick.AddListener(async () =>
        {
            await LoadGame(15);
        });
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Boss (16)").onClick.AddListener(async () =>
        {
            await LoadGame(16);
        });
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Boss (17)").onClick.AddListener(async () =>
        {
            await LoadGame(17);
        });
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Boss (18)").onClick.AddListener(async () =>
        {
            await LoadGame(18);
        });
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Boss (19)").onClick.AddListener(async () =>
        {
            await LoadGame(19);
        });
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Boss (20)").onClick.AddListener(async () =>
        {
            await LoadGame(20);
        });
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Boss (21)").onClick.AddListener(async () =>
        {
            await LoadGame(21);
        });
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Boss (22)").onClick.AddListener(async () =>
        {
            await LoadGame(22);
        });
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Boss (23)").onClick.AddListener(async () =>
        {
            await LoadGame(23);
        });
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Boss (24)").onClick.AddListener(async () =>
        {
            await LoadGame(24);
        });
    }

    async UniTask LoadGame(int NextDay)
    {
        // Disabling the clicked button keeps a second click from starting another load while this
        // one is running.
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, $"Boss ({NextDay})").interactable = false;
        // This panel is popped before the new ones are pushed, so the GamePanel takes its place on
        // the stack rather than sitting above it.
        GameRoot.GetInstance().UIManager_Root.Pop(false);
            
        
        Debug.Log("当前种子为：" + BossList.cardSave.GetSeed() + "/   /当前天数为："+NextDay +"天/   /当前Boss为：" +
        BossList.GetCardBoss(NextDay));

        // The GamePanel gets the save, the boss for the chosen day, the money data, the seed and
        // the list itself; it is pushed first so the loading panel pushed next lies above it.
        GameRoot.GetInstance().UIManager_Root.Push(new GamePanel
        {
            cardSave = BossList.GetCardSave(), cardBoss = BossList.GetCardBoss(NextDay),
            cardMoney = BossList.GetCardMoney(),Seed=BossList.cardSave.GetSeed(),BossList = BossList
        });
        GameRoot.GetInstance().UIManager_Root.Push(new LoadGamePanel());
        // A fixed 5000 ms wait with no token; the Pop that follows removes the top entry, the
        // loading panel, leaving the GamePanel visible.
        await UniTask.Delay(5000);
        GameRoot.GetInstance().UIManager_Root.Pop(false);
        
    }

    async UniTask ExitGame(string button)
    {
        // The button named by the argument (here "Exit") is looked up again by name and disabled
        // during the wait.
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, button).interactable = false;
        // The 500 ms wait runs at Update timing and counts scaled time (ignoreTimeScale is false),
        // so it does not end while Time.timeScale is 0; if cts is cancelled the await throws
        // OperationCanceledException and the scene change below is skipped.
        await UniTask.Delay(500,false,PlayerLoopTiming.Update,cts.Token);
        // The S_Start object supplies the scene name and is handed to LoadScene, which registers
        // it and calls its EnterScene once the scene has loaded.
        S_Start sStart = new S_Start();
        GameRoot.GetInstance().UIManager_Root.Pop(false);
        GameRoot.GetInstance().SceneControl_Root.LoadScene(sStart.SceneName, sStart);
        // LoadScene is async void and returns at its first await, so this runs before the new
        // scene has finished loading.
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, button).interactable = true;
    }


    /// <summary>
    /// These lifecycle overrides only forward to BasePanel and add no behaviour of their own.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }
}
