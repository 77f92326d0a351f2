/*
 * A pause menu that Escape toggles. It freezes the game by setting Time.timeScale to 0 while open
 * and offers scene loading, restart, quit and the tooltip toggle state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauzeMenu : Singleton<PauzeMenu>
{
    [SerializeField] private GameObject _pauzeObj;
    [SerializeField] Toggle m_ToolTipToggle;
    private bool _pauzeActivity;
    void Start()
    {
        _pauzeObj.SetActive(_pauzeActivity);
    }

    
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) _TogglePauze();

    }

    public void _LevelLoader(int Index)
    {
        SceneManager.LoadScene(Index);
        // timeScale is global and survives the scene load, so it is set back to 1 in case the menu
        // was paused.
        Time.timeScale = 1f;
    }

    public void _Restart()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        Time.timeScale = 1f;
    }
    public bool ToolTipOn()
    {
        return m_ToolTipToggle.isOn;
    }
    public void _TogglePauze()
    {
        _pauzeActivity = !_pauzeActivity;
        _pauzeObj.SetActive(_pauzeActivity);
        // A timeScale of 0 also stops the scaled-time waits and timers in other scripts until
        // unpaused.
        if (_pauzeActivity) Time.timeScale = 0;
        else Time.timeScale = 1;
    }
    public void _quitGame()
    {
        Application.Quit();
    }
}
