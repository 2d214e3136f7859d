/*
 * Draws a 100×100 "Reload" button in the top-right corner that reloads the active scene by its
 * build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TestMenu : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
    
    void OnGUI()
    {
        if (GUI.Button(new Rect(Screen.width - 100, 10, 100, 100), "Reload"))
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);    
        }
    }
}
