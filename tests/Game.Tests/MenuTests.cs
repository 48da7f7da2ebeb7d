/*
 * Drives the game through the console player that Play starts for each test, using commands such
 * as key, click, slide and wait. It checks the start screen's slide animations, the settings
 * sliders against AudioManager's pooled sources, quitting, the cut scene between scenes, and the
 * pause menu. Some tests call game singletons directly instead: AudioManager's pool, a dialogue on
 * a new object, and UIManager's panel stack watched through Recorder. Each test begins from a
 * fresh start with cleared slot files, and Play's Dispose resets the engine afterwards.
 */
using System.IO;
using System.Linq;
using NodeCanvas.DialogueTrees;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

/// <summary>The start: start panel, settings, quit, scene transitions, pause menu, sound.</summary>
public class MenuTests : Play
{
    /// <summary>
    /// In the Transform stub, anchoredPosition is the local x and y, so these read a panel's
    /// position relative to its parent, not its world position.
    /// </summary>
    static float X(GameObject obj) => obj.GetComponent<RectTransform>().anchoredPosition.x;
    static float Y(GameObject obj) => obj.GetComponent<RectTransform>().anchoredPosition.y;

    /// <summary>
    /// Finds the pool of the audio type with this Name. First throws when no type has that name.
    /// </summary>
    static AudioSource[] Sources(string name) => AudioManager.Instance.AudioTypes.First(t => t.Name == name).Sources.ToArray();

    [Fact]
    public void AnyKeySlidesThePromptOutAndTheButtonsIn()
    {
        Assert.Contains("按任意键开始", Screen);
        // Before any key is pressed, the first button still sits below the screen.
        Assert.True(Y(Find("Button1")) < -500);

        Do("key", "wait 1");

        // The third argument is a precision in decimal places, so -2000 must match after rounding
        // to one decimal.
        Assert.Equal(-2000, X(Find("Prompt")), 1);
        Assert.Equal(400, Y(Find("Button1")), 1);
        Assert.Equal(200, Y(Find("Button4")), 1);
        NoExceptions();
    }

    [Fact]
    public void SettingsShowTheVolumesAndSetThem()
    {
        // Button3 opens the settings. Slider2 is the BGM slider, as the check below shows, and it
        // starts at full volume.
        Do("key", "wait 1", "click Button3", "wait 1");
        Assert.Equal(1, Get<Slider>("Slider2").value);

        Do("slide Slider2 0.3");
        Assert.All(AudioManager.Instance.AudioTypes.Where(t => t.Group.name == "BGM").SelectMany(t => t.Sources), s => Assert.Equal(0.3f, s.volume));

        // Two steps down and one up give the expected 0.9 from a start of 1, which fits a step of
        // 0.1.
        Do("click sub3", "click sub3", "click add3");
        Assert.Equal(0.9f, AudioManager.Instance.GetVolumn_SE(), 3);
        // Two more steps would give 1.1, but the slider stays at 1 because Slider clamps to its
        // maxValue.
        Do("click add3", "click add3");
        Assert.Equal(1f, Get<Slider>("Slider3").value);

        // Button1 leads back to the start panel, and the buttons must slide back to their shown
        // places.
        Do("click Button1", "wait 2");
        Assert.Contains("StartPanel", Screen);
        Assert.Equal(400, Y(Find("Button1")), 1);
        NoExceptions();
    }

    [Fact]
    public void QuitSavesTheSlotsAndEndsThePlayer()
    {
        Do("key", "wait 1");
        // Save loads the slot's CardSave asset. Changing it in memory here shows that quitting
        // writes the assets out to JSON.
        Save(2).DAYS = 5;
        Do("click Button4", "wait 1");

        Assert.True(player.Quit);
        Assert.Contains("\"DAYS\": 5", File.ReadAllText(Path.Combine(Saves, "CardSave2.json")));
        // The money file of slot 4, which was never touched, also exists, so the quit writes more
        // than the changed slot.
        Assert.True(File.Exists(Path.Combine(Saves, "Money4.json")));
    }

    [Fact]
    public void ASceneChangeShowsTheCutSceneThenTheScenesFirstPanel()
    {
        ToFilePanel();
        // After 0.7 seconds the load is still in progress: the cut scene shows, the Switch sound
        // plays and the progress slider is strictly between its ends.
        Do("click Save1", "wait 0.7");

        Assert.Contains("CutScenePanel", Screen);
        Assert.Contains(Sources("Switch"), s => s.isPlaying);
        Assert.InRange(Get<Slider>("Slider").value, 1, 99);

        // At 1.2 seconds the load has finished. The new scene's canvas is the first line of the
        // screen, with NewCalendarPanel as its first child.
        Do("wait 0.5");
        string screen = Screen;
        Assert.StartsWith("[S_Game_Canvas]\n  NewCalendarPanel", screen);
        Assert.DoesNotContain("CutScenePanel", screen);
        NoExceptions();
    }

