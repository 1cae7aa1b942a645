/*
 * Each frame, copies Enter into a float property of this mesh's first material instance.
 */
using UnityEngine;

public class TryShader : MonoBehaviour
{
    public float Enter;
    public Material mat;
    void Start()
    {
        mat = GetComponent<MeshRenderer>().materials[0];
    }
    void Update()
    {
        mat.SetFloat("Vector1_3e676aa2847e4212b6da1bbaea3e6641", Enter);
    }
}
