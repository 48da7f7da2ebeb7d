// Stand-in for NodeCanvas dialogue trees (NodeCanvas.DialogueTrees.DialogueTreeController): no tree runs, it only reports.
using UnityEngine;

namespace NodeCanvas.DialogueTrees
{
    public class DialogueTreeController : MonoBehaviour
    {
        public bool isRunning;

        public void StartDialogue()
        {
            Debug.Log($"Dialogue started: {name}");
            isRunning = true;
        }
    }
}
