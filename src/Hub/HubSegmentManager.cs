/*
 * Splits the hub into 24 wedges around the vertical axis and keeps scene objects switched on only
 * in the wedges near the clock's minute hand. Awake sorts each active sprite under spriteGroups
 * and each direct child of objectGroups into a wedge by its position, then disables it. LateUpdate
 * maps the minute angle to the current wedge and switches whole wedges on or off as they enter or
 * leave the visible band. TreeAnimator uses the static GetSegment and IsVisible so that it follows
 * the same wedge layout.
 */
using System.Collections.Generic;
using UnityEngine;

public class HubSegmentManager : QuameVioSingleton<HubSegmentManager> {
    public Clock clock;

    public const int segmentCount = 24;
    /// <summary>
    /// Number of wedges on each side of the current one that also stay visible. With 2 the band is
    /// 5 wedges wide, for example 22, 23, 0, 1 and 2 around wedge 0.
    /// </summary>
    const int extraRange = 2;

    [Space(10)]
    public int currentSegment;
    [Space(10)]
    public Transform[] spriteGroups;
    public Transform[] objectGroups;

    List<GameObject>[] segments;

    /// <summary>
    /// Holds the state last applied to each wedge. It starts all false, so the first LateUpdate
    /// enables the visible band, and later frames touch only wedges whose state changed.
    /// </summary>
    bool[] activeSegments;

    private void Awake() {
        segments = new List<GameObject>[segmentCount];
        for ( int t = 0 ; t < segmentCount ; t++ ) {
            segments[t] = new List<GameObject>();
        }

        for ( int g = 0 ; g < spriteGroups.Length ; g++ ) {
            Transform[] sprites = GetSpriteChildren( spriteGroups[g] );
            for ( int c = 0 ; c < sprites.Length ; c++ ) {
                segments[GetSegment( sprites[c].position )].Add( sprites[c].gameObject );
                sprites[c].gameObject.SetActive( false );
            }
        }

        for ( int g = 0 ; g < objectGroups.Length ; g++ ) {
            for ( int c = 0 ; c < objectGroups[g].childCount ; c++ ) {
                Transform child = objectGroups[g].GetChild( c );
                segments[GetSegment( child.position )].Add( child.gameObject );
                child.gameObject.SetActive( false );
            }
        }

        activeSegments = new bool[segmentCount];
    }
    private void LateUpdate() {
        currentSegment = AngleToSegment( clock.MinuteAngle );
        for ( int t = 0 ; t < segmentCount ; t++ ) {
            bool shouldBeActive = IsVisible( t, currentSegment ) && ToggleHubItems.show;
            if ( activeSegments[t] != shouldBeActive ) {
                activeSegments[t] = shouldBeActive;
                int count = segments[t].Count;
                for ( int c = 0 ; c < count ; c++ ) {
                    segments[t][c].SetActive( shouldBeActive );
                }
            }
        }
    }

    public static int GetSegment( Vector3 pos ) {
        Vector3 planeProject = Vector3.ProjectOnPlane( pos, Vector3.up ).normalized;
        float angle = Quaternion.FromToRotation( Vector3.forward, planeProject ).eulerAngles.y;
        return AngleToSegment( angle );
    }
    static int AngleToSegment( float angle ) {
        // Each wedge covers 360/24 = 15 degrees. An angle of 100 gives floor(6.67) = 6, and an
        // angle of -10 wraps to 350, which gives 23.
        return Mathf.FloorToInt( Mathf.Repeat( angle, 360 ) / (360f / segmentCount) );
    }
    public static bool IsVisible( int ID, int segment ) {
        for ( int t = 0 ; t < extraRange * 2 + 1 ; t++ ) {
            if ( ID == (int) Mathf.Repeat( segment - extraRange + t, segmentCount ) ) return true;
        }
        return false;
    }

    static Transform[] GetSpriteChildren( Transform transform ) {
        SpriteRenderer[] sprites = transform.GetComponentsInChildren<SpriteRenderer>();
        Transform[] transforms = new Transform[sprites.Length];
        for ( int t = 0 ; t < sprites.Length ; t++ ) {
            transforms[t] = sprites[t].transform;
        }
        return transforms;
    }
}
