/*
 * After a 0.1 second delay, destroys the object named GameManager and loads GameScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RestartGame : MonoBehaviour
{
    private void Start()
    {
        Invoke("Restart", 0.1f);
    }

    private void Update()
    {
        
    }

    private void Restart()
    {
        GameObject go = GameObject.Find("GameManager");
        DestroyImmediate(go);
        SceneManager.LoadScene("GameScene");
    }
}
