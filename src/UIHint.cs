using UnityEngine;

/// <summary>
/// Sits on the player and shows the "E" prompt that CampfireInteraction asks for.
/// </summary>
public class UIHint : MonoBehaviour
{
    public GameObject eHint;

    public void ShowEHint(bool show)
    {
        eHint.SetActive(show);
    }
}
