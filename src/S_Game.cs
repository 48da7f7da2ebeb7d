/*
 * Enters the game scene: it shows a cut-scene panel for 500 ms, then points the UI manager at this
 * scene's canvas and opens the calendar panel with the scene's boss list.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;
/// <summary>
/// 游戏场景
/// </summary>
public class S_Game:SceneBase
{
     public readonly string SceneName = "S_Game";
     /// <summary>
     /// 卡牌管理器
     /// </summary>
     public BossList bossList;

     /// <summary>
     /// async void, so SceneControl's call returns at the first await; bossList must be set before
     /// this runs, or the calendar panel receives null.
     /// </summary>
     public override async void EnterScene()
     {
         GameRoot.GetInstance().UIManager_Root.Push(new CutScenePanel());
         await UniTask.Delay(500);
         GameRoot.GetInstance().UIManager_Root.Pop(false);
         // The canvas is looked up only after the cut-scene panel is popped, and it gets
         // Camera.main as its world camera so later panels render through it.
         GameRoot.GetInstance().UIManager_Root.CanvasObj = UIMethod.GetInstance().FindCanvas("S_Game_Canvas");
         GameRoot.GetInstance().UIManager_Root.CanvasObj.GetComponent<Canvas>().worldCamera = Camera.main;
 
         GameRoot.GetInstance().UIManager_Root.Push(new NewCalendarPanel(){BossList = bossList});
 
     }
 
     public override void ExitScene()
     {
     }
}
