/*
 * Lets the player swap to a new snow machine. Entering the trigger shows podskazka, and pressing E
 * hides the old machine and the player, shows newSnowMashine, starts the nameDialog dialogue and
 * destroys this object so the swap happens once.
 */
using UnityEngine;

public class changeController : MonoBehaviour
{
    public string nameDialog;
    public GameObject player;
    public GameObject oldsnowmash;
    public GameObject newSnowMashine;
    public GameObject podskazka;
    private bool near;

    private void Update()
    {
        if (near && Input.GetKeyDown(KeyCode.E))
        {
            oldsnowmash.SetActive(false);
            player.SetActive(false);
            newSnowMashine.SetActive(true);
            // Uses the first DialogueController found in the scene.
            FindObjectOfType<DialogueController>().StartDialogue(nameDialog);
            podskazka.SetActive(false);
            Destroy(gameObject);
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            near = true;
            podskazka.SetActive(true);
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            near = false;
            podskazka.SetActive(false);
        }
    }
}
