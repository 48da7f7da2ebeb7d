/// <summary>
/// 场景基类，用于管理场景状态
/// </summary>
public abstract class SceneBase
{
    /// <summary>
    /// SceneControl calls ExitScene on the outgoing scene before loading, and EnterScene after the
    /// load completes.
    /// </summary>
    public abstract void EnterScene();
    public abstract void ExitScene();
}
