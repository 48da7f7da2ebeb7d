using UnityEngine;

/// <summary>
/// 游戏根节点：开始场景里的唯一入口，跨场景保留，持有UI栈与场景控制，并加载与保存四个存档
/// </summary>
public class GameRoot : MonoBehaviour
{
    private static GameRoot instance;

    public UIManager UIManager_Root;
    public SceneControl SceneControl_Root;

    //存档加载管理
    private GameDate gameDate;

    public static GameRoot GetInstance()
    {
        if (instance == null)
        {
            Debug.LogError("GameRoot is not initialized");
        }
        return instance;
    }

    void Awake()
    {
        // A second GameRoot, from loading the start scene again, removes itself like AudioManager.
        if (instance == null)
            instance = this;
        else
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        UIManager_Root = new UIManager();
        SceneControl_Root = new SceneControl();

        gameDate = ScriptableObject.CreateInstance<GameDate>();
        gameDate.Load();
    }

    /// <summary>
    /// Runs after every Awake of the scene, so AudioManager is ready for the first panel.
    /// </summary>
    void Start()
    {
        S_Start start = new S_Start();
        SceneControl_Root.dict_scene.Add(start.SceneName, start);

        UIManager_Root.CanvasObj = UIMethod.GetInstance().FindCanvas("CanvasRoot");
        UIManager_Root.Push(new StartPanel());
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    void OnApplicationQuit()
    {
        if (instance == this)
            gameDate.Save();
    }
}
