/*
 * CheckLicense only logs whether SteamManager has initialised; nothing in this class acts on the
 * result.
 */
using UnityEngine;

public class SteamLicenseCheck : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    public void CheckLicense()
    {
        if(SteamManager.Initialized)
        {
            UnityEngine.Debug.Log("License");
        }
        else
        {
            UnityEngine.Debug.Log("Steam error");
        }
    }
}
