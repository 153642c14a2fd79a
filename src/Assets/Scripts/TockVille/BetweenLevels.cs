/*
 * When enabled, waits waitTime, stops the train through tTrav, then loads the scene named
 * levelName in place of the current one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class BetweenLevels : MonoBehaviour
{

    public string levelName;
    [Space(10)]
    public TrainTravelling tTrav;
    [Space(10)]
    public float waitTime;

    void OnEnable()
    {
        StartCoroutine(LoadScene());
    }

    IEnumerator LoadScene()
    {
        yield return new WaitForSeconds(waitTime);

        tTrav.StopTrain();
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(levelName);
        // The coroutine yields each frame until the load reports done.
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }
}
