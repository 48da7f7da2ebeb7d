/*
 * Shows a 24-day calendar of boss fights, fills in the cards up to two past the last beaten day,
 * slides the calendar into place and hands the chosen day to the game panels. OnStart builds the
 * cards through IniDateArea and SetupDateArea, moves the AllContainer strip by a multiple of bias,
 * and then lets DoMove animate the last step. ExitGame later calls DoMove(-1), which slides the
 * strip back by the same total. BossList must be set before OnStart, because every step reads the
 * beaten-day count and the boss data from it. Picking a day locks the panel, pops it and pushes a
 * GamePanel with a CheckoutPanel above it.
 */
using System;
using DG.Tweening;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class NewCalendarPanel : BasePanel
{
    private static readonly string name = "NewCalendarPanel";
    private static readonly string path = "UI/Panel/UsePanel/NewCalendarPanel";
    /// <summary>
    /// Built once and passed to the BasePanel constructor, so every instance shares the same name
    /// and resource path.
    /// </summary>
    public static UIType uiType = new UIType(name, path);
    /// <summary>
    /// Horizontal step, in local units, by which AllContainer moves per day; being negative, it
    /// moves the strip left. IniDateArea and both DoMove cases work in whole multiples of it.
    /// </summary>
    const float bias = -722.5f;

    /// <summary>
    /// Assigned by whoever pushes this panel, before OnStart runs. It supplies the save (days
    /// beaten, seed) and the boss for each day, and LoadGame passes the same instance on to the
    /// next panels.
    /// </summary>
    public BossList BossList;

    public NewCalendarPanel() : base(uiType)
    {
    }

    public override void OnStart()
    {
        base.OnStart();
        // Paired with the Stop call in OnDestroy.
        AudioManager.GetInstance().Play(AudioName.Start);

        // Order matters: IniDateArea sets the strip's starting offset first, because DoMove tweens
        // relative to wherever the strip already is.
        IniDateArea();
        DoMove();

        // Enables the card just after the last beaten day. With 3 days beaten this is "DateArea
        // (4)"; with all 24 beaten there is none.
        if (BossList.cardSave.GetDays() < 24)
        {
            UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, $"DateArea ({BossList.cardSave.GetDays() + 1})").interactable =
                true;
        }

        Debug.Log($"thisDay:{BossList.cardSave.GetDays()}");

        //Exit
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "Exit").onClick.AddListener(async () =>
        {
            // The button name is passed so that ExitGame can disable this same button.
            await ExitGame("Exit");
        });

        //Day1~24
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "DateArea (1)").onClick.AddListener(async () =>
        {
            // Each card passes its own 1-based number, which must match both the card's object
            // name and the day index that BossList uses for bosses.
            await LoadGame(1);
        });

        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "DateArea (2)").onClick.AddListener(async () =>
        {
            await LoadGame(2);
        });

        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "DateArea (3)").onClick.AddListener(async () =>
        {
            await LoadGame(3);
        });

        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "DateArea (4)").onClick.AddListener(async () =>
        {
            await LoadGame(4);
        });

        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "DateArea (5)").onClick.AddListener(async () =>
        {
            await LoadGame(5);
        });

        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "DateArea (6)").onClick.AddListener(async () =>
        {
            await LoadGame(6);
        });

        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "DateArea (7)").onClick.AddListener(async () =>
        {
            await LoadGame(7);
        });

        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "DateArea (8)").onClick.AddListener(async () =>
        {
            await LoadGame(8);
        });

        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "DateArea (9)").onClick.AddListener(async () =>
        {
            await LoadGame(9);
        });

        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "DateArea (10)").onClick.AddListener(async () =>
        {
            await LoadGame(10);
        });

        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "DateArea (11)").onClick.AddListener(async () =>
        {
            await LoadGame(11);
        });

        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "DateArea (12)").onClick.AddListener(async () =>
        {
            await LoadGame(12);
        });

        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "DateArea (13)").onClick.AddListener(async () =>
        {
            await LoadGame(13);
        });

        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "DateArea (14)").onClick.AddListener(async () =>
        {
            await LoadGame(14);
        });

        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "DateArea (15)").onClick.AddListener(async () =>
        {
            await LoadGame(15);
        });

        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "DateArea (16)").onClick.AddListener(async () =>
        {
            await LoadGame(16);
        });

        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "DateArea (17)").onClick.AddListener(async () =>
        {
            await LoadGame(17);
        });

        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "DateArea (18)").onClick.AddListener(async () =>
        {
            await LoadGame(18);
        });

        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "DateArea (19)").onClick.AddListener(async () =>
        {
            await LoadGame(19);
        });

        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "DateArea (20)").onClick.AddListener(async () =>
        {
            await LoadGame(20);
        });

        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "DateArea (21)").onClick.AddListener(async () =>
        {
            await LoadGame(21);
        });

        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "DateArea (22)").onClick.AddListener(async () =>
        {
            await LoadGame(22);
        });

        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "DateArea (23)").onClick.AddListener(async () =>
        {
            await LoadGame(23);
        });

        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, "DateArea (24)").onClick.AddListener(async () =>
        {
            await LoadGame(24);
        });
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
        AudioManager.GetInstance().Stop(AudioName.Start);
        base.OnDestroy();
    }

    /// <summary>
    /// Plays the click feedback, waits for the card's 0.5 s scale tween to finish, then replaces
    /// this panel with the game for NextDay.
    /// </summary>
    async UniTask LoadGame(int NextDay)
    {
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, $"DateArea ({NextDay})").interactable = false;
        // The whole panel is locked too, so Exit cannot pop the day that this click opens.
        UIMethod.GetInstance().GetOrAddComponent<CanvasGroup>(ActiveObj).interactable = false;
        AudioManager.GetInstance().Play(AudioName.Button);
        UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, $"DateArea ({NextDay})").DOScale(1.1f, 0.5f);
        // 500 ms matches the DOScale duration above, so the pop happens only after the card has
        // grown.
        await UniTask.Delay(500);
        // This panel is removed before the new ones are pushed, so it does not stay under them on
        // the stack.
        GameRoot.GetInstance().UIManager_Root.Pop(false);
        Debug.Log(
            $"当前种子为：{BossList.cardSave.GetSeed()}/   /当前天数为：{NextDay}天/   /当前Boss为：{BossList.GetCardBoss(NextDay)}");
        // Everything the game needs comes from BossList: the save, the money, the seed and the
        // boss picked for NextDay.
        GameRoot.GetInstance().UIManager_Root.Push(new GamePanel()
            { cardSave = BossList.GetCardSave(), cardBoss = BossList.GetCardBoss(NextDay), cardMoney = BossList.GetCardMoney(), Seed = BossList.cardSave.GetSeed(), BossList = BossList});
        // Pushed after GamePanel, so CheckoutPanel sits on top of it.
        GameRoot.GetInstance().UIManager_Root.Push(new CheckoutPanel(){BossList = BossList});
    }

    /// <summary>
    /// Slides the calendar back out, waits for the slide, then pops this panel and loads the start
    /// scene.
    /// </summary>
    async UniTask ExitGame(string button)
    {
        UIMethod.GetInstance().GetOrAddComponentInChild<Button>(ActiveObj, button).interactable = false;
        UIMethod.GetInstance().GetOrAddComponent<CanvasGroup>(ActiveObj).interactable = false;
        AudioManager.GetInstance().Play(AudioName.Button);
        DoMove(-1);
        // 1500 ms equals DoMove's 1.5 s moveDuration, so the scene change starts only after the
        // slide ends.
        await UniTask.Delay(1500);
        S_Start start = new S_Start();
        GameRoot.GetInstance().UIManager_Root.Pop(false);
        GameRoot.GetInstance().SceneControl_Root.LoadScene(start.SceneName, start);
    }

    /// <summary>
    /// Maps a card number to a weekday label on a six-step cycle, so Saturday and Sunday share one
    /// card. Cards 1 to 5 get weekdays, card 6 gets the joint label, and card 7 starts again at
    /// Monday. A negative input gives a negative remainder and falls to the empty default.
    /// </summary>
    string ToDayType(int date)
    {
        switch (date % 6)
        {
            case 0:
                return "六&日";
            case 1:
                return "一";
            case 2:
                return "二";
            case 3:
                return "三";
            case 4:
                return "四";
            case 5:
                return "五";
            default:
                return "";
        }
    }

    /// <summary>
    /// Turns a card number (1 to 24) into a date label. Each block of six cards spans seven dates,
    /// so the date skips one after every sixth card: level 6 gives day1 = 6 + 0 = 6 and
    /// "Day6&amp;7", level 7 gives 7 + 1 = 8 and "Day8", and level 24 gives 24 + 3 = 27 and
    /// "Day27&amp;28".
    /// </summary>
    string LevelToDateLabel(int level)
    {
        if (level < 1 || level > 24)
        {
            throw new ArgumentOutOfRangeException(nameof(level));
        }

        // 6个等级对应7个日期，故每过6个等级日期+1
        int day1 = level + (level - 1) / 6;

        // Only the sixth card of each block covers two dates; day2 is capped at 30.
        if (level % 6 == 0)
        {
            int day2 = Math.Min(day1 + 1, 30);
            if (day2 == day1 && day1 > 1)
            {
                return $"{day1 - 1}&{day1}";
            }
            return $"Day{day1}&{day2}";
        }
        else
        {
            return $"Day{day1}";
        }
    }

    /// <summary>
    /// Fills the weekday, date, reward, boss and status texts of one card, found by name under
    /// ActiveObj. isPassed replaces the boss description in the status text with the passed label.
    /// </summary>
    void SetupDateArea(int index, bool isPassed)
    {
        var area = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, $"DateArea ({index})");
        var dayType = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(area.gameObject, "DayType");
        UIMethod.GetInstance().GetOrAddComponentInChild<TMPro.TextMeshProUGUI>(dayType.gameObject, "ATitle2").text = "星期" + ToDayType(index);
        var container = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(area.gameObject, "Container");
        var date = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(container.gameObject, "Date");
        UIMethod.GetInstance().GetOrAddComponentInChild<TMPro.TextMeshProUGUI>(date.gameObject, "ATitle2").text = LevelToDateLabel(index);
        var reward = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(container.gameObject, "Reward");
        UIMethod.GetInstance().GetOrAddComponentInChild<TMPro.TextMeshProUGUI>(reward.gameObject, "ATitle2").text = $"奖励: {BossList.GetCardBoss(index).GetMoneyAward()}$";
        var boss = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(container.gameObject, "Boss");
        UIMethod.GetInstance().GetOrAddComponentInChild<TMPro.TextMeshProUGUI>(boss.gameObject, "ATitle2").text = $"Boss: {BossList.GetCardBoss(index).GetCardType()}";
        var status = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(area.gameObject, "Status");
        UIMethod.GetInstance().GetOrAddComponentInChild<TMPro.TextMeshProUGUI>(status.gameObject, "ATitle2").text = isPassed ? "已通过" : BossList.GetCardBoss(index).GetCardTypeDesc();
    }

    /// <summary>
    /// Sets up cards 1 up to days beaten + 2, capped at 24. With 3 days beaten, cards 1 to 3 are
    /// marked passed and cards 4 and 5 are not. It then offsets the strip so that DoMove's single
    /// bias slide lands on the right card.
    /// </summary>
    void IniDateArea()
    {
        for (int i = 1; i <= BossList.cardSave.GetDays() + 2 && i <= 24; i++)
        {
            // With no days beaten, cards 1 and 2 are set up as not passed.
            if (BossList.cardSave.GetDays() == 0)
            {
                SetupDateArea(1, false);
                SetupDateArea(2, false);
            }
            if (i <= BossList.cardSave.GetDays())
            {
                SetupDateArea(i, true);
            }
            else
            {
                SetupDateArea(i, false);
            }
        }

        Vector2 pos = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "AllContainer").localPosition;
        // With 0 days the shift is one bias, and with 3 days it is bias * 4 = -2890. DoMove(0)
        // then adds one more bias, giving a total of 2 and 5 steps respectively.
        float x = BossList.cardSave.GetDays() == 0 ? pos.x + bias : pos.x + bias * (1 + BossList.cardSave.GetDays());
        float y = pos.y;

        UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "AllContainer").localPosition = new Vector2(x, y);
    }

    /// <summary>
    /// isMove 0 is the entry animation from OnStart, and -1 is the exit slide from ExitGame. Any
    /// other value does nothing. Both tweens are relative to the strip's current position.
    /// </summary>
    void DoMove(int isMove = 0)
    {
        RectTransform calendar = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, "AllContainer");
        if (calendar == null)
        {
            return;
        }
        float moveDuration = 1.5f;
        switch (isMove)
        {
            case -1:
                // Undoes the full entry offset: the total is days + 2 steps, the same as
                // IniDateArea's shift plus the entry slide. With 3 days this is 722.5 * 5 = 3612.5
                // to the right, and with 0 days it is 1445.
                float endProgress = -bias * (BossList.cardSave.GetDays() + 2);
                Vector2 target = new Vector2(endProgress, 0);
                calendar.DOAnchorPos(target, moveDuration).SetRelative(true);
                break;
            case 0:
                // When a day has already been beaten, its card first pulses (scale 1.1 and the
                // fixed color over 0.1 s, then back to its own scale over 0.1 s). The slide then
                // takes 1.0 s, so the whole sequence still lasts 1.2 s, within the 1.5 s budget.
                if (BossList.cardSave.GetDays() > 0)
                {
                    float slideDuration = moveDuration - 0.5f;
                    RectTransform dateArea = UIMethod.GetInstance().GetOrAddComponentInChild<RectTransform>(ActiveObj, $"DateArea ({BossList.cardSave.GetDays()})");
                    Image image = UIMethod.GetInstance().GetOrAddComponentInChild<Image>(ActiveObj, $"DateArea ({BossList.cardSave.GetDays()})");
                    Vector3 defaultScale = dateArea.localScale;
                    Color targetColor = new Color32(86, 246, 51, 255);
                    DG.Tweening.Sequence sequence = DOTween.Sequence();
                    float animDuration = 0.1f;
                    sequence.Append(dateArea.DOScale(1.1f, animDuration));
                    sequence.Join(image.DOColor(targetColor, animDuration));
                    sequence.Append(dateArea.DOScale(defaultScale, animDuration));
                    // Appended, not joined, so the slide starts only after the pulse has finished.
                    sequence.Append(calendar.DOAnchorPos(new Vector2(bias, 0), slideDuration).SetRelative(true));
                    sequence.Play();
                }
                else
                {
                    // With nothing beaten there is no card to highlight, so the strip only slides,
                    // over the full 1.5 s.
                    calendar.DOAnchorPos(new Vector2(bias, 0), moveDuration).SetRelative(true);
                }
                
                break;
        }
    }
}
