/*
 * Counts bees and buildings by name from Main's Bees and Sots lists and writes the counts and kill
 * totals into TextMeshPro labels. Update refreshes them once per second while the gameStats panel
 * is active. DestroyHornets, DestroyEnemie and DestroyBee increase counters, and DestroyHornets
 * also sets Steam achievements at 50, 100, 250 and 1000 hornets. Awake stores the instance in Ins.
 */
using Steamworks;
using TMPro;
using UnityEngine;



public class GameStats : MonoBehaviour {
	
	public static GameStats Ins;
	
	public GameObject gameStats;
	
	[Space(30)] [Header("Цифры пчёл")] [Space(10)]
	public TextMeshProUGUI IdleText;
	public TextMeshProUGUI BuilderText;
	public TextMeshProUGUI MilitaryText;
	public TextMeshProUGUI MedicText;
	public TextMeshProUGUI AlliesText;
	
	[Space(20)] [Header("Цифры заводов")] [Space(10)]
	public TextMeshProUGUI KinderText;
	public TextMeshProUGUI VoskText;
	public TextMeshProUGUI MedText;
	public TextMeshProUGUI AmbrosText;
	public TextMeshProUGUI UkrepText;
	
	[Space(20)] [Header("Цифры заводов")] [Space(10)]
	public TextMeshProUGUI DiedBees;
	public TextMeshProUGUI DiedEnemies;
	/// <summary>
	/// Only the bee and enemy totals reach a label. DestroyedDragonFlies and DestroyedMotels are
	/// not changed here.
	/// </summary>
	public int DestroyedBees, DestroyedEnemies;
    
	public int DestroyedHornets, DestroyedDragonFlies, DestroyedMotels;
	/// <summary>
	/// Timer counts scaled time, so it stops while timeScale is 0. It is reset to 0, which drops
	/// any time past one second.
	/// </summary>
	private float timer = 0;

	private void Update() {
		if(gameStats.activeSelf){
			timer += Time.deltaTime;
			if (timer >= 1) {
				timer = 0;
				SwitchGameStats();
			}
		}
	}

	public void SwitchGameStats() {
		// Refreshing also calls Stop on the tutorial's QueenStatsMenu whenever a Tutorial instance
		// exists.
		if (Tutorial.ins != null)
			Tutorial.ins.QueenStatsMenu.Stop();
		int  idle            = 0;
		int  builders        = 0;
		int  military        = 0;
		int  medic           = 0;
		int  allies          = 0;
		int  kindergarden    = 0;
		int  waxFactory      = 0;
		int  medFactory      = 0;
		int  ambrosiaFactory = 0;
		int  reinfFactory    = 0;
		foreach (var bee in Main.Ins.Bees) {
			// Idle, medic and the two hornet names must match exactly. Builders and military are
			// counted by substring, so any name containing BuilderBee or WarBee counts.
			if (bee.Base.Name == "IdleBee") idle++;

			if (bee.Base.Name == "Medicbee") medic++;

			if (bee.Base.Name == "Peaceful2Hornet" || bee.Base.Name == "Peaceful3Hornet") allies++;

			if (bee.Base.Name.Contains("BuilderBee")) builders++;

			if (bee.Base.Name.Contains("WarBee")) military++;
		}
		
		foreach (var build in Main.Ins.Sots) {
			// Buildings are matched by exact Base.name, and any other name is not counted.
			if (build.Base.name == "BeeFactory") kindergarden++;

			if (build.Base.name == "WaxFactory") waxFactory++;

			if (build.Base.name == "HoneyFactory") medFactory++;

			if (build.Base.name == "RagweedFactory") ambrosiaFactory++;
			
			if (build.Base.name == "HQWaxFactory") reinfFactory++;
		}
		
		IdleText.text = idle.ToString();
		BuilderText.text = builders.ToString();
		MilitaryText.text = military.ToString();
		MedicText.text = medic.ToString();
		AlliesText.text = allies.ToString();
		KinderText.text = kindergarden.ToString();
		VoskText.text = waxFactory.ToString();
		MedText.text = medFactory.ToString();
		AmbrosText.text = ambrosiaFactory.ToString();
		UkrepText.text = reinfFactory.ToString();
		// The death labels show the running counters rather than a recount.
		DiedBees.text = DestroyedBees.ToString();
		DiedEnemies.text = DestroyedEnemies.ToString();
	}

	public void DestroyHornets() {
        DestroyedHornets += 1;
        // Each threshold uses ==, so an achievement is tried only on the call that reaches that
        // exact count, and only if SteamManager reports Initialized at that moment.
        if (DestroyedHornets == 50) {
            if (SteamManager.Initialized)
            {
                // SetAchievement marks the achievement locally, and StoreStats sends the change to
                // Steam.
                SteamUserStats.RequestCurrentStats();
                SteamUserStats.SetAchievement("SoitwillbewitheveryoneAchHeader");
                SteamUserStats.StoreStats();
            }
        }
        if (DestroyedHornets == 100) {
            if (SteamManager.Initialized)
            {
                SteamUserStats.RequestCurrentStats();
                SteamUserStats.SetAchievement("ThiswillbealessontoyouAchHeader");
                SteamUserStats.StoreStats();
            }
        }
        if (DestroyedHornets == 250) {
            if (SteamManager.Initialized)
            {
                SteamUserStats.RequestCurrentStats();
                SteamUserStats.SetAchievement("GodsavethequeenAchHeader");
                SteamUserStats.StoreStats();
            }
        }
        
        if (DestroyedHornets == 1000) {
            if (SteamManager.Initialized)
            {
                SteamUserStats.RequestCurrentStats();
                SteamUserStats.SetAchievement("TheydontstandachanceAchHeader");
                SteamUserStats.StoreStats();
            }
        }
    }

    /// <summary>
    /// The new total shows at the next refresh.
    /// </summary>
    public void DestroyEnemie() {
		DestroyedEnemies += 1;
	}
    
    public void DestroyBee() {
	    DestroyedBees += 1;
    }

    void Awake()
    {
        Ins = this;
    }

}
