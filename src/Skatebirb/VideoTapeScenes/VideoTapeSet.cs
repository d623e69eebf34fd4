/*
 * Empty marker component that the factory requires on spawned prefabs.
 */
using UnityEngine;

namespace Skatebirb.VideoTapeScenes
{
public class VideoTapeSet : MonoBehaviour
{

}
}
