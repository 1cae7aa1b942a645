// Stand-in for Cinemachine 2.x: the virtual camera keeps its lens, follow targets and noise component.
// Nothing renders through it.
using System;
using UnityEngine;

namespace Cinemachine
{
    [Serializable]
    public struct LensSettings
    {
        public float FieldOfView, OrthographicSize, NearClipPlane, FarClipPlane, Dutch;
        public static LensSettings Default => new LensSettings { FieldOfView = 40, OrthographicSize = 10, NearClipPlane = 0.1f, FarClipPlane = 5000 };
    }
    public class CinemachineComponentBase : MonoBehaviour { }
    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain = 1, m_FrequencyGain = 1;
    }
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public LensSettings m_Lens = LensSettings.Default;
        public Transform Follow, LookAt;
        public int Priority = 10;
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponentInChildren<T>(true);
        /// <summary>
        /// Adds the component to the camera's own GameObject, whereas Cinemachine puts pipeline
        /// components on a hidden child object.
        /// </summary>
        public T AddCinemachineComponent<T>() where T : CinemachineComponentBase => gameObject.AddComponent<T>();
    }
    public class CinemachineBrain : MonoBehaviour { }
}
