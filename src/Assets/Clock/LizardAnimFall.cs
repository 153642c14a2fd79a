using System.Collections;
using UnityEngine;

// The lizard's frames while the paper clock falls, while it falls itself and when the raven picks it up.
public class LizardAnimFall : MonoBehaviour {
    public SpriteRenderer lizardSprite;
    public float framesPerSecond = 12;

    [Space(10)]
    public Sprite[] fallOne;
    public Sprite[] fallTwo;
    public Sprite[] ravenPick;

    int call;

    public void FallOne() {
        StartCoroutine(PlayFrames(fallOne));
    }

    public void FallTwo() {
        StartCoroutine(PlayFrames(fallTwo));
    }

    public void RavenPick() {
        StartCoroutine(PlayFrames(ravenPick));
    }

    IEnumerator PlayFrames(Sprite[] frames) {
        call++;
        var myCall = call;
        var time = 0f;
        var frame = 0;

        while (frame < frames.Length && myCall == call) {
            lizardSprite.sprite = frames[frame];
            yield return null;
            time += Time.deltaTime;
            frame = (int) (time * framesPerSecond);
        }
    }
}
