/*
 * Declares a MonoBehaviour whose Start and Update bodies hold no statements.
 */
using UnityEngine;

public class SliderSettings : MonoBehaviour
{

    public void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
