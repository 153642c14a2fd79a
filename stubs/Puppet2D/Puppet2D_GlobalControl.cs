// Stand-in for the Puppet2D plug-in's global control component: keeps the flip switch, poses nothing.
public class Puppet2D_GlobalControl : UnityEngine.MonoBehaviour
{
    public bool flip;
}
