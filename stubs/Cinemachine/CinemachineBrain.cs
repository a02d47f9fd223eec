// Stand-in for Cinemachine's CinemachineBrain: the game only adds it to the camera and enables or disables it.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineBrain : MonoBehaviour
    {
    }
}
