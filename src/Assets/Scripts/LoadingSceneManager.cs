/*
 * A component with no members, so adding it gives an object nothing but this type.
 */
using UnityEngine;

public class LoadingSceneManager : MonoBehaviour
{
}
