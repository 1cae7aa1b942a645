// Stand-in for LeTai's True Shadow UI package: the scripts import the namespace and use nothing from it.
namespace LeTai.TrueShadow { public class TrueShadow : UnityEngine.MonoBehaviour { public UnityEngine.Color Color; } }
