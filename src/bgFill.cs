/*
 * While enabled, hides every object in disablers and publishes itself as instance; disabling it,
 * or calling enableEl, shows them again.
 */
using UnityEngine;

public class bgFill : MonoBehaviour {


    public GameObject[] disablers;

    public static bgFill instance;

    void OnEnable()
    {
        instance = this;
        
        foreach (GameObject item in disablers)
        {
            item.SetActive(false);
        }
    }

    public static void enableEl()
    {
        // instance is left set after disabling, so this still re-shows the objects then.
        if (instance != null)
            instance.OnDisable();
    }

    void OnDisable()
    {        
        foreach (GameObject item in disablers)
        {
            item.SetActive(true);
        }
    }

}
