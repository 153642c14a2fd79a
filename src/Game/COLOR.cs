using UnityEngine;

// Named colours for gizmos.
public static class COLOR
{
    public static class orange
    {
        public static Color coral = new Color(1f, 0.5f, 0.31f);
    }
}
