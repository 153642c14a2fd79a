/*
 * Swings a switch about its Z axis to its on or off angle, playing the press sound only when the
 * requested state differs from the current one. The swing eases from the current angle over about
 * a third of a second.
 */
using System.Collections;
using UnityEngine;

public class GeneratorOnOffSwitch : MonoBehaviour
{
    public float onAngle;
    public float offAngle;

    private bool switchedOn;

    public void SetSwitch(bool on)
    {
        if (on == switchedOn)
        {
            return;
        }

        Singleton<AudioManager>.Instance.TriggerEvent("intr_press_ama", gameObject);

        switchedOn = on;

        StartCoroutine(SwitchAnim());
    }

    IEnumerator SwitchAnim()
    {
        var startAngle = transform.localEulerAngles.z;
        var endAngle = switchedOn ? onAngle : offAngle;

        float t = 0;

        // LerpAngle clamps t, so overshoot on the last frame still ends exactly on the target
        // angle.
        while (t < 1f)
        {
            t += Time.deltaTime * 3f;
            transform.localRotation = Quaternion.AngleAxis(Mathf.LerpAngle(startAngle, endAngle, t), Vector3.forward);
            yield return null;
        }
    }
}
