/*
 * Starts a dialogue on this GameObject's DialogueTreeController when Talk is called, after Start
 * has cached the component.
 */
using NodeCanvas.DialogueTrees;
using UnityEngine;

public class StartDialogue : MonoBehaviour
{
    //启动一个"对话行为树"的可视化组件，“对话状态机”
    private DialogueTreeController dialogueTreeController;

    // 在游戏开始时获取 DialogueTreeController 组件
    void Start()
    {
        dialogueTreeController = GetComponent<DialogueTreeController>();
    }

    // 启动对话行为树
    public void Talk()
    {
        // Depends on Start having run and the component being present; otherwise the field is null
        // and this throws.
        dialogueTreeController.StartDialogue(); // 启动对话树

    }
}
