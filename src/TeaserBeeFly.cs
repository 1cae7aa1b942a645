/*
 * Runs a scripted sequence tied to Bee's progress along the Tar waypoints. Each time Bee comes
 * within 1 unit of Tar[step], step advances, up to 4. Reaching the first waypoint also spawns
 * bees, hornets and dragons, registers them in the Waves.Wav lists and activates both defence
 * lists. The later waypoints only advance step.
 */
using Steamworks;
using System.Collections.Generic;
using UnityEngine;

public class TeaserBeeFly : MonoBehaviour
{
    public List<Material> material = new List<Material>();
    public GameObject hornet, bee, Dragon1, Dragon2,bucket, kingbee, cam;
    public Transform Bee;
    public List<Transform> SpawnEn = new List<Transform>(), SpawnBee = new List<Transform>();
    public SotaStorage SotaStorage1,SotaStorage2, SotaStorage3;
    public SotaSpecFactory SotaSpecFactory;
    public ParticleSystem ps;
    public List<GameObject> defence2lvl = new List<GameObject>();
    public List<GameObject> defence3lvl = new List<GameObject>();
    public List<Transform> Tar = new List<Transform>();
    public int step;
    float speedcam;
    // Update is called once per frame
    void Update()
    {
        // Tar needs at least four entries, because Tar[step] is read for steps 0 to 3. Once step
        // reaches 4, nothing more happens.
        if (step < 4 && Vector3.Distance(Bee.position, Tar[step].position) < 1)
        {
            if (step == 0)
            {
                // Integer Random.Range excludes the upper bound, so bees and hornets land -20 to
                // 19 units out horizontally and -4 to 19 units vertically around index 0 of
                // SpawnBee or SpawnEn. Each is added to the matching Waves.Wav list through its HP
                // component.
                for (int n = 0; n < 20; n++)
                {
                    GameObject bee1 = Instantiate(bee, SpawnBee[step].position + new Vector3(Random.Range(-20, 20), Random.Range(-4, 20), Random.Range(-20, 20)), Quaternion.identity);
                    Waves.Wav.AllBee.Add(bee1.GetComponent<HP>());
                }
                for (int n = 0; n < 40; n++)
                {
                    GameObject hornet1 = Instantiate(hornet, SpawnEn[step].position + new Vector3(Random.Range(-20, 20), Random.Range(-4, 20), Random.Range(-20, 20)), Quaternion.identity);
                    Waves.Wav.AllEnemy.Add(hornet1.GetComponent<HP>());
                }
                // Two dragons of each kind appear near the bee spawn, -10 to 9 units out
                // horizontally and -4 to 9 units vertically, and are counted as enemies in
                // AllEnemy.
                for (int i = 0; i < 2; i++)
                {
                    GameObject dragon1 = Instantiate(Dragon1, SpawnBee[step].position + new Vector3(Random.Range(-10, 10), Random.Range(-4, 10), Random.Range(-10, 10)), Quaternion.identity);
                    Waves.Wav.AllEnemy.Add(dragon1.GetComponent<HP>());
                }
                for (int i = 0; i < 2; i++)
                {
                    Debug.Log("dava");
                    GameObject dragon2 = Instantiate(Dragon2, SpawnBee[step].position + new Vector3(Random.Range(-10, 10), Random.Range(-4, 10), Random.Range(-10, 10)), Quaternion.identity);
                    Waves.Wav.AllEnemy.Add(dragon2.GetComponent<HP>());
                }
                foreach (GameObject defence in defence2lvl)
                {
                    defence.SetActive(true);
                }
                foreach (GameObject defence in defence3lvl)
                {
                    defence.SetActive(true);
                }
               
            }
            step++;
        }
    }




}
