/*
 * UI toggle that shows or hides a scene object chosen by type and found by name, greying the
 * button while the object is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleFog : MonoBehaviour
{
    private GameObject objA;
    private GameObject objB;

    public Image image;
    public ToggleType type;

    public enum ToggleType { Hills, Mist, Rain }

    private void Awake()
    {
        GetObject();
    }

    /// <summary>
    /// Tries the names in order and keeps the first one found. GameObject.Find returns only active
    /// objects, so the lookup succeeds only while a target is active. Only the Hills type sets a
    /// second object.
    /// </summary>
    private void GetObject()
    {
        switch (type)
        {
            case ToggleType.Hills:
                objA = GameObject.Find("HillsAndEdges");

                if (objA == null)
                {
                    objA = GameObject.Find("HillsAndEdges03");
                }

                objB = GameObject.Find("FROMzbrush:polySurface3 (1)");

                break;

            case ToggleType.Mist:
                objA = GameObject.Find("Mist ");

                if (objA == null)
                {
                    objA = GameObject.Find("Mist02");
                }

                if (objA == null)
                {
                    objA = GameObject.Find("Mist04");
                }

                break;

            case ToggleType.Rain:
                objA = GameObject.Find("Rain");
                break;
        }
    }

    public void ToggleFogObject()
    {
        if(objA == null)
        {
            // Retries the lookup when Awake found nothing; if it still fails, the toggle does
            // nothing.
            GetObject();
        }

        if(objA == null)
        {
            return;
        }

        // The primary object's state drives both objects, so a second object in a different state
        // ends up matching the first.
        bool on = objA.activeInHierarchy;
        objA.SetActive(!on);

        if(objB != null)
        {
            objB.SetActive(!on);
        }

        image.color = on ? Color.gray : Color.white;
    }
}
