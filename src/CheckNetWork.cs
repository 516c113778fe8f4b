/*
 * Reports whether any network is reachable, logging "No network" when none is.
 */
using UnityEngine;

public class CheckNetWork : MonoBehaviour {

    public bool checkNetWork() {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("No network");
            return false;
        }
        return true;
    }
}
