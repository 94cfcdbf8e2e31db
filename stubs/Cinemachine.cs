// A plain stand-in for the engine's Cinemachine package (not the package itself): only the members
// that src/, the example and the tests call, with its shapes.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public int Priority;
        public Transform LookAt;
    }

    public class CinemachineDollyCart : MonoBehaviour
    {
        public float m_Position;
    }
}
