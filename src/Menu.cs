/*
 * Handles menu buttons: loads a scene by build index, toggles the credits panel and quits the
 * application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
    [SerializeField]
    private GameObject CreditsPanel;

    [SerializeField]
    private string SceneName;

    private bool _ActiveCredits;

    public void LevelLoader(int levelIndex)
    {
        SceneManager.LoadScene(levelIndex);
        Debug.Log("Load Scene: " + levelIndex.ToString());
    }

    public void CreditsButton()
    {
        // The flag starts false, so the first press shows the panel and the next press hides it.
        _ActiveCredits = !_ActiveCredits;

        CreditsPanel.SetActive(_ActiveCredits);
    }

    public void QuitButton()
    {
        Application.Quit();
        Debug.Log("Quit");
    }
}
