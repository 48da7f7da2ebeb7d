/*
 * Enters the start (main menu) scene: shows a cut-scene panel for 500 ms, then binds the UI
 * manager to the scene's "CanvasRoot" canvas and opens the start panel.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
/// <summary>
/// 开始场景(即主界面)
/// </summary>
public class S_Start : SceneBase
{
    public readonly string SceneName = "S_Start";

    public override async void EnterScene()
    {
        GameRoot.GetInstance().UIManager_Root.Push(new CutScenePanel());
        await UniTask.Delay(500);

        GameRoot.GetInstance().UIManager_Root.Pop(false);
        GameRoot.GetInstance().UIManager_Root.CanvasObj = UIMethod.GetInstance().FindCanvas("CanvasRoot");
        GameRoot.GetInstance().UIManager_Root.CanvasObj.GetComponent<Canvas>().worldCamera = Camera.main;

        // The start panel is pushed only after the canvas and its camera are set, and always with
        // ContinueFlag set to true.
        GameRoot.GetInstance().UIManager_Root.Push(new StartPanel() { ContinueFlag = true });
        
    }

    public override void ExitScene()
    {
    }
}
