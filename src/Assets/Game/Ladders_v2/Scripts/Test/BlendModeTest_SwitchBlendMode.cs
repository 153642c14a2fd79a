/*
 * Each Toggle call moves the sibling BlendModeEffect's RenderMode to the next of the integer
 * values 0 to 3, wrapping from 3 back to 0.
 */
using UnityEngine;
using BlendModes;

public class BlendModeTest_SwitchBlendMode : MonoBehaviour {
    BlendModeEffect effect;

    void Start() {
        effect = GetComponent<BlendModeEffect>();
    }

    public void Toggle() {
        effect.RenderMode = (BlendModes.RenderMode)(((int)effect.RenderMode + 1) % 4);
    }
}
