/*
 * Turns single-pointer mouse or touch input into tap and swipe events for the scene. Each frame
 * Update first checks the global blockers. On a press it records the start point and raycasts the
 * pointer for colliders. While the pointer is held, the press becomes a swipe once enough time has
 * passed or the pointer has travelled far enough. On release it reports either the end of the
 * swipe or a tap. A 3D collider hit at press time can veto swiping through its tag or an
 * IForbidSwiping component, and SwipingIsBlocked consults that veto while the pointer is held.
 */
using UnityEngine;
using Vectrosity;

public class Controll : QuameVioSingleton<Controll>
{
    /// <summary>
    /// Converts screen pixels to millimetres by scaling the reported dpi; at 400 dpi this gives
    /// 19.2 pixels per millimetre, so the default 5 mm swipe threshold is 96 pixels.
    /// </summary>
    public static float PixelPerMillimeter => Screen.dpi * 0.048f;

    public delegate void SwipeStart(Vector2 fingerPos, Vector2 startPos);
    public delegate void SwipeStop();
    public delegate void TapUp();
    public delegate void TappedCollider(Collider collider, bool tapStart);
    public delegate void TappedColliders2D(Collider2D[] colliders, int hitCount, bool tapStart);
    public static event SwipeStart onSwipeStart;
    public static event SwipeStop onSwipeStop;
    public static event TapUp onTapUp;
    public static event TappedCollider onTappedCollider;
    public static event TappedColliders2D onTappedColliders2D;

    private const bool ControllDebug = false;
    

    /// <summary>
    /// Distance in millimetres the pointer must travel before a press becomes a swipe; Inside sets
    /// it to 10 and Outside to 5.
    /// </summary>
    public float swipeActivationMillimeter = 5f;
    /// <summary>
    /// Seconds of holding after which a press becomes a swipe even if the pointer never moves.
    /// </summary>
    public float swipeActivationTime = 0.25f;

    static Vector2 startPos;
    /// <summary>
    /// Held time accumulated since the press, compared against swipeActivationTime.
    /// </summary>
    float swipeActivationCount = 0f;
    /// <summary>
    /// Swipe restriction taken from the tag of the 3D collider hit at press time; every unblocked
    /// press resets it to None.
    /// </summary>
    static BlockType currentBlock = BlockType.None;
    enum BlockType { None, Both, Horizontal, Vertical }

    /// <summary>
    /// Straight-line pointer travel since the press, converted to millimetres and compared with the
    /// threshold.
    /// </summary>
    private bool FingerMovedEnough => Vector2.Distance(Input.mousePosition, startPos) / PixelPerMillimeter > swipeActivationMillimeter;
    /// <summary>
    /// Measures in raw screen pixels, not millimetres as FingerMovedEnough does.
    /// </summary>
    public static bool FingerMoved(Vector3 startPos, float triggerDist = 15f) => Vector3.Distance(startPos, Input.mousePosition) >= triggerDist;

    [Space(10)]
    public bool swiping;
    /// <summary>
    /// Becomes true once a swipe has carried the pointer more than 10 mm from startPos; each
    /// unblocked press clears it.
    /// </summary>
    public static bool SwipedALot = false;
    /// <summary>
    /// Gate for starting a swipe: set on an unblocked press, and cleared whenever input is blocked,
    /// UIItem disallows swiping, or SwipingIsBlocked vetoes the drag.
    /// </summary>
    static bool canSwipe = false;

    public static float AspectYAdjust => 1.3333334f / Camera.main.aspect;
    public static float AspectXAdjust => Camera.main.aspect / 1.3333334f;
    /// <summary>
    /// Pointer position normalised to 0..1 across the screen width and height.
    /// </summary>
    public static Vector2 MouseViewPos => new Vector2(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height);
    static Vector2 adjustedStartPos;

    /// <summary>
    /// World point of the last tap hit: the 3D hit point, or the point on the z = 0 plane for 2D
    /// hits.
    /// </summary>
    public static Vector3 TapWorldPos;

