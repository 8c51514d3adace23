using UnityEngine;

public class HR_HighwayRacerProperties : ScriptableObject {

    private static HR_HighwayRacerProperties instance;

    // Loaded once from Resources/HR_HighwayRacerProperties.
    public static HR_HighwayRacerProperties Instance {
        get {
            if (instance == null)
                instance = Resources.Load<HR_HighwayRacerProperties>("HR_HighwayRacerProperties");
            return instance;
        }
    }

    public AudioClip[] mainMenuClips;

    // Sets the balance to 1000000 on every launch of the main menu.
    public bool _1MMoneyForTesting = false;

}
