/*
 * A rope spline whose joints hang kinematic until one of clickCollider is tapped and released.
 * Then the Rigidbody2D joints go dynamic, the text fades in and the fall is saved. Enable does its
 * work only in play mode. It subscribes to Controll.onTappedCollider, caches one Rigidbody2D per
 * joint, and restores the look from the static HasFallen, posing an already fallen rope directly.
 * CutSceneHold keeps animating true for four seconds after the fall.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class HouseRope : Spline, IKnowAText
{
   [Space(10)]
   public Collider[] clickCollider;
   /// <summary>
   /// Static, so it is shared by every HouseRope and outlives this object.
   /// </summary>
   public static bool HasFallen;
   public bool animating;
   public SplineText text;

   /// <summary>
   /// MeshText and BlockedChars forward to the SplineText, which does the per-character work.
   /// </summary>
   public MeshText MeshText
   {
      get => text.meshText;
   }

   public int  BlockedChars
   {
      set => text.BlockedChars = value;
   }
   
   Rigidbody2D[] rigidbodys;
   [Space(10)]
   public VerticalSwipeCam verticalCam;
   
   protected override void Enable()
   {
      if (!Application.isPlaying)
         return;
      Controll.onTappedCollider += onTappedCollider;
      
      rigidbodys = new Rigidbody2D[joints.Length];
      for (int i = 0; i < rigidbodys.Length; i++)
      {
         rigidbodys[i] = joints[i].GetComponent<Rigidbody2D>();
      }

      if (HasFallen)
      {
         joints[0].localEulerAngles = new Vector3(0f, 0f, 177f);
         for (int i = 1; i < joints.Length; i++)
         {
            joints[i].localEulerAngles = Vector3.zero;
         }
         
         text.bVis       = 1;
         // Once SolvedTexts.Solved is set, the rope text stays hidden with its renderer off.
         text.visiblity  = SolvedTexts.Solved ? 0 : 1;
         if (SolvedTexts.Solved)
         {
            text.meshText.tmp.enabled = false;
         }
         
         for (int i = 0; i < clickCollider.Length; i++)
         {
            clickCollider[i].enabled = false;
         }
      }
      else
      {
         text.bVis       = 0;
         text.visiblity  = 1;

         for (int i = 0; i < rigidbodys.Length; i++)
         {
            rigidbodys[i].isKinematic = true;
         }

         for (int i = 0; i < clickCollider.Length; i++)
         {
            clickCollider[i].enabled = true;
         }
      }
   }

   void OnDisable()
   {
      Controll.onTappedCollider -= onTappedCollider;
      // Reset here so animating is not left true if CutSceneHold stops before its four seconds.
      animating = false;
   }

   void onTappedCollider(Collider coll, bool tapStart)
   {
      // Reacts only to a tap ending on one of the click colliders, and only before the rope has
      // fallen.
      if (!HasFallen && !tapStart)
      {
         for (int i = 0; i < clickCollider.Length; i++)
         {
            if (clickCollider[i] == coll)
            {
               Singleton<AudioManager>.Instance.TriggerEvent("_01basement_rope_fall", gameObject);
               LetFall();
               verticalCam.AnimateToHeight(0);
               break;
            }
         }
      }
   }

   void LetFall()
   {
      for (int i = 0; i < rigidbodys.Length; i++)
      {
         rigidbodys[i].isKinematic = false;
      }

      StartCoroutine(TextFade());
      HasFallen = true;
      SaveSystem.Save();

      for (int i = 0; i < clickCollider.Length; i++)
      {
         clickCollider[i].enabled = false;
      }
   }

   IEnumerator TextFade()
   {
      StartCoroutine(CutSceneHold());
      // After a 0.4 second pause, bVis eases from 0 to 1 over about 0.57 seconds at 1.75 per
      // second.
      yield return new WaitForSeconds(0.4f);
      float lerp = 0f;

      while (lerp < 1f)
      {
         lerp        += Time.deltaTime * 1.75f;
         text.bVis = Mathf.SmoothStep(0, 1, lerp);
         yield return null;
      }
   }

   public IEnumerator CutSceneHold()
   {
      animating=true;
      yield  return new WaitForSeconds(4);
      animating=false;
   }
}
