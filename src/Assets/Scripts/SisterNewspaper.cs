/*
 * At start, activates the Amalie object if SisterSet.Amalie is set, otherwise the Laerke one.
 */
using UnityEngine;

public class SisterNewspaper : MonoBehaviour
{

    public GameObject Amalie;
    public GameObject Laerke;

    // Use this for initialization
    void Start()
    {
        if (SisterSet.Amalie)
        {
            Amalie.SetActive(true);
        }
        else
        {
            Laerke.SetActive(true);
        }
    }
}
