using UnityEngine;

public class functionCalls : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        // AudioManager silently skips each call if the name is empty or the emitter is missing.
        float value = 4.0f;

        AudioManager.Instance.TriggerEvent("wob", gameObject);
        AudioManager.Instance.SetRTPC("my_rtpc", value, gameObject);
        AudioManager.Instance.SetState("my_state_group", "my_state");
    }

    // Update is called once per frame
    void Update()
    {

    }
}
