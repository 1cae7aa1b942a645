/*
 * Plays an opening animation. It slides dor down along its own up axis at about one unit per
 * second. After one second it moves this object forward at about 1.5 units per second. At 2.5
 * seconds it enables bfb and removes only this component.
 */
using UnityEngine;

public class ViletSchool : MonoBehaviour
{

    public BeeFlyBucket bfb;
    void Start()
    {
        

    }
    float time;
    public GameObject dor;
    void Update()
    {
        dor.transform.position = Vector3.Lerp(dor.transform.position, dor.transform.position-dor.transform.up, Time.deltaTime);
        time += Time.deltaTime;
        if (time > 1)
        {

            transform.position = Vector3.Lerp(transform.position, transform.position + transform.forward, Time.deltaTime*1.5f);


        }
        if (time > 2.5f)
        {


            bfb.enabled = true;
            Destroy(this);

        }





    }
}
