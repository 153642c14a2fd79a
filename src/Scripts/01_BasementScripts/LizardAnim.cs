using UnityEngine;

// The lizard's sprite: its run cycle while it runs, its first frame at rest and its caged pose once trapped.
public class LizardAnim : MonoBehaviour {
    public SpriteRenderer lizzardRenderer;

    [Space(10)]
    public Sprite[] runCycle;
    public float framesPerSecond = 12;

    [Space(10)]
    public Sprite trapped;

    private bool animating;
    private float animTime;

    public void StartAnimating() {
        animating = true;
        animTime = 0;
    }

    public void StopAnimating() {
        animating = false;
        lizzardRenderer.sprite = runCycle[0];
    }

    public void TrapIt() {
        lizzardRenderer.sprite = trapped;
    }

    private void Update() {
        if (!animating) return;

        animTime += Time.deltaTime;
        lizzardRenderer.sprite = runCycle[(int) (animTime * framesPerSecond) % runCycle.Length];
    }
}
