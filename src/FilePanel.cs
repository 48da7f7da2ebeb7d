/*
 * Runs the save-slot screen: four BossList slots, each with day, gold and seed labels, plus Copy,
 * Delete and Seed mode buttons and an Exit button. Each mode button flips its own flag. The first
 * press opens the mode and clears its chosen slot indices; the second press applies the pending
 * action (copy slot A into slot B, reset a slot, or apply edited seeds), then deselects every slot
 * and hides the marker tags. Slot clicks go through SaveGame, which records targets for whichever
 * modes are open, or starts the game scene with that slot when none is open. DoMoveButton holds
 * every tween, chosen by a numeric code, and ChangeSaveShow rewrites all labels from the slots
 * after each change.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;
using System.Text.RegularExpressions;
using UnityEngine.Events;
using System;
using System.Linq;

/// <summary>
/// Panel built from the static uiType; every control is found by child name under ActiveObj, the
/// panel root that the lookups below search.
/// </summary>
public class FilePanel : BasePanel
{
    //是否处于拷贝状态
    private bool iscopy = false;
    /// <summary>
    /// Delete and seed modes work like the copy flag: each is flipped only by its own button, and
    /// while it is true, slot clicks record a target instead of starting the game.
    /// </summary>
    private bool isdele = false;
    private bool isload = false;
    //拷贝位置
    private int copy_A_Index = 0;
    /// <summary>
    /// Slot numbers run 1 to 4, and 0 means nothing chosen; copy_A_Index is the source and
    /// copy_B_Index the destination of the copy.
    /// </summary>
    private int copy_B_Index = 0;
    /// <summary>
    /// Slot picked for deletion, or 0 when none; DeleGame resets that slot on its closing press.
    /// </summary>
    private int dele___Index = 0;
    /// <summary>
    /// Slot whose seed the input field edits, or 0 when none; it also places the CTag marker, which
    /// is the same object as the input field.
    /// </summary>
    private int load___Index = 0;
    //检查是否只执行一次
    bool isone_TAG=false;
    //检查当前是否被选中
    private bool[] isSelected = new bool[5];
    // 预编译的正则表达式
    private readonly Regex digitRegex = new Regex(@"^\d*$");
    /// <summary>
    /// The four slots, found in OnStart by child names BossList1 to BossList4 and reached by number
    /// through GetBossList; each carries the cardSave and cardMoney that the labels read.
    /// </summary>
    private BossList bossList1;
    private BossList bossList2;
    private BossList bossList3;
    private BossList bossList4;

    /// <summary>
    /// Per-slot labels filled by ChangeSaveShow; the seed labels are also rewritten while a seed is
    /// being typed.
    /// </summary>
    private TextMeshProUGUI seed1_Text;
    private TextMeshProUGUI seed2_Text;
    private TextMeshProUGUI seed3_Text;
    private TextMeshProUGUI seed4_Text;
    private TextMeshProUGUI days1_Text;
    private TextMeshProUGUI days2_Text;
    private TextMeshProUGUI days3_Text;
    private TextMeshProUGUI days4_Text;
    private TextMeshProUGUI money1_Text;
    private TextMeshProUGUI money2_Text;
    private TextMeshProUGUI money3_Text;
    private TextMeshProUGUI money4_Text;
    /// <summary>
    /// Mode button captions, switched between prompts as a mode opens, a slot is picked and the
    /// mode closes.
    /// </summary>
    private TextMeshProUGUI CopyButton_Text;
    private TextMeshProUGUI DeleButton_Text;
    private TextMeshProUGUI LoadButton_Text;
    /// <summary>
    /// Input field on the CTag object; its digits become the seed of the slot chosen in seed mode.
    /// </summary>
    private TMP_InputField seedChange_InputField;
    
    private static string name = "FilePanel";
    private static string path = "UI/Panel/UsePanel/FilePanel";
    /// <summary>
    /// Pairs the panel name with its asset path and is handed to the base constructor below.
    /// </summary>
    public static UIType uiType = new UIType(name, path);

    public FilePanel() : base(uiType)
    {
    }

    public override void OnStart()
    {
        // Plays the start sound, tweens the panel in with code 0, caches the slots and labels,
        // then wires all listeners.
        base.OnStart();
        //音效
        AudioManager.GetInstance().Play(AudioName.Start);

        //动画
        DoMoveButton();
        //控件数据
        bossList1 = UIMethod.GetInstance().GetOrAddComponentInChild<BossList>(ActiveObj, "BossList1");
        bossList2 = UIMethod.GetInstance().GetOrAddComponentInChild<BossList>(ActiveObj, "BossList2");
        bossList3 = UIMethod.GetInstance().GetOrAddComponentInChild<BossList>(ActiveObj, "BossList3");
        bossList4 = UIMethod.GetInstance().GetOrAddComponentInChild<BossList>(ActiveObj, "BossList4");
        seed1_Text = UIMethod.GetInstance().GetOrAddComponentInChild<TextMeshProUGUI>(ActiveObj, "Seed1");
        seed2_Text = UIMethod.GetInstance().GetOrAddComponentInChild<TextMeshProUGUI>(ActiveObj, "Seed2");
        seed3_Text = UIMethod.GetInstance().GetOrAddComponentInChild<TextMeshProUGUI>(ActiveObj, "Seed3");
        seed4_Text = UIMethod.GetInstance().GetOrAddComponentInChild<TextMeshProUGUI>(ActiveObj, "Seed4");
        days1_Text = UIMethod.GetInstance().GetOrAddComponentInChild<TextMeshProUGUI>(ActiveObj, "Days1");
        days2_Text = UIMethod.GetInstance().GetOrAddComponentInChild<TextMeshProUGUI>(ActiveObj, "Days2");
        days3_Text = UIMethod.GetInstance().GetOrAddComponentInChild<TextMeshProUGUI>(ActiveObj, "Days3");
        days4_Text = UIMethod.GetInstance().GetOrAddComponentInChild<TextMeshProUGUI>(ActiveObj, "Days4");
        money1_Text = UIMethod.GetInstance().GetOrAddComponentInChild<TextMeshProUGUI>(ActiveObj, "Money1");
        money2_Text = UIMethod.GetInstance().GetOrAddComponentInChild<TextMeshProUGUI>(ActiveObj, "Money2");
        money3_Text = UIMethod.GetInstance().GetOrAddComponentInChild<TextMeshProUGUI>(ActiveObj, "Money3");
        money4_Text = UIMethod.GetInstance().GetOrAddComponentInChild<TextMeshProUGUI>(ActiveObj, "Money4");
        // Must come after every slot and label lookup above, since it reads all four slots and
        // writes all twelve labels.
        ChangeSaveShow();
        CopyButton_Text = UIMethod.GetInstance().GetOrAddComponentInChild<TextMeshProUGUI>(ActiveObj, "CopyText");
        DeleButton_Text = UIMethod.GetInstance().GetOrAddComponentInChild<TextMeshProUGUI>(ActiveObj, "DeleText");
        LoadButton_Text = UIMethod.GetInstance().GetOrAddComponentInChild<TextMeshProUGUI>(ActiveObj, "LoadText");
        seedChange_InputField = UIMethod.GetInstance().GetOrAddComponentInChild<TMP_InputField>(ActiveObj, "CTag");
        
        //种子数值更改监控
        seedChange_InputField.onValueChanged.AddListener(OnSeedInputChanged);
        //控制按钮方法
        //退出按钮
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "ExitButton").onClick.AddListener(async() => await ExitGame(button: "ExitButton"));
        //拷贝存档按钮
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "CopyButton").onClick.AddListener(async() => await CopyGame(button: "CopyButton"));
        //删除存档按钮
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "DeleButton").onClick.AddListener(async() => await DeleGame(button: "DeleButton"));
        //加载种子按钮
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "LoadButton").onClick.AddListener(async() => await LoadGame(button: "LoadButton"));
        //存档1-4按钮
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Save1").onClick.AddListener(async() => await SaveGame(button: "Save1",save_num: 1));
        // Each slot button passes its own child name and slot number; SaveGame uses the name to
        // disable and rescale that button and the number to index slots.
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Save2").onClick.AddListener(async() => await SaveGame(button: "Save2",save_num: 2));
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Save3").onClick.AddListener(async() => await SaveGame(button: "Save3",save_num: 3));
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Save4").onClick.AddListener(async() => await SaveGame(button: "Save4",save_num: 4));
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
        // Stops the start sound that OnStart began.
        AudioManager.GetInstance().Stop(AudioName.Start);
        base.OnDestroy();
    }
    /// <summary>
    /// 退出游戏
    /// </summary>
    private async UniTask ExitGame(string button)
    {
        // A slot click still inside its delay goes first; once leaving, no slot can be clicked.
        if (isone_TAG)
        {
            return;
        }
        // Disabling the button and the whole CanvasGroup blocks every further click for the 500 ms
        // of the exit tween.
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, button).interactable = false;
        UIMethod.GetInstance().GetOrAddComponent<CanvasGroup>(ActiveObj).interactable = false;
        AudioManager.GetInstance().Play(AudioName.Button);
        // -1 lies outside 0 to 10, so it reaches the default branch, which slides the title, slots
        // and buttons off screen.
        DoMoveButton(isMove: -1);
        await UniTask.Delay(500);
        // This panel is popped and a StartPanel with ContinueFlag set is pushed only after the
        // exit tween has had its 500 ms.
        GameRoot.GetInstance().UIManager_Root.Pop(false);
        GameRoot.GetInstance().UIManager_Root.Push(new StartPanel { ContinueFlag = true });
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, button).interactable = true;
    }
    /// <summary>
    /// 拷贝游戏存档
    /// </summary>
    private async UniTask CopyGame(string button)
    {
        // The button stays disabled until the 500 ms delay at the end, so a rapid second press
        // cannot flip the mode again while its tweens run.
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, button).interactable = false;
        //音效
        AudioManager.GetInstance().Play(AudioName.Button);
        //图标动画
        DoMoveButton(isMove: iscopy ? 2 : 1);
        //拷贝状态切换
        iscopy = !iscopy;

        //如果开启拷贝状态-初始化拷贝序置0
        if (iscopy)
        {
            // Opening always starts with no source and no destination.
            copy_A_Index = copy_B_Index = 0;
            CopyButton_Text.text = "选择拷贝";
        }
        //否则表示关闭拷贝状态
        else
        {
            CopyButton_Text.text = "拷贝";
            //如果A与B位置都已选择
            if (copy_A_Index != 0 && copy_B_Index != 0)
            {
                Debug.Log("完成A-->Bcopy" + "copy_A_Index = " + copy_A_Index + " copy_B_Index = " + copy_B_Index);
                // Copy hands out the source's cardSave and cardMoney, which Init takes by ref into
                // the destination; ChangeSaveShow then shows them in slot B's labels.
                GetBossList(copy_A_Index).Copy(out var cardSave, out var cardMoney);
                GetBossList(copy_B_Index).Init(ref cardSave, ref cardMoney);
                //存档展示切换
                ChangeSaveShow();
                copy_A_Index = copy_B_Index = 0;
            }
            // Closing clears every selection whether or not a copy ran: each slot is scaled back
            // with code 6, and code 10 pulls all four markers off screen.
            for (int i = 1; i <= 4; i++)
            {
                isSelected[i] = false;
                DoMoveButton(6, "Save" + i);
            }
            DoMoveButton(10);
        }
        await UniTask.Delay(500);
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, button).interactable = true;
    }
    /// <summary>
    /// 删除游戏存档
    /// </summary>
    private async UniTask DeleGame(string button)
    {
        // Same two-press pattern as CopyGame, with codes 3 and 4 for the button tweens and a 500
        // ms lock at the end.
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, button).interactable = false;
        //音效
        AudioManager.GetInstance().Play(AudioName.Button);
        //动画
        DoMoveButton(isMove: isdele ? 4 : 3);
        //切换删除状态
        isdele = !isdele;
        //如果是删除状态
        if (isdele)
        {
            dele___Index = 0;
            DeleButton_Text.text = "选择删除";
        }
        else
        {
            DeleButton_Text.text = "删除";
            // Only a picked slot is reset; with none picked, the second press just leaves delete
            // mode.
            if (dele___Index != 0)
            {
                Debug.Log("完成初始化dele___Index = " + dele___Index);
                GetBossList(dele___Index).BossListReset_();
                ChangeSaveShow();
                dele___Index = 0;
            }
            for (int i = 1; i <= 4; i++)
            {
                isSelected[i] = false;
                DoMoveButton(6, "Save" + i);
            }
            DoMoveButton(10);
        }
        await UniTask.Delay(500);
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, button).interactable = true;
    }
    /// <summary>
    /// 加载种子
    /// </summary>
    private async UniTask LoadGame(string button)
    {
        // Same two-press pattern as CopyGame, with codes 7 and 8 for the button tweens.
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, button).interactable = false;
        //音效
        AudioManager.GetInstance().Play(AudioName.Button);
        //动画
        DoMoveButton(isMove: isload ? 8 : 7);
        //切换加载状态
        isload = !isload;
        //如果是加载状态
        if (isload)
        {
            load___Index = 0;
            LoadButton_Text.text = "选择种子";
        }
        else
        {
            LoadButton_Text.text = "种子";
            //数据修改操作
            bossList1.SetBossType(bossList1.cardSave.seed);
            bossList2.SetBossType(bossList2.cardSave.seed);
            bossList3.SetBossType(bossList3.cardSave.seed);
            bossList4.SetBossType(bossList4.cardSave.seed);
            ChangeSaveShow();
            load___Index = 0;
            for (int i = 1; i <= 4; i++)
            {
                isSelected[i] = false;
                DoMoveButton(6, "Save" + i);
            }
            DoMoveButton(10);
        }
        await UniTask.Delay(500);
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, button).interactable = true;
    }
    /// <summary>
    /// 选择存档
    /// </summary>
    private async UniTask SaveGame(string button,int save_num)
    {
        // While one slot click is still waiting on its delay, clicks on any slot return at once;
        // the flag is cleared only on the method's last line.
        if(isone_TAG)
        {
            return;
        }
        isone_TAG = true;
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, button).interactable = false;
        //音效
        AudioManager.GetInstance().Play(AudioName.Button);

        //动画出现
        isSelected[save_num] = !isSelected[save_num];
        // isSelected has five entries, so slot numbers index it directly and entry 0 stays unused;
        // the toggled value picks code 5 (enlarge) or 6 (restore) for this slot's button.
        DoMoveButton(isMove: isSelected[save_num] ? 5 : 6, button);
        // The mode branches run after the tween delay and are separate ifs, so each open mode
        // handles the same click.
        await UniTask.Delay(500);

        //是删除状态下的点击
        if (isdele)
        {
            //如果目标方块被按下
            if (isSelected[save_num])
            {
                // A new pick moves the single delete target: with slot 2 picked, clicking 4 gives
                // dele___Index 4 and shrinks slot 2.
                DeleButton_Text.text = "确认删除";
                //------如果之前选择过-取消之前的选择

                if (dele___Index != 0)
                {
                    isSelected[dele___Index] = false;
                    DoMoveButton(6, "Save" + dele___Index);
                }
                //初始化选择位置
                dele___Index = save_num;
            }

            //如果取消选择
            else
            {
                // Deselecting a slot clears the target only when it was that slot.
                if (dele___Index == save_num)
                {
                    DeleButton_Text.text = "选择删除";
                    dele___Index = 0;
                }

            }
            DoMoveButton(9);
            Debug.Log("dele___Index = " + dele___Index);
            Debug.Log("isSelected[1]-[4]" + isSelected[1] + "-" + isSelected[2] + "-" + isSelected[3] + "-" + isSelected[4]);
        }
        //是拷贝状态下的点击
        if (iscopy)
        {
            //如果目标方块被按下
            if (isSelected[save_num])
            {
                //如果A目标位置未选择-那么选中后则为A目标位置
                if (copy_A_Index == 0)
                {
                    // With no source chosen yet, the clicked slot becomes the source.
                    CopyButton_Text.text = "选择拷贝";
                    copy_A_Index = save_num;
                }
                //如果B目标位置未选择,且与A不同-那么选中后则为B目标位置
                else if (copy_B_Index == 0 && copy_A_Index != save_num)
                {
                    CopyButton_Text.text = "确认拷贝";
                    copy_B_Index = save_num;
                }
                //如果AB目标位置都被选择-那么断开前一个选择-选中后则变为AB
                else if (copy_B_Index != 0)
                {
                    // With both ends set, the new slot replaces B: A=1, B=2, click 3 leaves A=1,
                    // B=3 and shrinks slot 2.
                    CopyButton_Text.text = "确认拷贝";
                    isSelected[copy_B_Index] = false;
                    DoMoveButton(6, "Save" + copy_B_Index);
                    copy_B_Index = save_num;
                }
            }
            //如果取消选择
            else
            {
                //如果A目标位置被直接取消选择
                if (copy_A_Index == save_num)
                {
                    // Dropping the source promotes the destination: A=1, B=3, click 1 leaves A=3,
                    // B=0; with no B set, A becomes 0.
                    CopyButton_Text.text = "选择拷贝";
                    isSelected[copy_A_Index] = false;
                    DoMoveButton(6, "Save" + copy_A_Index);
                    copy_A_Index = copy_B_Index;
                    copy_B_Index = 0;

                }
                //如果B目标位置被取消选择
                else if (copy_B_Index == save_num)
                {
                    CopyButton_Text.text = "选择拷贝";
                    isSelected[copy_B_Index] = false;
                    DoMoveButton(6, "Save" + copy_B_Index);
                    copy_B_Index = 0;

                }
            }
            // Code 9 places each marker at x = index*400 - 1000 (slot 1 at -600, 2 at -200, 3 at
            // 200, 4 at 600) and parks an unset marker at -2000.
            DoMoveButton(9);
            Debug.Log("copy_A_Index = " + copy_A_Index + " copy_B_Index = " + copy_B_Index);
            Debug.Log("isSelected[1]-[4]" + isSelected[1] + "-" + isSelected[2] + "-" + isSelected[3] + "-" + isSelected[4]);
        }
        //是加载状态下的点击
        if (isload)
        {
            //如果目标方块被按下
            if (isSelected[save_num])
            {
                // A new pick moves the single seed target and deselects the previous slot, as in
                // delete mode.
                LoadButton_Text.text = "输入种子";
                //------如果之前选择过-取消之前的选择

                if (load___Index != 0)
                {
                    isSelected[load___Index] = false;
                    DoMoveButton(6, "Save" + load___Index);
                }
                //初始化选择位置
                load___Index = save_num;
            }

            //如果取消选择
            else
            {
                if (load___Index == save_num)
                {

                    LoadButton_Text.text = "选择种子";
                    load___Index = 0;
                }

            }
            // Moves CTag, the input field, under the picked slot, or off screen when none is
            // picked.
            DoMoveButton(9);
            Debug.Log("dele___Index = " + load___Index);
            // Labels left with the empty-seed prompt show their stored seed again.
            ChangeSaveShow();
            // The field is preloaded with the picked slot's stored seed so editing starts from it,
            // or emptied when no slot is picked.
            seedChange_InputField.text = load___Index != 0 ? GetBossList(load___Index).cardSave.seed.ToString() : "";
            Debug.Log("isSelected[1]-[4]" + isSelected[1] + "-" + isSelected[2] + "-" + isSelected[3] + "-" + isSelected[4]);
        }
        //如果是进入游戏
        if (!isdele && !iscopy && !isload)
        {
            // With no mode open, a click starts the game: this slot's BossList goes into an S_Game
            // and its scene loads, and the button and flag are still restored afterwards.
            S_Game scene = new S_Game { bossList = GetBossList(save_num) };
            GameRoot.GetInstance().SceneControl_Root.LoadScene(scene.SceneName, scene);
        }
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, button).interactable = true;
        //执行标记置false
        isone_TAG = false;
    }

    

    /// <summary>
    /// 修改输入框查的种子
    /// </summary>
    private void OnSeedInputChanged(string inputText)
    {
        //如果不是数字
        if (!digitRegex.IsMatch(inputText))
        {
            // 过滤非数字字符并更新输入框
            string filteredText = new string(inputText.Where(c => char.IsDigit(c)).ToArray());
            // The regex also matches an empty string, so only text holding a non-digit gets here;
            // stripping keeps the digits in order, e.g. 12a34 becomes 1234.
            seedChange_InputField.SetTextWithoutNotify(filteredText); // 避免递归调用
            // The digits that are left are then taken as if typed.
            OnSeedInputChanged(filteredText);
        }
        //如果输入的种子可内容溢出
        else if (inputText.Length > 6)
        {
            // 截断超过6位的字符
            string validText = inputText.Substring(0, 6);
            seedChange_InputField.SetTextWithoutNotify(validText);
            // At most two re-entries happen, e.g. 12a34567 becomes 1234567, then 123456; six
            // digits cap the value at 999999, so the int.Parse below fits an int.
            OnSeedInputChanged(validText);
        }
        // 在这里处理有效的输入内容，比如更新种子
        else if (isload && load___Index != 0)
        {
            // Edits land only in seed mode with a slot picked; otherwise the filtered text just
            // stays in the field.
            var temp = GetBossList(load___Index);
            if (temp != null)
            {
                if (!string.IsNullOrEmpty(inputText))
                {

                    // The seed is written into the slot's cardSave at once, and LoadGame's closing
                    // press then passes it to SetBossType.
                    temp.cardSave.seed = int.Parse(inputText);
                    switch (load___Index)
                    {
                        case 1:
                            seed1_Text.text = "当前种子: " + temp.cardSave.seed;
                            break;
                        case 2:
                            seed2_Text.text = "当前种子: " + temp.cardSave.seed;
                            break;
                        case 3:
                            seed3_Text.text = "当前种子: " + temp.cardSave.seed;
                            break;
                        case 4:
                            seed4_Text.text = "当前种子: " + temp.cardSave.seed;
                            break;
                    }
                }
                else
                {
                    // An empty field leaves the stored seed as it was and puts a prompt in that
                    // slot's seed label instead.
                    switch (load___Index)
                    {
                        case 1:
                            seed1_Text.text = "种子不为空";
                            break;
                        case 2:
                            seed2_Text.text = "种子不为空";
                            break;
                        case 3:
                            seed3_Text.text = "种子不为空";
                            break;
                        case 4:
                            seed4_Text.text = "种子不为空";
                            break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 通过序号返回BossList物体
    /// </summary>
    /// <param name="save_num"></param>
    /// <returns></returns>
    private BossList GetBossList(int save_num)
    {
        // Maps slot numbers 1 to 4 to the cached slots; any other number, including 0 for none,
        // yields null, which is why callers check the index first.
        switch (save_num)
        {
            case 1:
                return bossList1;
            case 2:
                return bossList2;
            case 3:
                return bossList3;
            case 4:
                return bossList4;
        }
        return null;
    }
    /// <summary>
    /// 存档天数与金币展示
    /// </summary>
    private void ChangeSaveShow()
    {
        // Days are shown one-based, so GetDays() of 0 shows as [1]; every label of every slot is
        // rewritten on each call.
        days1_Text.text = "[" + (bossList1.cardSave.GetDays() + 1) + "]";
        days2_Text.text = "[" + (bossList2.cardSave.GetDays() + 1) + "]";
        days3_Text.text = "[" + (bossList3.cardSave.GetDays() + 1) + "]";
        days4_Text.text = "[" + (bossList4.cardSave.GetDays() + 1) + "]";

        money1_Text.text = "金币: " + bossList1.cardMoney.GetGoldCoin();
        money2_Text.text = "金币: " + bossList2.cardMoney.GetGoldCoin();
        money3_Text.text = "金币: " + bossList3.cardMoney.GetGoldCoin();
        money4_Text.text = "金币: " + bossList4.cardMoney.GetGoldCoin();

        // These use GetSeed(), while OnSeedInputChanged writes cardSave.seed straight into the
        // single label being edited.
        seed1_Text.text = "当前种子: " + bossList1.cardSave.GetSeed();
        seed2_Text.text = "当前种子: " + bossList2.cardSave.GetSeed();
        seed3_Text.text = "当前种子: " + bossList3.cardSave.GetSeed();
        seed4_Text.text = "当前种子: " + bossList4.cardSave.GetSeed();
    }

    /// <summary>
    /// 按钮和面板的动画
    /// </summary>
    /// <param name="isMove">0-入场 1-拷贝切换启动 2-拷贝切换关闭 3-删除切换启动 4-删除切换关闭，5-存档位置按钮启动
    /// 6-存档位置按钮关闭 7-加载种子按钮启动 8-加载种子按钮关闭 9-查找位置判断方框移动 10-查找位置判断方框关闭 其他-退出</param>
    /// <param name="savename">存档位置按钮(1-4)的Button标识</param>
    private void DoMoveButton(int isMove = 0,string savename = "")
    {
        // Tweens are started here and not awaited; callers that need them finished wait 500 ms,
        // matching the 0.5 s durations.
        switch (isMove)
        {
            case 0:
                //退回原位
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Title")
                    .DOAnchorPosX(-5000, 0.5f).From();
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Saves")
                    .DOAnchorPosX(1500, 0.5f).From();
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ExitButton")
                    .DOAnchorPosY(-600, 0.5f).From();
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "CopyButton")
                    .DOAnchorPosY(-600, 0.5f).From();
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "DeleButton")
                    .DOAnchorPosY(-600, 0.5f).From();
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "LoadButton")
                    .DOAnchorPosY(-600, 0.5f).From();
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ATag")
                .DOAnchorPosX(-2000, 0.1f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "BTag")
                .DOAnchorPosX(-2000, 0.1f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "CTag")
                .DOAnchorPosX(-2000, 0.1f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "DTag")
                .DOAnchorPosX(-2000, 0.1f);
                break;
            // Opening cases 1, 3 and 7 send the other three buttons to y -1000 and scale the mode
            // button to 1.2; closing cases 2, 4 and 8 bring them back to y 100 and scale 1.
            case 1:
                //除了拷贝按钮的其他按钮下滑
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ExitButton")
                    .DOAnchorPosY(-1000, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "CopyButton")
                    .DOScale(new Vector3(1.2F,1.2F,1.2F), 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "DeleButton")
                    .DOAnchorPosY(-1000, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "LoadButton")
                    .DOAnchorPosY(-1000, 0.5f);

                break;
            case 2:
                //回到原位
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ExitButton")
                    .DOAnchorPosY(100, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "CopyButton")
                    .DOScale(new Vector3(1F, 1F, 1F), 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "DeleButton")
                    .DOAnchorPosY(100, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "LoadButton")
                    .DOAnchorPosY(100, 0.5f);

                break;
            case 3:
                //除了删除按钮的其他按钮下滑
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ExitButton")
                    .DOAnchorPosY(-1000, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "CopyButton")
                    .DOAnchorPosY(-1000, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "DeleButton")
                    .DOScale(new Vector3(1.2F, 1.2F, 1.2F), 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "LoadButton")
                    .DOAnchorPosY(-1000, 0.5f);
                break;
            case 4:
                //回到原位
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ExitButton")
                    .DOAnchorPosY(100, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "CopyButton")
                    .DOAnchorPosY(100, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "DeleButton")
                    .DOScale(new Vector3(1F, 1F, 1F), 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "LoadButton")
                    .DOAnchorPosY(100, 0.5f);

                break;
            case 5:
                //点击某一点放大
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, savename)
                    .DOScale(new Vector3(1.2F, 1.2F, 1.2F), 0.5f);
                break;
            case 6:
                //回到原位
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, savename)
                    .DOScale(new Vector3(1F, 1F, 1F), 0.5f);
                break;
            case 7:
                //除了加载按钮的其他按钮下滑
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ExitButton")
                    .DOAnchorPosY(-1000, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "CopyButton")
                    .DOAnchorPosY(-1000, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "DeleButton")
                    .DOAnchorPosY(-1000, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "LoadButton")
                    .DOScale(new Vector3(1.2F, 1.2F, 1.2F), 0.5f);
                break;
            case 8:
                //回到原位
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ExitButton")
                    .DOAnchorPosY(100, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "CopyButton")
                    .DOAnchorPosY(100, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "DeleButton")
                    .DOAnchorPosY(100, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "LoadButton")
                    .DOScale(new Vector3(1F, 1F, 1F), 0.5f);
                break;
            case 9:
                //把查找框到目标位置
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ATag")
                    .DOAnchorPosX(copy_A_Index == 0 ? -2000 : ((copy_A_Index * 400) - 1000), 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "BTag")
                    .DOAnchorPosX(copy_B_Index == 0 ? -2000 : ((copy_B_Index * 400) - 1000), 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "CTag")
                    .DOAnchorPosX(load___Index == 0 ? -2000 : ((load___Index * 400) - 1000), 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "DTag")
                    .DOAnchorPosX(dele___Index == 0 ? -2000 : ((dele___Index * 400) - 1000), 0.5f);
                break;
            case 10:
                //把查找框移出去
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ATag")
                    .DOAnchorPosX(-2000, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "BTag")
                    .DOAnchorPosX(-2000, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "CTag")
                    .DOAnchorPosX(-2000, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "DTag")
                    .DOAnchorPosX(-2000, 0.5f);
                break;
            default:
                // Exit animation for ExitGame's -1: it moves toward the same offsets as the entry
                // without From(), except the slot area goes to x 3000.
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Title")
                    .DOAnchorPosX(-5000, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "Saves")
                    .DOAnchorPosX(3000, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "ExitButton")
                    .DOAnchorPosY(-600, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "CopyButton")
                    .DOAnchorPosY(-600, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "DeleButton")
                    .DOAnchorPosY(-600, 0.5f);
                UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "LoadButton")
                    .DOAnchorPosY(-600, 0.5f);
                break;
        }
    }

}
