/*
 * Holds the hub scene's placement references and, because it also runs in edit mode, prepares the
 * scene each time it is enabled. It hides the marker, hides the path mesh renderer during play
 * only, and turns off the mesh colliders of the hills and the path. The static SpawnType property
 * reads and writes the singleton's chosen placement type.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[ExecuteInEditMode]
public class HubObjectPlacer : QuameVioSingleton<HubObjectPlacer>
{
    public GameObject[] hills;
    public GameObject pathes;
    public GameObject marker;

    [Space(10f)]
    public Transform newSplooches;
    public Transform newFoliageStatic;
    public Transform newFoliageSway;
    public Transform newBushes;
    public Transform newStones;
    public Transform newPath;

    [Space(20f)]
    public GameObject[] splooches;
    public GameObject[] foliageStatic;
    public GameObject[] foliageSwaying;
    public GameObject[] bushes;
    public GameObject[] stones;
    public GameObject[] path;

    [Space(10f)]
    public GameObject editObject;
    public PlacementType spawnType;
    static PlacementType debugLogHelp;

    public int itemPick = 0;

    /// <summary>
    /// None is a set bit rather than zero, so in a flag set it is a distinct member and not the
    /// empty value.
    /// </summary>
    [System.Flags] public enum PlacementType : byte
    {
        None = 1 << 0, Splooches = 1 << 1, FoliageStatic = 1 << 2, FoliageSwaying = 1 << 3,
        Bushes = 1 << 4, Stones = 1 << 5, Path = 1 << 6,
    }

    public static PlacementType SpawnType
    {
        get
        {
            return QuameVioSingleton<HubObjectPlacer>.Inst.spawnType;
        }
        set
        {
            QuameVioSingleton<HubObjectPlacer>.Inst.spawnType = value;
        }
    }
    static PlacementType placementType = PlacementType.None;

    private static string ColorToHex(Color32 color)
    {
        return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
    }

    private static void DebugLogSpawnType(PlacementType placementType)
    {
    }

    /// <summary>
    /// Starts true, so the first UpdateColliders(false) from OnEnable passes the guard and disables
    /// the colliders.
    /// </summary>
    bool collidersEnabled = true;

    void OnEnable()
    {
        marker.SetActive(false);

        if (Application.isPlaying)
        {
            // Only in play mode; in the editor the path mesh stays visible.
            pathes.GetComponent<MeshRenderer>().enabled = false;
        }

        UpdateColliders(false);
    }

    void OnDisable()
    {

    }

    /// <summary>
    /// Applies the requested state to the MeshCollider of every non-null hill and to the path's
    /// MeshCollider. If the requested state equals the stored one, it returns without touching any
    /// component, so colliders changed elsewhere are not re-synced.
    /// </summary>
    private void UpdateColliders(bool enable)
    {
        if (collidersEnabled == enable)
        {
            return;
        }

        collidersEnabled = enable;

        for (int i = 0; i < hills.Length; i++)
        {
            if(hills[i] == null)
            {
                continue;
            }

            MeshCollider mC = hills[i].GetComponent<MeshCollider>();

            if (mC != null)
            {
                mC.enabled = collidersEnabled;    
            }
        }

        // Unlike the hills, the path object is required to carry a MeshCollider here.
        pathes.GetComponent<MeshCollider>().enabled = collidersEnabled;
    }
}
