/*
 * Pushes a 2D physics bulb sideways when a tap starts on its collider or a moth lands on it, and
 * makes the linked switch flicker each time. The tap handler is subscribed only while enabled, and
 * holding A drags the body to the mouse.
 */
using UnityEngine;
public class BulbCollider : MonoBehaviour
{
	public Camera cam;
	public Transform bulb;
	public Collider2D coll;
	public Rigidbody2D rigidbody2d;

	[SpaceAttribute(10)]
	public float tapImpact;
	public float mothImpact;

	public LightBulbSwitch bulbSwitch;

	void OnEnable()
	{
		Controll.onTappedColliders2D += onTappedColliders2D;
	}

	void OnDisable()
	{
		Controll.onTappedColliders2D -= onTappedColliders2D;
	}
	
	void onTappedColliders2D(Collider2D[] colliders, int hits, bool tapStart)
	{
		if (tapStart)
		{
			// The touch sound plays on every tap start, whether or not this collider is among the
			// hits.
			Singleton<AudioManager>.Instance.TriggerEvent("steam_bulb_touch", gameObject);

			for (int i = 0; i < hits; i++)
			{
				if (colliders[i] == coll)
				{
					// The force points from the tap toward the bulb and is then projected onto
					// world X, so only a sideways impulse is applied; a tap left of the bulb
					// pushes it right.
					Vector2 force = Vector3.Project((bulb.position - Controll.TapWorldPos).normalized * tapImpact, Vector3.right);
					rigidbody2d.AddForceAtPosition(force, Controll.TapWorldPos, ForceMode2D.Impulse);
					
					bulbSwitch.Hit();
				}
			}
		}
	}

	public void MothImpact(Vector3 pos)
	{
		// pos is an offset in the bulb's local space, rotated and moved into world space before
		// use.
		Vector3 p = bulb.position + bulb.rotation * pos;
		Vector2 force = Vector3.Project((bulb.position - p).normalized * mothImpact, Vector3.right);
		rigidbody2d.AddForceAtPosition(force, p, ForceMode2D.Impulse);
		bulbSwitch.Hit();
	}
	
	void FixedUpdate()
	{
		if (Input.GetKey(KeyCode.A))
		{
			// Using -z of the camera as depth puts the point on the z = 0 plane when the camera
			// sits at negative z looking along +z.
			rigidbody2d.MovePosition(cam.ScreenToWorldPoint(Input.mousePosition + Vector3.forward * -cam.transform.position.z));
		}
	}
}
