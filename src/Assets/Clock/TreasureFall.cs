/*
 * Animates what drops out of the broken barrel. ClockFall fades the clock renderers from tint to
 * white while CutScene.IsPlaying is set, then enables the paper collider and the minute hand's
 * sound component. LizardFall moves the lizard down to lizardGoal along a curve while changing its
 * sort order and color, then sets lizardFallen. OnEnable sets the clock and lizard colors from
 * lizardFallen, and a paper fall cut short by deactivation is finished there at once by
 * PlaceClockAtEndPos.
 */
using System.Collections;
using UnityEngine;

public class TreasureFall : MonoBehaviour {
    public Transform lizard;

    public SpriteRenderer lizardSprite;
    public Vector2 lizardSort;
    
    [Space(5)]
    public Transform paper2D;
    
    [Space(10)]
    public Transform lizardGoal;
    
    [Space(10)]
    public AnimationCurve lizardFallCurve;
    
    [Space(10)]
    public SpriteRenderer[] clockRenderers;
    public MeshRenderer clockMR;
    [HideInInspector] public bool lizardFallen;
    
    [Space(10)]
    public Color tint;
    
    public LizardAnimFall fallAnim;
    
    [Space(10)]
    public GameObject minHand;
    
    bool paperFalling;
    
    void OnEnable() {
        // Until the lizard has fallen, the clock and lizard stay tinted.
        var c = lizardFallen ? Color.white : tint;

        foreach (var t in clockRenderers) t.color = c;
        clockMR.material.SetColor(TintColor, c);
        
        lizardSprite.color = c;
        
        // Coroutines stop when the GameObject is deactivated, so an interrupted paper fall gets
        // its end state here.
        if (paperFalling) {
            paperFalling = false;
            PlaceClockAtEndPos();
        }
    }
    
    void OnDisable() {
        // Releases the cutscene flag that the stopped PaperFalling would otherwise leave set.
        if (paperFalling) CutScene.IsPlaying = false;
    }
    
    public void LizardFall() {
        StartCoroutine(LizzardFalling());
        
        if (fallAnim.gameObject.activeInHierarchy)
        {
            fallAnim.FallTwo();
        }
    }
    
    public void ClockFall() {
        Debug.Log("Clock is falling of bottom".B_Lime() );
        StartCoroutine(PaperFalling());
        if (fallAnim.gameObject.activeInHierarchy)
        {
            fallAnim.FallOne();
        }
    }

    public void PlaceClockAtEndPos() {
        for (var i = 0; i < clockRenderers.Length; i++) clockRenderers[i].color = Color.white;
        clockMR.material.SetColor(TintColor, Color.white);
        paper2D.GetComponent<Collider>().enabled = true;
        minHand.GetComponent<ClockHandAnimationSound>().enabled = true;
    }
    
    /// <summary>
    /// Cached shader property ID for _TintColor, used by every SetColor call here.
    /// </summary>
    static readonly int TintColor = Shader.PropertyToID("_TintColor");
    
    IEnumerator LizzardFalling() {
        var startPos = lizard.position;
        var endPos = new Vector3(startPos.x, lizardGoal.position.y, lizardGoal.position.z);
        // SetParent keeps the world position, so reparenting does not move the lizard before the
        // lerp.
        lizard.SetParent(lizardGoal);
        var lerp = 0f;
        
        while (lerp < 1f) {
            lerp += Time.deltaTime * 2;
            
            // Straight lerp plus a vertical offset from lizardFallCurve and a drift of up to one
            // unit to the right, over 0.5 seconds (lerp grows by 2 per second).
            lizard.position = Vector3.Lerp(startPos, endPos, lerp) + Vector3.up * lizardFallCurve.Evaluate(lerp) + Vector3.right * lerp;
            lizardSprite.sortingOrder = (int) Mathf.Lerp(lizardSort.x, lizardSort.y, lerp);
            
            var animLerp = SineOut(lerp);
            lizardSprite.color = Color.Lerp(tint, Color.white, animLerp);
            
            yield return null;
        }

        lizardFallen = true;
    }
    
    IEnumerator PaperFalling() {
        paperFalling = true;
        CutScene.IsPlaying = true;
        var lerp = 0f;
        
        while (lerp < 1f) {
            // 0.88 per second, so the fade lasts about 1.14 seconds.
            lerp += Time.deltaTime * 0.88f;
            
            var animLerp = SineOut(lerp);
            var c = Color.Lerp(tint, Color.white, animLerp);

            for (var i = 0; i < clockRenderers.Length; i++) clockRenderers[i].color = c;
            clockMR.material.SetColor(TintColor, c);
            
            yield return null;
        }
        
        paper2D.GetComponent<Collider>().enabled = true;
        minHand.GetComponent<ClockHandAnimationSound>().enabled = true;
        CutScene.IsPlaying = false;
        paperFalling = false;
    }
    
    /// <summary>
    /// Returns 1 - (1 - lerp)^2, an ease-out: at 0.5 it gives 0.75.
    /// </summary>
    static float SineOut(float lerp) {
        return 1 - Mathf.Pow(1 - lerp, 2);
    }
}
