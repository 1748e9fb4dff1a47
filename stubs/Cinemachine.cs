// Stand-in for Cinemachine's virtual camera: it keeps its starting offset to the Follow transform
// and hands its lens to the Camera on its object.
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        public float FieldOfView;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow;
        public LensSettings m_Lens = new LensSettings { FieldOfView = 40 };
        private Vector3 offset;

        private void Start()
        {
            offset = transform.position - Follow.position;
        }

        private void LateUpdate()
        {
            transform.position = Follow.position + offset;
            GetComponent<Camera>().fieldOfView = m_Lens.FieldOfView;
        }
    }
}
