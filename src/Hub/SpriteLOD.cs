/// <summary>
/// The shared LOD source read by SpriteLODUpdate; while it is null, UpdateSprite throws.
/// </summary>
public static class SpriteLOD
{
    public static IControllLODs LODControll;
}
