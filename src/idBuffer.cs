/*
 * Backs one dialogue option button: speakToNpc stores a line in dia and sets canClick, and a click
 * replaces the controller's dialogue with that one line and calls speakToNpc as if E were pressed,
 * which shows what follows it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class idBuffer : MonoBehaviour {
    public GameObject character;
    private Button btn;
    public DialogueHandler.Dialogue dia;
    private Character_Controller charCon;
    public bool canClick;
    // Use this for initialization
    void Start () {
        btn = gameObject.GetComponent<Button>();
        btn.onClick.AddListener(click);
        charCon = character.GetComponent<Character_Controller>();
    }

    // Update is called once per frame
    void Update () {
    }

    void click()
    {
        if (canClick)
        {
            List<DialogueHandler.Dialogue> tempDialogueList = new List<DialogueHandler.Dialogue>();
            tempDialogueList.Add(dia);

            charCon.dialogue = tempDialogueList;
            charCon.speakToNpc(true, false);
        }
    }
}
