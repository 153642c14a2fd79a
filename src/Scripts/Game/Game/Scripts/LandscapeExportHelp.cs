/*
 * On enable, places a 2.5 x 10 x 2.5 cube with its default collider over each active child of
 * every placement group, parented to this object; enabling it again adds another set.
 */
using UnityEngine;

public class LandscapeExportHelp : MonoBehaviour
{
    public Transform[] placementGroups;

    private void OnEnable()
    {
        for (int i = 0; i < placementGroups.Length; i++)
        {
            for (int j = 0; j < placementGroups[i].childCount; j++)
            {
                if (placementGroups[i].GetChild(j).gameObject.activeInHierarchy)
                {
                    GameObject colliderObject = GameObject.CreatePrimitive(PrimitiveType.Cube);
                    // Raised by half of its 10-unit height, so the cube's base sits at the child's
                    // position.
                    colliderObject.transform.position = placementGroups[i].GetChild(j).position + Vector3.up * 10f * 0.5f;
                    colliderObject.transform.localScale = new Vector3(2.5f, 10f, 2.5f);
                    colliderObject.transform.SetParent(transform);
                }
            }
        }
    }
}
