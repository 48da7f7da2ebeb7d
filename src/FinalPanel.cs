/*
 * Shows the end-of-run screen: it plays a success or failure clip, slides three sections in, fills
 * in run statistics from the shared BossList's card save and a fixed credits list, and offers an
 * exit back to the start scene. The caller must set isSuccess and bossList before the panel
 * starts, because OnStart reads isSuccess and ShowResult reads bossList. ShowResult looks up every
 * text component first, waits half a second, and only then writes the text. ExitGame resets the
 * boss list, slides the sections out and waits for that tween to finish, then pops this panel and
 * loads the start scene.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;

public class FinalPanel : BasePanel
{
    private static readonly string name = "FinalPanel";
    private static readonly string path = "UI/Panel/UsePanel/" + name;
    /// <summary>
    /// Every instance shares this static UIType, and it is handed to the base constructor; the path
    /// resolves to "UI/Panel/UsePanel/FinalPanel".
    /// </summary>
    public static UIType uiType = new UIType(name, path);
    /// <summary>
    /// Picks the clip played in OnStart, the clip stopped in OnDestroy, and the status word; it
    /// defaults to a failure result.
    /// </summary>
    public bool isSuccess = false;
    public BossList bossList;

    private TMPro.TextMeshProUGUI TheDate_Text;
    private TMPro.TextMeshProUGUI Publish_Text;
    private TMPro.TextMeshProUGUI Abandon_Text;
    private TMPro.TextMeshProUGUI Ref_Num_Text;
    private TMPro.TextMeshProUGUI Buy_Num_Text;
    private TMPro.TextMeshProUGUI MosBook_Text;
    private TMPro.TextMeshProUGUI _Status_Text;
    private TMPro.TextMeshProUGUI EndGame_Text;
    private TMPro.TextMeshProUGUI Develop_Text;

    /// <summary>
    /// Opens yellow rich text in front of the status word.
    /// </summary>
    private const string p0 = "<color=yellow>";
    private const string p0_ = "</color=yellow>";
    /// <summary>
    /// These credit lines are joined with newlines into Develop_Text, and each one closes its own
    /// colour tag.
    /// </summary>
    private readonly string p1 = "主程序:<color=yellow>青石</color=yellow>";
    private readonly string p2 = "策划:<color=yellow>?????-未激活</color=yellow>";
    private readonly string p3 = "UI设计:<color=yellow>Nova</color=yellow>";
    private readonly string p4 = "音乐音效:<color=yellow>云</color=yellow>";
    private readonly string p5 = "特效:<color=yellow>Dan Miller</color=yellow>";
    private readonly string p6 = "主美术:<color=yellow>Rose Gray</color=yellow>";
    private readonly string p7 = "美术:<color=yellow>星河</color=yellow>";
    private readonly string p8 = "美术:<color=yellow>松果</color=yellow>";
    private readonly string p9 = "测试:<color=yellow>zz</color=yellow>";

    public FinalPanel() : base(uiType)
    {
    }

    public override void OnStart()
    {
        base.OnStart();
        // OnDestroy chooses the clip to stop from isSuccess again, so isSuccess must not change
        // between start and destroy, or a different clip is stopped.
        AudioManager.GetInstance().Play(isSuccess ? AudioName.Success : AudioName.Failure);
        // With the default argument 0, the sections slide in from their offsets.
        DoMove();
        // The listener only sets off the exit sequence; ExitGame disables this same button so a
        // second click cannot start the exit again.
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Exit").onClick
            .AddListener(async () => { await ExitGame("Exit"); });
        ShowResult();
    }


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
        AudioManager.GetInstance().Stop(isSuccess ? AudioName.Success : AudioName.Failure);
        base.OnDestroy();
    }

    async void ShowResult()
    {
        //卡牌保存
        TheDate_Text =
            UIMethod.GetInstance()
                .GetOrAddComponentInChild<TMPro.TextMeshProUGUI>(ActiveObj, "TheDate_Text");
        Publish_Text =
            UIMethod.GetInstance()
                .GetOrAddComponentInChild<TMPro.TextMeshProUGUI>(ActiveObj, "Publish_Text");
        Abandon_Text =
            UIMethod.GetInstance()
                .GetOrAddComponentInChild<TMPro.TextMeshProUGUI>(ActiveObj, "Abandon_Text");
        Ref_Num_Text =
            UIMethod.GetInstance()
                .GetOrAddComponentInChild<TMPro.TextMeshProUGUI>(ActiveObj, "Ref_Num_Text");
        Buy_Num_Text =
            UIMethod.GetInstance()
                .GetOrAddComponentInChild<TMPro.TextMeshProUGUI>(ActiveObj, "Buy_Num_Text");
        MosBook_Text =
            UIMethod.GetInstance()
                .GetOrAddComponentInChild<TMPro.TextMeshProUGUI>(ActiveObj, "MosBook_Text");
        //总结算
        _Status_Text =
            UIMethod.GetInstance()
                .GetOrAddComponentInChild<TMPro.TextMeshProUGUI>(ActiveObj, "_Status_Text");
        EndGame_Text =
            UIMethod.GetInstance()
                .GetOrAddComponentInChild<TMPro.TextMeshProUGUI>(ActiveObj, "EndGame_Text");
        Develop_Text =
            UIMethod.GetInstance()
                .GetOrAddComponentInChild<TMPro.TextMeshProUGUI>(ActiveObj, "Develop_Text");
        // The 500 ms wait matches the 0.5 s slide-in length, so the text is written after the
        // sections arrive.
        await UniTask.Delay(500);
        //卡牌保存
        //卡牌保存日期
        TheDate_Text.text = "日期:<color=yellow>" + bossList.cardSave.GetDays();
        // The GetDate index selects the counter for each label: 0 plays, 1 discards, 2 refreshes
        // and 3 purchases.
        Publish_Text.text = "出牌次数:<color=yellow>" + bossList.cardSave.GetDate(0);
        Abandon_Text.text = "弃牌次数:<color=yellow>" + bossList.cardSave.GetDate(1);
        Ref_Num_Text.text = "刷新次数:<color=yellow>" + bossList.cardSave.GetDate(2);
        Buy_Num_Text.text = "购买次数:<color=yellow>" + bossList.cardSave.GetDate(3);
        // GetMostBookCardType returns the best recipe type and passes its use count out through
        // num, so a count of 5 shows "共使用了5次".
        MosBook_Text.text = "最佳食谱:<color=yellow>" +
                            bossList.cardSave.GetMostBookCardType(out var num) +
                            "</color=yellow>\n 共使用了<color=yellow>" + num +
                            "</color=yellow>次";
        //总结算
        _Status_Text.text = p0 + (isSuccess ? "成功" : "失败");
        EndGame_Text.text = "感谢你的游玩,期待我们的下次见面";
        Develop_Text.text =
            p1 + "\n" +
            p2 + "\n" +
            p3 + "\n" +
            p4 + "\n" +
            p5 + "\n" +
            p6 + "\n" +
            p7 + "\n" +
            p8 + "\n" +
            p9 + "\n";
    }

    /// <summary>
    /// Returns to the start scene from the named button's click; the button is disabled first so
    /// the sequence runs once per click.
    /// </summary>
    private async UniTask ExitGame(string button)
    {
        //播放动画
        bossList.BossListReset_();
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, button).interactable = false;
        // Any value other than 0 makes DoMove slide the sections back out.
        DoMove(-1);
        // Waiting 500 ms lets the 0.5 s slide-out finish before the panel is removed.
        await UniTask.Delay(500);
        //返回菜单
        var sStart = new S_Start();
        // The panel is popped before the scene loads, so it leaves the UI stack first.
        GameRoot.GetInstance().UIManager_Root.Pop();
        GameRoot.GetInstance().SceneControl_Root.LoadScene(sStart.SceneName, sStart);
    }

    /// <summary>
    /// With 0 it uses From(), which starts each section at its offset and animates it back to its
    /// layout X (Title from -2000, CardSaveDate from -750, Successful from 750). Any other value
    /// animates each section from where it is now out to that same offset. Both run for 0.5 s.
    /// </summary>
    private void DoMove(int isMove = 0)
    {
        if (isMove == 0)
        {
            UIMethod.GetInstance().GetOrAddComponentInChild<UnityEngine.RectTransform>(ActiveObj, "Title")
                .DOAnchorPosX(-2000, .5f).From();
            UIMethod.GetInstance().GetOrAddComponentInChild<UnityEngine.RectTransform>(ActiveObj, "CardSaveDate")
                .DOAnchorPosX(-750, .5f).From();
            UIMethod.GetInstance().GetOrAddComponentInChild<UnityEngine.RectTransform>(ActiveObj, "Successful")
                .DOAnchorPosX(750, .5f).From();
        }
        else
        {
            UIMethod.GetInstance().GetOrAddComponentInChild<UnityEngine.RectTransform>(ActiveObj, "Title")
                .DOAnchorPosX(-2000, .5f);
            UIMethod.GetInstance().GetOrAddComponentInChild<UnityEngine.RectTransform>(ActiveObj, "CardSaveDate")
                .DOAnchorPosX(-750, .5f);
            UIMethod.GetInstance().GetOrAddComponentInChild<UnityEngine.RectTransform>(ActiveObj, "Successful")
                .DOAnchorPosX(750, .5f);
        }
    }
}
