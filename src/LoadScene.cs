using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour
{
    public static LoadScene Instance;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Scene 1 is the title and scene 2 a stage.
    /// </summary>
    public IEnumerator LoadAsynScene(int i)
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(i);
        while (!operation.isDone)
        {
            yield return null;
        }
    }
}