    /// <summary>
    /// True while any listed system is in a state during which taps and swipes are ignored.
    /// </summary>
    public static bool IsBlocked => 
        UIManager.TappedUI
        || CutScene.IsPlaying
        || RoomManager.IsChanging
        || Fade.Fading
        || ZoomCam.Zooming
        || VerticalSwipeCam.AnimatingCam
        || Moth.NoTapWhileFlying
        || TowerLadder.LadderMoving
        || RavenSpecks.VanishingAnim;                            


    private void Update()
    {
        // No press, hold or release is processed in frames where Settings.Interaction() or HowTo
        // is active.
        if (Settings.Interaction())
        {
            return;
        }

        if (HowTo.IsActive)
        {
            return;
        }

        UIManager.TapCheck();

        bool block = IsBlocked;

        // Blocking cancels swipe eligibility for the rest of the press, even mid-drag; only a
        // later unblocked press restores it.
        if(block || !UIItem.SwipingAllowed)
        {
            canSwipe = false;
        }

        if (Input.GetMouseButtonDown(0))
        {
            // Remembered so that a press which began blocked produces no tap raycast on release,
            // even if the block has ended by then.
            wasBlocked = block;

            if (!block)
            {
                swiping = false;
                canSwipe = true;
                currentBlock = BlockType.None;
                swipeForbid = null;
                startPos = Input.mousePosition;
                swipeActivationCount = 0f;
                SwipedALot = false;

                // No collider is raycast while a UI item is shown, so swipe blocking stays at None
                // for this press.
                if (!UIItem.AnyItemVisible)
                {
                    RayCast(true);
                }
            }
        }

        if (Input.GetMouseButton(0))
        {
            // A swipe already running that becomes vetoed is ended with onSwipeStop and cannot
            // restart during this press; a press that is not yet swiping just loses its
            // eligibility.
            if (SwipingIsBlocked())
            {
                if (!swiping)
                {
                    canSwipe = false;
                }
                else
                {
                    if(onSwipeStop != null)
                    {
                        onSwipeStop();
                    }

                    canSwipe = false;
                    swiping = false;
                    startPos = Input.mousePosition;
                    swipeActivationCount = 0f;
                }
            }

            if (canSwipe && !swiping)
            {
                // Time and distance race each other: with the defaults, a still finger becomes a
                // swipe after 0.25 s, and a fast finger as soon as it passes 5 mm.
                swipeActivationCount += Time.deltaTime;

                if (!swiping)
                {
                    if (swipeActivationCount >= swipeActivationTime || FingerMovedEnough)
                    {
                        if (onSwipeStart != null)
                        {
                            onSwipeStart(Input.mousePosition, startPos);
                        }

                        swiping = true;
                    }
                }
            }

            if (swiping && !SwipedALot)
            {
                if (QuameVioMath.PixelToMillimeter(Vector3.Distance(startPos, Input.mousePosition)) > 10f)
                {
                    SwipedALot = true;
                }
            }
        }

        // A release while blocked skips this whole branch, so no stop or tap event is sent and the
        // swipe state keeps its values.
        if (Input.GetMouseButtonUp(0) && !block)
        {
            if (swiping)
            {
                if (onSwipeStop != null)
                {
                    onSwipeStop();
                }
            }
            else
            {
                // The tap raycast needs a press that started unblocked and no visible UI item;
                // onTapUp fires either way.
                if (!UIItem.AnyItemVisible && !wasBlocked)
                {
                    RayCast(false);
                }

                if (onTapUp != null)
                {
                    onTapUp();
                }
            }

            swiping = false;
            wasBlocked = false;
            startPos = Input.mousePosition;
            swipeActivationCount = 0f;
        }
    }

    /// <summary>
    /// IForbidSwiping component found on the 3D object hit at press time; when present it overrides
    /// the tag rule in SwipingIsBlocked.
    /// </summary>
    static IForbidSwiping swipeForbid = null;

    bool wasBlocked = false;

