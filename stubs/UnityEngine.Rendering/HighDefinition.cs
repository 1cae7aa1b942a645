// Stand-in for the High Definition Render Pipeline (UnityEngine.Rendering.HighDefinition): the light's
// extra data keeps the shadow resolution it is given.
namespace UnityEngine.Rendering.HighDefinition
{
    public class HDAdditionalLightData : MonoBehaviour
    {
        public int shadowResolution = 512;
        public void SetShadowResolution(int r) => shadowResolution = r;
    }
}
