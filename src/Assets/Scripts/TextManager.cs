/*
 * Counts found texts through AddInt and RemoveInt; at a count of 3 it turns on the sound object,
 * waits time seconds, then destroys both.
 */
using System.Collections;
using UnityEngine;

public class TextManager : MonoBehaviour
{

    float textFound;
    public GameObject sound;
    public float time;

    // Use this for initialization
    void Start()
    {
        textFound = 0;
    }

    // Update is called once per frame
    void Update()
    {

        // Update starts Die on every frame the count is 3, until the object is destroyed.
        if (textFound == 3)
        {
            StartCoroutine(Die());
        }
    }

    public void AddInt()
    {
        textFound++;
    }

    public void RemoveInt()
    {
        textFound--;
    }

    IEnumerator Die()
    {
        sound.SetActive(true);
        yield return new WaitForSeconds(time);
        Destroy(sound);
        Destroy(gameObject);
    }
}