    /// <summary>
    /// Decides whether the current drag breaks the restriction set at press time. The directional
    /// cases trip at a quarter of the activation distance: with 5 mm, 1.25 mm of horizontal travel
    /// blocks a Horizontal-tagged object, before the drag is long enough to start a swipe by
    /// distance.
    /// </summary>
    private static bool SwipingIsBlocked()
    {
        if (swipeForbid != null)
        {
            return swipeForbid.SwipingIsForbidden;
        }

        switch (currentBlock)
        {
            default:
                return false;

            case BlockType.Horizontal:
                return Mathf.Abs(Input.mousePosition.x - startPos.x) / PixelPerMillimeter * 4f >= QuameVioSingleton<Controll>.Inst.swipeActivationMillimeter;

            case BlockType.Vertical:
                return Mathf.Abs(Input.mousePosition.y - startPos.y) / PixelPerMillimeter * 4f >= QuameVioSingleton<Controll>.Inst.swipeActivationMillimeter;

            case BlockType.Both:
                return Vector2.Distance(startPos, Input.mousePosition) / PixelPerMillimeter * 4f >= QuameVioSingleton<Controll>.Inst.swipeActivationMillimeter;
        }
    }


    /// <summary>
    /// Layers are tried in this order and the first one with any hit wins, so earlier layers take
    /// priority.
    /// </summary>
    static readonly string[] castLayers = new[] { "CastOrder0", "CastOrder1", "CastOrder2", "Default" };
    /// <summary>
    /// Shared result buffer: 2D handlers get it together with a hit count and must read only that
    /// many entries during the call, because the next raycast overwrites it; it holds at most 20
    /// colliders.
    /// </summary>
    static readonly Collider2D[] collider2Ds = new Collider2D[20];

    /// <summary>
    /// Finds what lies under the pointer. The ray meets the z = 0 plane to give a 2D point, which
    /// stays at the origin if the ray runs parallel to the plane. On each layer a 3D raycast is
    /// tried first, then a 0.01-radius 2D overlap at that point, so a 3D collider beats a 2D one on
    /// the same layer.
    /// </summary>
    private static void RayCast(bool tapStart)
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        Plane plane = new Plane(Vector3.forward, Vector3.zero);
        float enter;
        Vector2 point = Vector2.zero;

        if (plane.Raycast(ray, out enter))
        {
            point = ray.origin + ray.direction * enter;
        }

        for (int i = 0; i < castLayers.Length; i++)
        {
            if (Physics.Raycast(ray, out RaycastHit hit, 10000f, 1 << LayerMask.NameToLayer(castLayers[i])))
            {
                // Swipe restrictions come only from a 3D hit on the press, and only while swiping
                // is still allowed.
                if (tapStart && canSwipe)
                {
                    SwipeBlocking(hit.collider.gameObject);
                }

                TapWorldPos = hit.point;

                if(onTappedCollider != null)
                {
                    onTappedCollider(hit.collider, tapStart);
                }

                return;
            }
            else
            {
                int colliders = Physics2D.OverlapCircleNonAlloc(point, 0.01f, collider2Ds, 1 << LayerMask.NameToLayer(castLayers[i]));

                if(colliders > 0)
                {
                    TapWorldPos = point;

                    if (onTappedColliders2D != null)
                    {
                        onTappedColliders2D(collider2Ds, colliders, tapStart);
                    }

                    return;
                }
            }
        }
    }

    /// <summary>
    /// Stores the hit object's IForbidSwiping component, null if it has none, and maps its tag to a
    /// restriction; any other tag clears the restriction.
    /// </summary>
    private static void SwipeBlocking(GameObject blockObject)
    {
        swipeForbid = blockObject.GetComponent<IForbidSwiping>();

        switch (blockObject.tag)
        {
            default:
                currentBlock = BlockType.None;
                break;

            case "SwipeBlock":
                currentBlock = BlockType.Both;
                break;

            case "SwipeBlockHorizontal":
                currentBlock = BlockType.Horizontal;
                break;

            case "SwipeBlockVertical":
                currentBlock = BlockType.Vertical;
                break;
        }
    }

    /// <summary>
    /// Raises the swipe distance threshold to 10 mm; Outside restores the 5 mm default.
    /// </summary>
    public static void Inside()
    {
        QuameVioSingleton<Controll>.Inst.swipeActivationMillimeter = 10f;
    }

    public static void Outside()
    {
        QuameVioSingleton<Controll>.Inst.swipeActivationMillimeter = 5f;
    }
}
