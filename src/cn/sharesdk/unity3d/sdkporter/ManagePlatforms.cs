/*
 * A Unity MonoBehaviour whose only hook, Start, has an empty body.
 */
using UnityEngine;

namespace cn.sharesdk.unity3d.sdkporter
{
    public class ManagePlatforms : MonoBehaviour
    {
        void Start()
        {

        }
    }
}
