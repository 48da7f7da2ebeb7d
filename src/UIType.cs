/// <summary>
/// 叶片的名字与Resources路径，每个Panel构建一次并传给BasePanel
/// </summary>
public class UIType
{
    public string Name { get; private set; }
    public string Path { get; private set; }

    /// <summary>
    /// Name becomes the spawned panel's object name; Path is the prefab's Resources path.
    /// </summary>
    public UIType(string name, string path)
    {
        Name = name;
        Path = path;
    }
}
