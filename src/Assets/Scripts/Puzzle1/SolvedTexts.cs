/*
 * Starts once the rope has fallen, the lizard is trapped and the puddle is spilled, and waits
 * while a cut-scene plays. The texts are then collected char by char: each valid char flies from
 * its place to target while fading. After that, the texts' TMP components are switched off and
 * Solved is set. collecting keeps Update from starting the coroutine again before Solved turns
 * true.
 */
using System.Collections;
using UnityEngine;

public class SolvedTexts : MonoBehaviour
{
    // the IKnowAText holders: rope, footsteps, wine
    public MonoBehaviour[] texts;
    public Transform target;

    [Space(10)]
    public float flyTime = 1f;
    public float charDelay = 0.05f;

    public static bool Solved;

    bool collecting;

    void Update()
    {
        if (!Solved && !collecting && HouseRope.HasFallen && HuntTheLizzard.Trapped && PuddleText.Spilled && !CutScene.IsPlaying)
        {
            collecting = true;
            StartCoroutine(CollectTexts());
        }
    }

    IEnumerator CollectTexts()
    {
        for (int t = 0; t < texts.Length; t++)
        {
            // The cast throws unless every entry of texts implements IKnowAText.
            var text = (IKnowAText)texts[t];
            var meshText = text.MeshText;
            for (int i = 0; i < meshText.charCount; i++)
            {
                // the spline text stops placing the taken chars
                text.BlockedChars = i + 1;
                if (meshText.validChar[i])
                {
                    StartCoroutine(FlyChar(meshText, i));
                    // Only valid chars cost a delay, so blanks pass at once; at the default 0.05
                    // s, ten chars take 0.5 s to launch.
                    yield return new WaitForSeconds(charDelay);
                }
            }
        }

        // Waits one flyTime so the last launched char has landed before the texts are switched
        // off.
        yield return new WaitForSeconds(flyTime);

        for (int t = 0; t < texts.Length; t++)
        {
            ((IKnowAText)texts[t]).MeshText.tmp.enabled = false;
        }
        Solved = true;
    }

    IEnumerator FlyChar(MeshText meshText, int index)
    {
        var start = meshText.CurrentCharCenter(index);
        var startRot = Quaternion.FromToRotation(Vector3.right, meshText.CurrentCharUp(index));
        var end = meshText.transform.InverseTransformPoint(target.position);
        float lerp = 0f;
        while (lerp < 1f)
        {
            lerp += Time.deltaTime / flyTime;
            var smooth = Mathf.SmoothStep(0f, 1f, lerp);
            meshText.PoseChar(index, Vector3.Lerp(start, end, smooth), Quaternion.Slerp(startRot, Quaternion.identity, smooth), 1f - smooth);
            yield return null;
        }
    }
}
