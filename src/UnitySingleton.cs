using UnityEngine;

/// <summary>
/// A component that lives on its own object to run coroutines; made on first use and again after it was destroyed.
/// </summary>
public class UnitySingleton : MonoBehaviour
{
    static UnitySingleton instance;

    public static UnitySingleton Instance
    {
        get
        {
            if (instance == null) instance = new GameObject("UnitySingleton").AddComponent<UnitySingleton>();
            return instance;
        }
    }
}
