using UnityEngine;

public class ActiveObject : MonoBehaviour
{
    /// <summary>
    /// This field hides the inherited gameObject, so inside this class the name means the assigned
    /// object.
    /// </summary>
    public GameObject gameObject;
    public GameObject gameObjectDestr;

    // Start is called before the first frame update
    void Start()
    {
        gameObject.SetActive(true);
        Destroy(gameObjectDestr);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
