using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 叶片栈：Push 实例化叶片并放到栈顶，Pop 注销栈顶叶片
/// </summary>
public class UIManager
{
    //叶片栈
    private readonly Stack<BasePanel> stack_ui = new Stack<BasePanel>();

    //叶片的父物体(当前场景的Canvas)
    public GameObject CanvasObj;

    /// <summary>
    /// 暂停栈顶叶片，实例化新叶片并开始
    /// </summary>
    public void Push(BasePanel panel)
    {
        if (stack_ui.Count > 0)
        {
            stack_ui.Peek().OnDisable();
        }

        // CanvasObj is gone with an unloaded scene until the new scene points it at its own
        // canvas, so the panel goes under the loaded scene's Canvas meanwhile.
        GameObject parent = CanvasObj != null ? CanvasObj : Object.FindObjectOfType<Canvas>()?.gameObject;
        GameObject panelObj = Object.Instantiate(Resources.Load<GameObject>(panel.uiType.Path), parent.transform);
        panelObj.name = panel.uiType.Name;
        panel.ActiveObj = panelObj;

        stack_ui.Push(panel);
        panel.OnStart();
    }

    /// <summary>
    /// 注销栈顶叶片，新的栈顶继续；isload 为 true 时注销全部叶片
    /// </summary>
    public void Pop(bool isload = false)
    {
        do
        {
            if (stack_ui.Count == 0)
            {
                return;
            }
            BasePanel panel = stack_ui.Pop();
            panel.OnDisable();
            panel.OnDestroy();
            Object.Destroy(panel.ActiveObj);
        }
        while (isload);

        if (stack_ui.Count > 0)
        {
            stack_ui.Peek().OnEnable();
        }
    }
}
