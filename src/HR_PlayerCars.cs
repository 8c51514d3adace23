using UnityEngine;

public class HR_PlayerCars : ScriptableObject {

    private static HR_PlayerCars instance;

    // Loaded once from Resources/HR_PlayerCars.
    public static HR_PlayerCars Instance {
        get {
            if (instance == null)
                instance = Resources.Load<HR_PlayerCars>("HR_PlayerCars");
            return instance;
        }
    }

    /// <summary>
    /// Listed in the order of the main menu's cars.
    /// </summary>
    public Car[] cars;

    [System.Serializable]
    public class Car {
        public int price;
        public bool unlocked;
    }

}
