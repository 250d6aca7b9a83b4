/*
 * Lets the player feed a campfire with a stick by pressing the interact key inside the campfire's
 * trigger zone. The key hint shows only while near a fire with sticks in hand, and
 * FirstPersonMovement calls UpdateHint after its stick count changes.
 */
using UnityEngine;

public class CampfireInteraction : MonoBehaviour
{
    public KeyCode interactKey = KeyCode.E;
    private FirstPersonMovement player;
    private bool nearCampfire = false;
    private Campfire currentCampfire;
    private UIHint uiHint;

    void Start()
    {
        player = GetComponent<FirstPersonMovement>();
        uiHint = GetComponent<UIHint>();
    }

    void Update()
    {
        if (nearCampfire)
        {
            if (Input.GetKeyDown(interactKey) && player.HasSticks())
            {
                // The stick is taken before feeding; UseStick refreshes the hint, which hides it
                // once the last stick is spent.
                player.UseStick();
                currentCampfire.FeedFire();
                Debug.Log("Ветка в костёр");
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        Campfire campfire = other.GetComponent<Campfire>();
        if (campfire != null)
        {
            nearCampfire = true;
            currentCampfire = campfire;

            if (uiHint != null && player.HasSticks())
            {
                uiHint.ShowEHint(true);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        Campfire campfire = other.GetComponent<Campfire>();
        // Only leaving the tracked fire clears the state, so exiting another campfire's zone
        // leaves it alone.
        if (campfire != null && campfire == currentCampfire)
        {
            nearCampfire = false;
            currentCampfire = null;

            if (uiHint != null)
            {
                uiHint.ShowEHint(false);
            }
        }
    }

    public void UpdateHint()
    {
        if (uiHint != null)
        {
            uiHint.ShowEHint(nearCampfire && player.HasSticks());
        }
    }
}
