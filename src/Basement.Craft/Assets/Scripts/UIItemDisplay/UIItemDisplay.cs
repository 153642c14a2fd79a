/*
 * Shows one UIItem at a time over the scene and dismisses it again. Show stores the item and its
 * optional callbacks, binds a sprite item to the shared Image or instantiates a complex item's
 * prefab under animObject, sizes the click button from the item and starts Fade(true). Fade moves
 * animObject between the item's poses while feeding item visibility and darkening the background.
 * Input handlers and ScrollWheelAction start Fade(false) when the item allows it, and a room
 * change hides everything at once. callCounter lets a newer fade or a room change stop an older
 * fade loop.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIItemDisplay : QuameVioSingleton<UIItemDisplay>
{
    static readonly int GradientColor = Shader.PropertyToID("GradientColor");

    [System.Serializable]
    public class Item : UIItem
    {
        [Space(10)]
        public Sprite sprite;

        Image image;
        bool _readyToClickAway;

        public void SetImage(Image image)
        {
            this.image = image;
            image.sprite = sprite;
            image.SetNativeSize();
        }

        public override void SetActive(bool active)
        {
            image.gameObject.SetActive(active);
            // Turning the item off restores the hidden group to full visibility.
            if (!active && hideThis != null)
                hideThis.SetVisibility(1f);
        }
        public override void SetVisibility(float vis)
        {
            // Brightness runs from half to full as vis goes from 0 to 1, and alpha equals vis; for
            // example vis 0.5 gives rgb 0.75 and alpha 0.5.
            float rgb = Mathf.Lerp(0.50f, 1f, vis);
            image.color = new Color(rgb, rgb, rgb, vis);

            // The hidden group is fully faded out once vis reaches 0.25; at vis 0.1 it sits at
            // 0.6.
            if (hideThis != null)
                hideThis.SetVisibility(1f - Mathf.Clamp01(vis * 4f));
        }
        public override bool ReadyToClickAway { get { return true; } }
        public override Vector2 GetSize() { return image.rectTransform.sizeDelta; }
    }
    [System.Serializable]
    public class Complex_UIItem : UIItem
    {
        [Space(10)]
        public GameObject prefab;
        public GameObject instance;
        bool _readyToClickAway;

        IUiItemAnim anim;
        public void CreateInstance()
        {
            // Show assigns the static complexItem before calling this, so the prefab read here
            // belongs to the item being shown.
            instance = Instantiate(complexItem.prefab);
            instance.transform.SetParent(Inst.animObject, false);
            anim = instance.GetComponent<IUiItemAnim>();

            // The instance starts hidden; Fade(true) turns it on.
            SetActive(false);
        }

        public override void SetActive(bool active)
        {
            instance.SetActive(active);
            if (!active && hideThis != null)
                hideThis.SetVisibility(1f);
        }
        public override void SetVisibility(float vis)
        {
            if (anim != null)
                anim.SetVisibility(vis);

            if (hideThis != null)
                hideThis.SetVisibility(1f - Mathf.Clamp01(vis * 4f));
        }

        public override bool ClickedCanFade() { return (anim == null) || anim.ClickedCanFade(); }
        public override bool NotClickedCanFade() { return (anim != null) && anim.NotClickedCanFade(); }
        public override bool ReadyToClickAway { get { return (anim == null) || anim.AnimationDone; } }

        /// <summary>
        /// The first child's local scale is what Show uses as the click button's size.
        /// </summary>
        public override Vector2 GetSize() { return instance.transform.GetChild(0).localScale; }
    }

    /// <summary>
    /// True from the start of a fade-in until a fade-out completes or a room change; input handlers
    /// combine it with IsAnimating to decide whether a fade-out may start.
    /// </summary>
    public static bool IsVisible;
    public static bool IsAnimating;
    static float itemVisibility;
    static bool ShowingSpriteItem;

    public static UIItem item;
    public static Complex_UIItem complexItem;

    public RectTransform animObject;
    public UnityEngine.UI.Image image;
    public NonDrawingGraphic button;
    public GameObject bg;
    Material bgMat;

    static Transform thisTransform;
    static Transform defaultParent;

    /// <summary>
    /// Bumped by every Fade and by onRoomChange; a running Fade keeps looping and applies its final
    /// state only while its captured value still matches.
    /// </summary>
    int callCounter;
    static System.Action afterFadeCall;
    static System.Action preFadeCall;

    /// <summary>
    /// Swiping is allowed when nothing is shown or when the shown item reports it may be clicked
    /// away.
    /// </summary>
    public static bool AllowsSwiping { get { return !IsVisible || item.ReadyToClickAway; } }
    /// <summary>
    /// A fully visible item gives 0.35, and no item gives 1.
    /// </summary>
    public static float VignetteFactor { get { return 1f - itemVisibility * 0.65f; } }

    private void OnEnable()
    {
        bgMat = bg.GetComponent<UnityEngine.UI.Image>().material;
        bg.SetActive(false);

        image.gameObject.SetActive(false);
        button.raycastTarget = false;
        UIManager.onUITap += OnUITap;
        UIManager.onNoUITap += OnNoUiTap;
        Controll.onSwipeStart += onSwipeStart;
        Controll.onTapUp += onTapUp;
        RoomManager.onRoomChange += onRoomChange;
    }
    private void OnDisable()
    {
        UIManager.onUITap -= OnUITap;
        UIManager.onNoUITap -= OnNoUiTap;
        Controll.onSwipeStart -= onSwipeStart;
        Controll.onTapUp -= onTapUp;
        RoomManager.onRoomChange -= onRoomChange;
    }

    void onTapUp()
    {
        if (IsVisible && !IsAnimating && item.ReadyToClickAway)
        {
            StartCoroutine(Fade(false));
        }
    }

    void onSwipeStart(Vector2 fingerpos, Vector2 startPos)
    {
        if (IsVisible && !IsAnimating && item.ReadyToClickAway)
        {
            StartCoroutine(Fade(false));
        }
    }

    void OnUITap(bool down)
    {
        // Clicking the item's own button dismisses it, but only on the press and only when the
        // item agrees.
        if (down && UIManager.PointAt(button.gameObject) && IsVisible && !IsAnimating && item.ClickedCanFade())
        {
            StartCoroutine(Fade(false));
        }
    }

    void OnNoUiTap(bool down)
    {
        if (IsVisible && !IsAnimating && item.NotClickedCanFade())
        {
            StartCoroutine(Fade(false));
        }
    }

    void onRoomChange(Room.Name name)
    {
        if (IsVisible)
        {
            // Invalidates any running Fade, so it stops and skips its final state changes after
            // this immediate hide.
            callCounter++;
            IsVisible = false;
            image.gameObject.SetActive(false);
            bg.SetActive(false);
            item.SetActive(false);

            button.raycastTarget = false;
        }
    }

    public static void Show(UIItem item, System.Action afterFadeCall = null, System.Action preFadeCall = null)
    {
        UIItemDisplay.afterFadeCall = afterFadeCall;
        UIItemDisplay.preFadeCall = preFadeCall;
        UIItemDisplay.item = item;

        ShowingSpriteItem = item is Item;
        if (ShowingSpriteItem)
            (item as Item).SetImage(Inst.image);
        else
        {
            complexItem = item as Complex_UIItem;
            if (complexItem.instance == null)
                complexItem.CreateInstance();
        }
        // Runs after the item is bound, because a sprite item's size is read from the Image after
        // SetNativeSize.
        Inst.button.rectTransform.sizeDelta = UIItemDisplay.item.GetSize();

        // A new fade-in starts only when no fade is currently animating.
        if (Inst != null && !IsAnimating)
            Inst.StartCoroutine(Inst.Fade(true));
    }

    public static void ScrollWheelAction(float movement)
    {
        if (IsVisible && !IsAnimating)
        {
            Inst.StartCoroutine(Inst.Fade(false));
        }
    }

    IEnumerator Fade(bool fadeIn)
    {
        if (!fadeIn)
            Singleton<AudioManager>.Instance.TriggerEvent("gen_put_back", gameObject);

        IsAnimating = true;
        callCounter++;
        int call = callCounter;
        button.raycastTarget = false;

        float lerp = 0;
        // preFadeCall runs before a fade-out begins and afterFadeCall after its loop ends; neither
        // runs on a fade-in.
        if (!fadeIn && preFadeCall != null)
            preFadeCall.Invoke();

        if (fadeIn)
        {
            IsVisible = true;
            item.SetActive(true);
            bg.SetActive(true);
            if (item.soundID != string.Empty)
                Singleton<AudioManager>.Instance.TriggerEvent(item.soundID, gameObject);

            // Speed 2 gives half a second, and SmoothStep eases both ends of the move from OutPose
            // to InPose.
            while (lerp < 1 && call == callCounter)
            {
                lerp += Time.deltaTime * 2f;
                float smoothLerp = Mathf.SmoothStep(0f, 1f, lerp);

                animObject.anchoredPosition = Vector2.Lerp(item.OutPose.pos, item.InPose.pos, smoothLerp);
                animObject.localRotation = Quaternion.Euler(0, 0, Mathf.LerpAngle(item.OutPose.rot, item.InPose.rot, smoothLerp));
                animObject.localScale = Vector3.one * Mathf.Lerp(item.OutPose.scale, item.InPose.scale, smoothLerp);

                itemVisibility = smoothLerp;
                item.SetVisibility(itemVisibility);
                // The background tint ends 30% of the way toward black, which is grey 0.7.
                bgMat.SetColor(GradientColor, Color.Lerp(Color.white, Color.black, smoothLerp * 0.3f));
                yield return null;
            }

            // The button accepts clicks only once a fade-in completes without being superseded.
            if (call == callCounter)
                button.raycastTarget = true;

        }
        else
        {
            // A fade-out starts from the current transform rather than from InPose, so it
            // continues smoothly from an interrupted fade-in.
            Vector2 startPos = animObject.anchoredPosition;
            float startRot = animObject.localEulerAngles.z;
            float startScale = animObject.localScale.x;

            while (lerp < 1 && call == callCounter)
            {
                // Twice the fade-in speed, so about a quarter of a second.
                lerp += Time.deltaTime * 4f;
                float smoothLerp = Mathf.SmoothStep(0f, 1f, lerp);

                animObject.anchoredPosition = Vector2.Lerp(startPos, item.OutPose.pos, smoothLerp);
                animObject.localRotation = Quaternion.Euler(0, 0, Mathf.LerpAngle(startRot, item.OutPose.rot, smoothLerp));
                animObject.localScale = Vector3.one * Mathf.Lerp(startScale, item.OutPose.scale, smoothLerp);

                itemVisibility = 1f - smoothLerp;
                item.SetVisibility(itemVisibility);
                bgMat.SetColor(GradientColor, Color.Lerp(Color.white, Color.black, (1 - smoothLerp) * 0.3f));
                yield return null;
            }

            if (call == callCounter)
            {
                button.raycastTarget = false;
                item.SetActive(false);
                bg.SetActive(false);
                IsVisible = false;
            }
        }

        IsAnimating = false;
        if (!fadeIn && afterFadeCall != null)
            afterFadeCall.Invoke();
    }
}
