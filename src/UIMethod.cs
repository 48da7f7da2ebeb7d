using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Created on the first GetInstance call and shared afterwards.
/// </summary>
public class UIMethod
{
    //单例
    private static UIMethod instance;

    /// <summary>
    /// 获取单例
    /// </summary>
    /// <returns></returns>
    public static UIMethod GetInstance()
    {
        //判断小面板实例是否存在
        if (instance == null)
            instance = new UIMethod();
        return instance;
    }

    /// <summary>
    /// 获取场景中同名的Canvas UI
    /// </summary>
    /// <param name="canvasName"></param>
    /// <returns></returns>
    public GameObject FindCanvas(string canvasName)
    {
        // GameObject.Find only finds active objects. Null is returned if nothing matches or the
        // match has no Canvas component.
        GameObject canvas = GameObject.Find(canvasName);

        //判断Canvas是否存在以及UI 更新 改为查询scene中是否有Canvas…… （log与warming代码迭代）
        if (canvas != null && canvas.GetComponent<Canvas>() != null)
        {
            Debug.Log("Find the " + canvasName + "  Canvas");
            return canvas;//如果存在 返回
        }
        else
        {
            Debug.LogWarning("Not find the <color=red>" + canvasName + "</color> Canvas");
            return null;
        }
    }

    /// <summary>
    /// 在panel下所有子物体中寻找指定名称的子物体 并返回
    /// </summary>
    /// <param name="panel"></param>
    /// <param name="child_name"></param>
    /// <returns></returns>
    public GameObject FindObjectInChild(GameObject panel, string child_name)
    {
        // 在 Panel 下获取所有子物体 并查询指定子物体
        Transform[] objectsInPanel = panel.GetComponentsInChildren<Transform>();
        // 遍历数组，找到并输出指定子物体的名称
        foreach (Transform child in objectsInPanel)
        {
            if (child.name == child_name)
                return child.gameObject;
        }

        Debug.LogError("在面板中没有找到子物体：" + child_name);
        return null;
    }

    /// <summary>
    /// Gets the specified component of a game object, if it exists, otherwise adds and returns a new component.
    /// </summary>
    /// <typeparam name="T">The type of component to get or add.</typeparam>
    /// <param name="panel">The game object to which the component belongs.</param>
    /// <returns>The specified component, either existing or newly added.</returns>
    public T GetOrAddComponent<T>(GameObject panel) where T : Component
    {
        T component = panel.GetComponent<T>();
        if (component == null)
        {
            component = panel.AddComponent<T>();
        }
        return component;
    }

    /// <summary>
    /// 当UI事件触发发生下，查找GO子级名为的组件，如果组件不存在，则添加。
    /// </summary>
    /// <typeparam name="T">具体Component类型</typeparam>
    /// <param name="obj"></param>
    /// <param name="child_name"></param>
    /// <returns></returns>
    public T GetOrAddComponentInChild<T>(GameObject obj, string child_name) where T : Component
    {
        // true includes inactive children, so hidden items can still be found and animated.
        Transform[] objectsInPanel = obj.GetComponentsInChildren<Transform>(true);
        // 遍历数组，找到并输出指定子物体的名称
        foreach (Transform child in objectsInPanel)
        {
            //找到组件则继续返回目标GameObject的组件
            if (child.name == child_name)
            {
                T component = child.GetComponent<T>();
                // If the named child lacks T, the component is added, so a name that matches the
                // wrong object gets T attached to it.
                if (component == null)
                    component = child.gameObject.AddComponent<T>();
                return component;
            }
        }
        Debug.Log("在 " + child_name + "中没有找到子物体,尝试在子物体寻找");
        // Null when no child, or the object itself, has that name.
        return null;
    }
}
