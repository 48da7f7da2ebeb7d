/*
 * Central scene switcher: a single instance set by its constructor keeps a name-to-scene-object
 * map. LoadScene registers the target, calls ExitScene on the current scene if it is registered,
 * clears the UI stack, loads the Unity scene asynchronously and then calls the target's
 * EnterScene.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
/// <summary>
/// 整个游戏切换场景的唯一入口
/// </summary>
public class SceneControl
{
    
    /// <summary>
    /// 场景字典
    /// </summary>
    public Dictionary<string, SceneBase> dict_scene;
    

    /// <summary>
    /// Holds the most recently constructed controller; a second construction replaces it.
    /// </summary>
    private static  SceneControl instance;

    public static SceneControl GetInstance()
    {
        // Only logs; callers still get null before GameRoot has made the controller.
        if (instance == null)
        {
            Debug.LogError("SceneControl is not initialized");
        }
        return instance;
    }

    /// <summary>
    /// The constructor publishes itself as the instance, so it must run before any GetInstance
    /// call.
    /// </summary>
    public SceneControl()
    {
        instance = this;
        dict_scene = new Dictionary<string, SceneBase>();
    }

    /// <summary>
    /// async void: callers regain control at the await below, before the new scene is loaded or
    /// entered.
    /// </summary>
    public async void LoadScene(string scene_name, SceneBase sceneBase)
    {
        // Only the first object given for a name is stored; later calls with the same name keep
        // the old entry, though EnterScene is still called on the object passed in.
        if (!dict_scene.ContainsKey(scene_name))
        {
            dict_scene.Add(scene_name, sceneBase);
        }
        // The current scene is looked up by its Unity name; an unregistered one only logs an error
        // and loading continues without an ExitScene call.
        if (dict_scene.ContainsKey(SceneManager.GetActiveScene().name))
        {
            //卸载当前场景
            dict_scene[SceneManager.GetActiveScene().name].ExitScene();
        }
        else
        {
            Debug.LogError("Scene not found in dictionary");
        }
        
        // The UI stack is popped with true before the load, so panels of the old scene are handled
        // before it unloads.
        GameRoot.GetInstance().UIManager_Root.Pop(true);
        await SceneManager.LoadSceneAsync(scene_name);

        // EnterScene runs only after LoadSceneAsync completes, so it can find objects of the new
        // scene.
        sceneBase.EnterScene();
        
    }
}
