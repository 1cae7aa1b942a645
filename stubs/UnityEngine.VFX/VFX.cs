// Stand-in for Unity's Visual Effect Graph (UnityEngine.VFX): the scripts import it and use nothing from it.
namespace UnityEngine.VFX { public class VisualEffect : Behaviour { public void Play() { } public void Stop() { } } }
namespace UnityEngine.VFX.Utility { public class VFXPropertyBinder : MonoBehaviour { } }
