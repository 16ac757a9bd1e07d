/*
 * On iPhone builds, Awake moves this object to a fixed local position when Tutorial is set and
 * deactivates it otherwise; on other platforms the object is left unchanged.
 */
using UnityEngine;

public class SolveiPhoneQuit : MonoBehaviour {

    public bool Tutorial;

    void Awake()
    {
        if(Tutorial)
        {
            if(Application.platform == RuntimePlatform.IPhonePlayer)
            {
                this.gameObject.transform.localPosition = new Vector3(-96.36f, -181.52f, 0.0f);
            }
        }
        else
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}
