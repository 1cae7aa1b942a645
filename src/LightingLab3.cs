/*
 * Lights six objects one after another in a repeating cycle while LabWork is set, and turns them
 * all off otherwise. Timer advances by speed per second and wraps at 6. Object i is on while Timer
 * lies between i + 0.5 and i + 1, so LightPack needs at least six entries.
 */
using UnityEngine;

public class LightingLab3 : MonoBehaviour
{
    public bool LabWork;
    public GameObject[] LightPack;
    public float Timer,speed = 3;
    // Update is called once per frame
    void Update()
    {
        if (LabWork)
        {
            // With speed 3, one 0 to 6 cycle takes 2 seconds and each light stays on for about 1/6
            // second.
            Timer += Time.deltaTime * speed;

            if (Timer >= 0.5f && Timer <= 1)
            {
                LightPack[0].SetActive(true);
            }
            else
            {
                LightPack[0].SetActive(false);
            }

            if (Timer >= 1.5f && Timer <= 2)
            {
                LightPack[1].SetActive(true);
            }
            else
            {
                LightPack[1].SetActive(false);
            }

            if (Timer >= 2.5f && Timer <= 3)
            {
                LightPack[2].SetActive(true);
            }
            else
            {
                LightPack[2].SetActive(false);
            }

            if (Timer >= 3.5f && Timer <= 4)
            {
                LightPack[3].SetActive(true);
            }
            else
            {
                LightPack[3].SetActive(false);
            }

            if (Timer >= 4.5f && Timer <= 5)
            {
                LightPack[4].SetActive(true);
            }
            else
            {
                LightPack[4].SetActive(false);
            }

            if (Timer >= 5.5f && Timer <= 6)
            {
                LightPack[5].SetActive(true);
            }
            else
            {
                LightPack[5].SetActive(false);
            }

            if (Timer >= 6)
            {
                Timer = 0;
            }
        }
        else
        {
            // Timer is not reset here, so turning LabWork back on resumes mid-cycle.
            foreach(GameObject light in LightPack)
            {
                light.SetActive(false);
            }
        }
    }
}
