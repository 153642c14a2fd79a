/*
 * Start takes the Renderer on this object, replacing any assigned one, and hides it; LightOn and
 * LightOff show and hide it.
 */
using UnityEngine;

public class OnOff : MonoBehaviour
{
    public Renderer rend;    
    
    void Start()
    {
        rend = GetComponent<Renderer>();
        rend.enabled = false;
    }

    public void LightOn()
    {
        rend.enabled = true;
    }
    public void LightOff()
    {
        rend.enabled = false;
    }
}
