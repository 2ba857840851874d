/*
 * Spawns a random prefab from projectielen at this position every few seconds, then moves each
 * copy left while spinning it and destroys it past x -60. Character_Controller also removes copies
 * from geworpenProjectielen when they hit the player.
 */
using System.Collections.Generic;
using UnityEngine;

public class projectileShooter : MonoBehaviour {
    private float timer = 0f;
    public List<GameObject> projectielen = new List<GameObject>();
    public List<GameObject> geworpenProjectielen = new List<GameObject>();

    // Update is called once per frame
    void Update ()
    {
        timer += 1f * Time.deltaTime;
        // Integer Random.Range gives 2, 3 or 4 and is rolled again each frame, so a shot comes
        // between 2 and 4 seconds after the last one.
        if(timer>= Random.Range(2, 5))
        {
            timer = 0f;
            geworpenProjectielen.Add(Instantiate(projectielen[Random.Range(0, projectielen.Count)], transform.position, transform.rotation));
        }

        if(geworpenProjectielen.Count != 0)
        {
            // Walks backwards so RemoveAt does not skip the next entry.
            for (int i = geworpenProjectielen.Count - 1; i >= 0; i--)
            {
                GameObject g = geworpenProjectielen[i];
                g.transform.position = new Vector3(g.transform.position.x - 10*Time.deltaTime, g.transform.position.y, g.transform.position.z);
                g.transform.Rotate(Vector3.forward, 250 * Time.deltaTime);
                if(g.transform.position.x <= -60)
                {
                    geworpenProjectielen.RemoveAt(i);
                    Destroy(g);
                }
            }
        }
	}
}
