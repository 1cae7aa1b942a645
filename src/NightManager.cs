/*
 * Turns a sun transform on X between 42 degrees for day and 1 degree for night, at rotationSpeed
 * degrees per second, following the Night flag that Waves sets. Crossing the 40 to 41 degree band
 * switches the global night light and each building's lights in Waves.Wav.AllBuild: on when
 * heading to night, off when heading to day. Near 1 degree the sun object is deactivated, and it
 * is reactivated as soon as day resumes.
 */
using UnityEngine;

public class NightManager : MonoBehaviour
{
    public Transform SunRotation;
    public GameObject NightLight;
    public float rotationSpeed;
    public bool Night;

    public static NightManager Ins;

    private void Awake()
    {
        if (Ins != null)
        {
            return;
        }
        Ins = this;
    }


    private void FixedUpdate()
    {

        if (Night == true)
        {

            // The sun descends from 42 toward 1, so this band is crossed shortly after night
            // begins. The lights are switched before the rotation step of that tick.
            if (SunRotation.eulerAngles.x > 40 && SunRotation.eulerAngles.x < 41)
            {
                NightLight.SetActive(true);
                foreach (HP hp in Waves.Wav.AllBuild)
                {
                    foreach (GameObject nightLight in hp.NightLight)
                    {
                        nightLight.SetActive(true);
                    }
                }
            }

            Quaternion targetRotation = Quaternion.Euler(1f, 96f, 161f);
            SunRotation.rotation = Quaternion.RotateTowards(SunRotation.rotation, targetRotation, rotationSpeed * Time.deltaTime);

            // The 0.5 to 1.5 band brackets the night target of 1 degree, so the sun is hidden on
            // arrival.
            if (SunRotation.eulerAngles.x < 1.5 && SunRotation.eulerAngles.x > 0.5)
            {
                SunRotation.gameObject.SetActive(false);
            }
        }
        else if (Night == false)
        {
            SunRotation.gameObject.SetActive(true);
            Quaternion targetRotation = Quaternion.Euler(42f, 96f, 161f);
            SunRotation.rotation =
            Quaternion.RotateTowards(SunRotation.rotation, targetRotation, rotationSpeed * Time.deltaTime);

            // Rising back toward 42, the sun passes this band just before reaching day, which
            // turns the lights off.
            if (SunRotation.eulerAngles.x > 40 && SunRotation.eulerAngles.x < 41)
            {
                NightLight.SetActive(false);
                foreach (HP hp in Waves.Wav.AllBuild)
                {
                    foreach (GameObject nightLight in hp.NightLight)
                    {
                        nightLight.SetActive(false);
                    }
                }
            }
        }
    }
}
