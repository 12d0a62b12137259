/*
 * Shows or hides the direct children of one anchor object, leaving out a single given child, by
 * switching each child's collider and active state together. Awake registers the instance, and
 * isElementsVisible keeps the state last requested.
 */
using UnityEngine;

public class ControlAnchor : MonoBehaviour
{
    public static ControlAnchor instance;
    public static bool isElementsVisible;

    private void    Awake()
    {
        instance = this;
        isElementsVisible = true;
    }

    public static void    EnableButThis(GameObject me, bool enable)
    {
        isElementsVisible = enable;
        if(instance!=null)
        {
            // Inactive children are included, and only direct children are changed. Children
            // without a collider are never changed. Showing restores only children whose collider
            // is disabled.
            Transform[]     tt = instance.gameObject.GetComponentsInChildren<Transform>(true);
            foreach(Transform t in tt)
            {
                if(t.parent == instance.gameObject.transform && t.gameObject != me)
                {
                    if(enable)
                    {
                        if(t.GetComponent<Collider>()!=null && !t.GetComponent<Collider>().enabled)
                        {
                            t.GetComponent<Collider>().enabled = true;
                            t.gameObject.SetActive(true);
                        }
                    }else{
                        if(t.gameObject.activeSelf && t.GetComponent<Collider>() != null)
                        {
                            t.GetComponent<Collider>().enabled = false;
							t.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
    }
}
