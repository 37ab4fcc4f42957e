using UnityEngine;

/// <summary>
/// Static achievement state for one run; ResetMatchValues must be called before a new match.
/// </summary>
public static class UpToyAchievementManager {

	public static bool gotBalloon;
	public static bool gotUmbrella;
	public static bool gotMagnet;
	public static bool gotShield;
	public static bool gotRocket = false;

	public static bool wentOver1000;
	public static bool wentOver2000;
    private static int enemiesDestroyed;
    public static int EnemiesDestroyed {
        get { return enemiesDestroyed; }
        set {
            enemiesDestroyed = value;
            // Unlocking is reported on every set at or above 10, not only the first time.
            if (enemiesDestroyed >= 10)
                //Unstoppable Unlock
                UnlockUnstoppable();
        }
    }

    private static int enemiesAvoided;
    public static int EnemiesAvoided {
        get { return enemiesAvoided; }
        set
        {
            enemiesAvoided = value;
            if (enemiesAvoided >= 25)
                //Life Saver Unlock
                UnlockLifeSaver();
        }
    }

    /*
     * Acheivements
     */
    //Trigger Achievemnt tipo when player collects all powerups at least once.
    public static void CheckForCollector()
    {
        if (gotRocket && gotBalloon && gotMagnet && gotShield && gotUmbrella)
            UnlockCollector();
    }

    /*
     * Check if the number of coins collected is at least 100 and its 
     * first three digits are the same (Three of a Kind 333, 555, 777, etc.)*/
    public static void CheckforJackpot(int coinNum)
    {
        if (coinNum >= 100)
        {
            // Only the first three digits are compared, so 1115 counts as a jackpot just as 111
            // does.
            var str = coinNum.ToString();
            var fstNum = str[0];
            var sndNum = str[1];
            var thdNum = str[2];

            if (fstNum == sndNum && sndNum == thdNum)
                UnlockJackpot();
        }
    }


	public static void UnlockStratosphere(){
		// Complete the first 100m on the game.
		// (Stratosphere)

		GameCenterManager.ReportAchievementProgressGPS(GameCenterManager.AchievementIDs_Google[0],100);
	}
	/*
	 * Types of Acheivements ( Single Achievements )
	 */
	//Unlock To The Moon Ach
	public static void UnlockToTheMoon () {
		// Complete the first 500m on the game.
		// (To The Moon)

		GameCenterManager.ReportAchievementProgressGPS(GameCenterManager.AchievementIDs_Google[1],100);
	}
	//Unlock JackPot Ach
	private static void UnlockJackpot () {
		// Hit a multiple of 111 in the points collected :
		// (getting 111 points, 222 points, 333 points, etc) 
		// Jackpot

		GameCenterManager.ReportAchievementProgressGPS(GameCenterManager.AchievementIDs_Google[2],100);
	}

	//Unlock LifeSaver Ach
	private static void UnlockLifeSaver () {
		// Be returned from the top 25 times.
		// (Life Saver)

		GameCenterManager.ReportAchievementProgressGPS(GameCenterManager.AchievementIDs_Google[3],100);
	}
	//Unlock The Collector Ach
	private static void UnlockCollector(){
		// On the same round, get each one of the collectionable items.
		// (The Collector)

		GameCenterManager.ReportAchievementProgressGPS(GameCenterManager.AchievementIDs_Google[4],100);
	}
	//Unlock Unstoppable Ach
	private static void UnlockUnstoppable () {
		// On the same round, Be a destroyer machine.
		// (Unstoppable)

		GameCenterManager.ReportAchievementProgressGPS (GameCenterManager.AchievementIDs_Google[5], 100);
	}
	public static void UnlockGearedUp () {

		GameCenterManager.ReportAchievementProgressGPS (GameCenterManager.AchievementIDs_Google [6], 100);
	}
	public static void UnlockInfalliblePlan () {
		GameCenterManager.ReportAchievementProgressGPS (GameCenterManager.AchievementIDs_Google [7], 100);
	}
	public static void UnlockHydrophobia () {
		GameCenterManager.ReportAchievementProgressGPS (GameCenterManager.AchievementIDs_Google [8], 100);
	}

	/*
	 * Golden Achievements
	 */

	public static void SetAroundTheWorld(int collected){
        //Converte distance into m and add to the stored distance
        int steps = Mathf.FloorToInt((collected + ApplicationModel.SaveData.heightRest) / 1000); //1000m == 1 step.
        // The remainder carries over to the next run, e.g. rest 700 plus 1800 gives 2 steps and
        // rest 500.
        ApplicationModel.SaveData.heightRest = (collected + ApplicationModel.SaveData.heightRest) % 1000; //Store o resto
        GameCenterManager.IncrementAchievementGPS(GameCenterManager.IncAchievementIDs_Google[0],steps);
	}
	public static void SetMillionaire (int collected) {
        // 250 coins with a rest of 80 give 3 steps and a new rest of 30.
        int counter = Mathf.FloorToInt((collected + ApplicationModel.SaveData.coinRest) / 100); //100 coins == 1 step.
        ApplicationModel.SaveData.coinRest = (collected + ApplicationModel.SaveData.coinRest) % 100; //Store o resto

		GameCenterManager.IncrementAchievementGPS (GameCenterManager.IncAchievementIDs_Google [1], counter);
	}

	//Trigger Life insurance ach
	public static void SetLifeInsurance (int total) {
		GameCenterManager.IncrementAchievementGPS (GameCenterManager.IncAchievementIDs_Google [2], 1);
	}
	//Trigger demolition ach
	public static void SetDemolition (int total){
		GameCenterManager.IncrementAchievementGPS (GameCenterManager.IncAchievementIDs_Google [3], 1);
	}



	//Reset for a new match/challenge
	public static void ResetMatchValues () {
		gotUmbrella = gotShield = 
			gotMagnet = gotBalloon = gotRocket = 
				wentOver1000 = wentOver2000 = 
					false;
	
		// Going through the setters keeps the same code path as in-game updates.
		EnemiesAvoided = 0;
		EnemiesDestroyed = 0;
	}

}
