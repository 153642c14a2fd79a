/*
 * Holds one static flag, GemAnim, and nothing else.
 */
using UnityEngine;

public class GemMaster : MonoBehaviour
{
    public static bool GemAnim;
}
