/*
 * Links a trigger object to the NPC object whose DialogueHandler is read.
 */
using UnityEngine;

public class NPCLinker : MonoBehaviour {
    public GameObject actualNPC;
}
