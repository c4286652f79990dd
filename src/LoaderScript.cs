using UnityEngine;

public class LoaderScript : MonoBehaviour
{

    void Start()
    {
        // Keeps the GameSettings object alive after Main replaces this scene.
        DontDestroyOnLoad(GameObject.Find("GameSettings"));
        Application.LoadLevel("Main");
    }

    // Update is called once per frame
    void Update()
    {

    }
}
