/*
 * Scene object for the selection scene; it only supplies the scene name and does nothing on enter
 * or exit.
 */
using UnityEngine;
/// <summary>
/// 选择场景
/// </summary>
public class S_Select:SceneBase
{
    public readonly string SceneName = "S_Select";


    public override void EnterScene()
    {
    }

    public override void ExitScene()
    {
    }
}
