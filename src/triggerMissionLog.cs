/*
 * Shows the missionLog object when triggerMission is called.
 */
using UnityEngine;

public class triggerMissionLog : MonoBehaviour {
    public GameObject missionLog;

    public void triggerMission()
    {
        missionLog.SetActive(true);
    }
}