    [Fact]
    public void ThePauseMenuStopsTheDayAndGoesBackToItsCalendar()
    {
        ToDay();
        Do("click SettingButton", "wait 0.5");
        Assert.True(FoodCardGroup.Instance.isStopGame);
        Assert.Contains("EscPanel", Screen);
        Assert.Equal(1, Get<Slider>("Slider2").value);

        // Closing the pause menu clears isStopGame and plays the Boss1 music again.
        Do("click ReturnToButton", "wait 1");
        Assert.False(FoodCardGroup.Instance.isStopGame);
        Assert.DoesNotContain("EscPanel", Screen);
        Assert.Contains(Sources("Boss1"), s => s.isPlaying);

        // Leaving the day from the pause menu returns to the calendar, with day 1 still open to
        // play.
        Do("click SettingButton", "wait 0.5", "click ExitGameButton", "wait 1.5");
        Assert.Contains("NewCalendarPanel", Screen);
        Assert.True(Get<Button>("DateArea (1)").interactable);
        NoExceptions();
    }

    [Fact]
    public void AudioManagerPlaysFromItsPoolAndWarnsOfUnknownNames()
    {
        var manager = AudioManager.GetInstance();
        // Stopping first leaves the pool idle, so the two Plays must use two separate sources.
        manager.Stop("Button");
        manager.Play("Button");
        manager.Play("Button");
        Assert.Equal(2, Sources("Button").Count(s => s.isPlaying));

        manager.Play("Boss2");
        manager.Pause("Boss2");
        Assert.DoesNotContain(Sources("Boss2"), s => s.isPlaying);

        manager.SetVolumn_SE(0.4f);
        Assert.Equal(0.4f, manager.GetVolumn_SE());
        Assert.Equal(1f, manager.GetVolumn_BGM());

        // Debug.Output points at Play's log, so the warning can be read there.
        manager.Play("NoSuchSound");
        Assert.Contains("Audio not found: NoSuchSound", log.ToString());
    }

    [Fact]
    public void TalkStartsTheDialogueOnItsObject()
    {
        var obj = new GameObject("Npc");
        var controller = obj.AddComponent<DialogueTreeController>();
        var dialogue = obj.AddComponent<StartDialogue>();
        // One engine frame runs before Talk, so the new components have been through their
        // startup.
        Engine.Frame();

        dialogue.Talk();

        Assert.True(controller.isRunning);
    }

    /// <summary>Records the calls that UIManager makes on a panel.</summary>
    class Recorder : BasePanel
    {
        /// <summary>
        /// Both recorders add to the same list, which keeps the order of calls across panels.
        /// </summary>
        readonly System.Collections.Generic.List<string> calls;
        readonly string name;
        /// <summary>
        /// The UIType path names the CutScenePanel prefab, so each recorder gets a real panel
        /// object to show.
        /// </summary>
        public Recorder(string name, System.Collections.Generic.List<string> calls) : base(new UIType(name, "UI/Panel/UsePanel/CutScenePanel"))
        {
            this.name = name;
            this.calls = calls;
        }
        public override void OnStart() { base.OnStart(); calls.Add(name + ".OnStart"); }
        public override void OnEnable() { base.OnEnable(); calls.Add(name + ".OnEnable"); }
        public override void OnDisable() { base.OnDisable(); calls.Add(name + ".OnDisable"); }
        public override void OnDestroy() { base.OnDestroy(); calls.Add(name + ".OnDestroy"); }
    }

    [Fact]
    public void UIManagerPausesResumesAndPopsAllPanels()
    {
        var calls = new System.Collections.Generic.List<string>();
        var ui = GameRoot.GetInstance().UIManager_Root;
        // The start's panel is popped first. Its Destroy only takes effect at the end of a frame,
        // hence the Frame call.
        ui.Pop();
        Engine.Frame();
        var a = new Recorder("A", calls);
        var b = new Recorder("B", calls);

        ui.Push(a);
        ui.Push(b);
        Assert.Same(GameObject.Find("CanvasRoot").transform, b.ActiveObj.transform.parent);
        ui.Pop();
        Engine.Frame();
        // Pushing B disables A. Popping B disables and destroys it, then enables A again.
        Assert.Equal(new[] { "A.OnStart", "A.OnDisable", "B.OnStart", "B.OnDisable", "B.OnDestroy", "A.OnEnable" }, calls);
        // The == operator treats a destroyed object as null, and the queued destroy has run by the
        // end of the frame.
        Assert.True(b.ActiveObj == null);
        Assert.True(a.ActiveObj.GetComponent<CanvasGroup>().interactable);

        calls.Clear();
        ui.Push(b = new Recorder("B", calls));
        // Pop(true) empties the stack from the top. A.OnDisable appears twice because pushing B
        // had already disabled A once.
        ui.Pop(true);
        Engine.Frame();
        Assert.Equal(new[] { "A.OnDisable", "B.OnStart", "B.OnDisable", "B.OnDestroy", "A.OnDisable", "A.OnDestroy" }, calls);
        Assert.True(a.ActiveObj == null && b.ActiveObj == null);
        ui.Pop();
    }

    [Fact]
    public void LoadingTheStartSceneAgainKeepsOneGameRootAndOneAudioManager()
    {
        var root = GameRoot.GetInstance();
        var audio = AudioManager.GetInstance();
        ToCalendar();
        // Exit loads the start scene again, which brings its own GameRoot and AudioManager.
        Do("click Exit", "wait 3");

        Assert.Same(root, GameRoot.GetInstance());
        Assert.Same(audio, AudioManager.GetInstance());
        // Only one root of each survives, so the scene's new copies must not remain beside the
        // kept ones.
        Assert.Single(Engine.RootObjects, o => o.name == "GameRoot");
        Assert.Single(Engine.RootObjects, o => o.GetComponent<AudioManager>() != null);
        Assert.Contains("StartPanel", Screen);
        NoExceptions();
    }
}
