/*
 * A lever follows the pointer around its pivot while held, limited to min through max degrees, and
 * eases back to 56 degrees once released. Grabbing starts from the shared Controll tap event on
 * this collider and cancels any return in progress.
 */
using System.Collections;
using UnityEngine;

public class RotateLever : MonoBehaviour {
	public float speed;
	
	bool isActive;
    Collider col;
	float mousePos;
	public float min;
	public float max;
	public float multi;
	float ang;
	float curRot;

    void OnEnable() {
        col = GetComponent<Collider>();
        Controll.onTappedCollider += Controll_onTappedCollider;
    }

    void Controll_onTappedCollider(Collider collider, bool tapStart) {
        if (tapStart && !isActive && collider == col) {
            isActive = true;
            StopAllCoroutines();
        }
    }

    void OnDisable() {
        Controll.onTappedCollider -= Controll_onTappedCollider;
    }

	void Update(){
		if(Input.GetMouseButton(0) && isActive){
			Vector3 v3 = Camera.main.WorldToScreenPoint(transform.position);
			v3 = Input.mousePosition - v3;
			ang =  Mathf.Atan2(v3.y, v3.x)*Mathf.Rad2Deg;
			// Atan2 gives values from -180 to 180, so min and max need to lie in that range.
			ang = Mathf.Clamp(ang,min,max);
			transform.rotation = Quaternion.AngleAxis(ang,Vector3.forward);
		}
		if(Input.GetMouseButtonUp(0) && isActive){
			isActive =false;
			curRot = transform.localEulerAngles.z;
			StartCoroutine(RotateBack());
		}
	}

	IEnumerator RotateBack(){
		float time = 0;
		while(time < 1){
			// The return lasts 1/multi seconds, so multi must be positive.
			time += Time.deltaTime*multi;
			transform.localRotation = Quaternion.Euler(0,0,Mathf.LerpAngle(curRot,56,Mathf.SmoothStep(0,1,time)));
			yield return null;
		}
	}
}
