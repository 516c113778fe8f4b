/*
 * Shows or hides every direct child of its object together; deeper objects keep their own active
 * flags.
 */
using UnityEngine;

public class StartUI : MonoBehaviour {

    public void hideAll() {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void showAll() {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
        }
    }
}
