/*
 * Runs one shared cooldown for two spawn buttons. Each SpawnHornet method places a batch of one of
 * two prefabs around SpawnLocation, then restarts the Min:Sec countdown from MinToSpawn and
 * SecToSpawn. While Min is zero or above, Update ticks the countdown, shows it in both timer texts
 * and locks both buttons. Once Min goes negative, the texts hide and the buttons unlock. The
 * static Ins exposes the first instance to reach Awake.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CallOfPeacefulHornets : MonoBehaviour
{
    public Transform SpawnLocation;
    public GameObject Peaceful2Hornet, Peaceful3Hornet;
    public float MinToSpawn;
    public float SecToSpawn;
    public TextMeshProUGUI TimerText;

    public TextMeshProUGUI TimerText2;
    public Button ButtonSpawn;
    public Button ButtonSpawn2;
    public float Min;
    public float Sec;
    public static CallOfPeacefulHornets Ins;

    private void Awake()
    {
        // The first instance to run Awake keeps Ins, and later instances leave it unchanged.
        if (Ins != null)
        {
            return;
        }
        Ins = this;
    }

    // Start is called before the first frame update
    public void Start()
    {

    }

    // Update is called once per frame
    public void Update()
    {

        if (Min >= 0)
        {
            TimerText.gameObject.SetActive(true);
            TimerText2.gameObject.SetActive(true);
            ButtonSpawn.interactable = false;
            ButtonSpawn2.interactable = false;
            Sec -= Time.deltaTime;
            // Seconds wrap to 59.5 and one minute is subtracted, so a Min that goes from 0 to -1
            // sends the next frame into the unlocked branch.
            if (Sec < 0)
            {
                Sec = 59.5f;
                Min--;
            }

            // Values under 9.5 get a leading zero. Seconds are rounded only for display, so Sec
            // 9.4 shows 09 and Sec 9.6 shows 10.
            TimerText.text = (Min < 9.5f ? "0" + Min.ToString() : Min.ToString()) + ":" + (Sec < 9.5f ? "0" + Mathf.Round(Sec).ToString() : Mathf.Round(Sec).ToString());
            TimerText2.text = (Min < 9.5f ? "0" + Min.ToString() : Min.ToString()) + ":" + (Sec < 9.5f ? "0" + Mathf.Round(Sec).ToString() : Mathf.Round(Sec).ToString()); ;
        }
        else
        {
            TimerText.gameObject.SetActive(false);
            TimerText2.gameObject.SetActive(false);
            ButtonSpawn.interactable = true;
            ButtonSpawn2.interactable = true;
        }



    }
    public void SpawnHornet(int CountSpawn)
    {
        // Integer Random.Range(-4, 5) excludes 5, so each axis offset is a whole number from -4 to
        // 4. A CountSpawn of zero or less spawns nothing but still restarts the cooldown.
        for (int i =1; i <= CountSpawn; i++)
        {
            Instantiate(Peaceful2Hornet, SpawnLocation.position + new Vector3(Random.Range(-4, 5), Random.Range(-4, 5), Random.Range(-4, 5)), Quaternion.identity);
        }
        // Both spawn methods write the same Min and Sec, so using either button locks both.
        Min = MinToSpawn;
        Sec = SecToSpawn;
    }
    public void SpawnHornet2(int CountSpawn)
    {
        for (int i = 1; i <= CountSpawn; i++)
        {
            Instantiate(Peaceful3Hornet, SpawnLocation.position + new Vector3(Random.Range(-4, 5), Random.Range(-4, 5), Random.Range(-4, 5)), Quaternion.identity);
        }
        Min = MinToSpawn;
        Sec = SecToSpawn;
    }
}
