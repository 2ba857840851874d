using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unity's inspector does not serialize Dictionary, so only checkPointNames can be set there.
/// </summary>
public class GlobalGameJam : MonoBehaviour {
    
    /*
     * Use this class for things like player character choice (last iteration there was quite some annoying
     * coding to be done to copy variables back and forth, alternatively you could make all character scripts
     * have boolean variable and then use dont destroy on load.
     * */
    
    public Dictionary<string, bool> checkPointsReached;
    public List<string> checkPointNames;
}
