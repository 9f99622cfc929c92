using UnityEngine;

public class GamePlatformServicesManagerGameObject : MonoBehaviour
{
	private GamePlatformServicesManager GPSM;

    void Awake()
    {
		GPSM = GamePlatformServicesManager.Instance;
		// Keeps the object across scene loads so syncing continues in every scene.
		DontDestroyOnLoad(this);
	}

    // Update is called once per frame
   public void Update ()
	{
		//If logged in, then confirm sends
		if( GPSM.IsLogged )
		{
			//Update the scores
			GPSM.UpdateScores();
            // Pending sends run once, on the first frame after login, and then the flag is
            // cleared; scores are updated every logged-in frame.
            if (GPSM.SendAchievementsOnNextLogin)
            {
                GPSM.SendAchievements();
				GPSM.SendAchievementsOnNextLogin = false;	
            }
            if (GPSM.SendScoresOnNextLogin)
			{
				GPSM.SendScores();
				GPSM.SendScoresOnNextLogin = false;
			}
		}
	}
}
