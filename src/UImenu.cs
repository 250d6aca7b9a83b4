/*
 * Runs a menu UI. On load it frees the cursor and shows the panel set for the stored language; if
 * a pause menu is assigned, it then hides that menu and locks the cursor. Escape toggles the menu
 * and pauses the game through Time.timeScale. Button handlers resume, load scenes, quit, or switch
 * language through GameManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UImenu : MonoBehaviour
{
    public GameObject UIRU;
    public GameObject UIEN;
    public GameObject menu;
    public GameObject dev;
    void UnlockMouse()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }
    void LockMouse()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    void Start()
    {
        UnlockMouse();
        
        // Shows the UI set of the stored language, whatever state the scene saved them in.
        if(GameManager.LANGUAGE == "RU")
        {
            UIRU.SetActive(true);
            UIEN.SetActive(false);
        }else
        {
            UIRU.SetActive(false);
            UIEN.SetActive(true);
        }


        // Without a pause menu assigned, the cursor stays unlocked and Update returns at once.
        if(menu != null)
        {
            LockMouse();
            menu.SetActive(false);
        }
    }
    /// <summary>
    /// Tracks whether the pause menu is open. Resume must clear it too, or the next Escape would
    /// take the close branch on an already hidden menu.
    /// </summary>
    bool activeMenu;
    void Update()
    {
        if(menu == null)
        {
            return;
        }

        //Escmenu
        if(Input.GetKeyDown(KeyCode.Escape) && activeMenu == false)
        {
            activeMenu = true;
            UnlockMouse();
            menu.SetActive(true);
            Time.timeScale = 0;
        }else if(Input.GetKeyDown(KeyCode.Escape) && activeMenu == true)
        {
            LockMouse();
            activeMenu = false;
            menu.SetActive(false);
            Time.timeScale = 1;
        }

    }

    public void Tik()
    {
        dev.SetActive(true);
    }

    public void Resume()
    {
        LockMouse();
        activeMenu = false;
        menu.SetActive(false);
        Time.timeScale = 1;
    }
    public void StartGame()
    {
        // Time.timeScale is global and survives scene loads, so it is reset here so the new scene
        // does not start frozen.
        Time.timeScale = 1;
        // Falls back to build index 1 when no "Scene" key is stored.
        SceneManager.LoadScene(PlayerPrefs.GetInt("Scene", 1));
    }
    public void StartNEWGame()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene(1);
    }
    public void Exit()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene(0);
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    public void SetRU()
    {
        GameManager.ChangeLanguage("RU");
        UIRU.SetActive(true);
        UIEN.SetActive(false);
        }
    public void SetEN()
    {
        GameManager.ChangeLanguage("EN");
        UIRU.SetActive(false);
        UIEN.SetActive(true);
        }
}
