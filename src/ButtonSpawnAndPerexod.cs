using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonSpawnAndPerexod : MonoBehaviour
{
    public string scene;
    public GameObject button;

    // Start is called before the first frame update
    void Start()
    {
        // Shows and frees the cursor so this scene's button can be clicked.
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void next()
    {
        SceneManager.LoadScene(scene);
    }
}
