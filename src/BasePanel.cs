/*
 * Base for panels: stores the panel's UIType and root object, and switches a CanvasGroup's
 * interactable flag on that root as the panel starts, resumes, pauses or is destroyed.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class BasePanel
{
    public UIType uiType;//叶片枚举对应叶片

    public GameObject ActiveObj;//已激活物体

    public BasePanel(UIType _uiType)//叶片类初始化  调用方法MyPanel ..:base（）回传给基类
    {
        uiType = _uiType;
    }

    /// 接口概念 ///
    //开始
    public virtual void OnStart()
    {
        Debug.Log("OnStart " + uiType.Name);
        // Reads ActiveObj, so the root must be assigned before any of these calls; the CanvasGroup
        // is added on first use if the root lacks one.
        UIMethod.GetInstance().GetOrAddComponent<CanvasGroup>(ActiveObj).interactable = true;//添加全局组件
    }
    //继续
    public virtual void OnEnable()
    {
        //同上
        UIMethod.GetInstance().GetOrAddComponent<CanvasGroup>(ActiveObj).interactable = true;
    }

    //暂停
    public virtual void OnDisable()
    {
        UIMethod.GetInstance().GetOrAddComponent<CanvasGroup>(ActiveObj).interactable = false;
    }

    //注销
    public virtual void OnDestroy()
    {
        UIMethod.GetInstance().GetOrAddComponent<CanvasGroup>(ActiveObj).interactable = false;
    }
}
