/*
 * Button handlers that load build scene 0 or load the Level1_boss scene again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadMenu : MonoBehaviour {
    public void loadMenu()
    {
        SceneManager.LoadScene(0);
    }

    public void retryScene()
    {
        SceneManager.LoadScene("Level1_boss");
    }
}
