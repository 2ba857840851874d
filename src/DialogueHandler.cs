/*
 * Holds one NPC's dialogue lines as a graph: each line names, in comesAfter, the ids it may
 * follow, and says whether the male or female form sees it. getAvailableDialogue collects the
 * lines that follow any id in the caller's list, and Character_Controller shows them and passes
 * the chosen line back on the next call. Start copies npcName onto every line for the speaker
 * label.
 */
using System.Collections.Generic;
using UnityEngine;

public class DialogueHandler : MonoBehaviour {
    public string npcName;
    private List<int> previousDialogues;
    public List<Dialogue> dialogueList;
    private void Start() {

        previousDialogues = new List<int>();
        //puts the default starting option into the previous dialogues
        previousDialogues.Add(0);
        
        foreach (var dia in dialogueList)
        {
            dia.NPCname = npcName;
        }
    }

    void Update()
    {
        
    }

    public List<Dialogue> getAvailableDialogue(bool isMale, List<Dialogue> prevDia)
    {
        // makes a new list of previous dialogue ids
        previousDialogues = new List<int>();

        foreach (var dia in prevDia)
        {
            previousDialogues.Add(dia.dialogue_id);
        }

        //this will contain all possible dialogues
        List<Dialogue> potentialDialogues = new List<Dialogue>();
     
        
        foreach (var dia in dialogueList)
        {
            if (dia.availableAsMale == isMale)
            {
                // A line is added once for each matching pair, so comesAfter {0, 3} against
                // previous ids {0, 3} returns it twice; -1 matches every previous id, and an empty
                // prevDia returns nothing.
                foreach (var prevId in dia.comesAfter)
                {
                    foreach (var prevDiaId in previousDialogues)
                    {
                        if (prevId == prevDiaId || prevId == -1)
                        {
                            potentialDialogues.Add(dia);
                        }
                    }
                }
            }
        }

        //these take care of the final blocking of the collider (end)
        for (int i = 0; i < potentialDialogues.Count; i++)
        {
            // A line whose text is exactly "<<END>>" turns off this object's BoxCollider2D.
            if (potentialDialogues[i].dialogue == "<<END>>")
            {
                print("hey");
                gameObject.GetComponent<BoxCollider2D>().enabled = false;
            }
        }


        return potentialDialogues;
    }
    [System.Serializable]
    public class Dialogue
    {
        public bool NPC;
        [TextArea(3, 10)]
        public string dialogue;
        public int dialogue_id;
        public List<int> comesAfter;
        public bool availableAsMale;
        [HideInInspector]
        public string NPCname;
    }

}
