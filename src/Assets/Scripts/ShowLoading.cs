/*
 * Shows or hides a background and a rotating loader object together; both start hidden when the
 * component starts.
 */
using UnityEngine;

public class ShowLoading : MonoBehaviour
{
    public GameObject backgroundGO;
    public GameObject rotatingLoaderGO;

	void Start ()
    {
        HideLoader();
	}

    public void ShowLoader()
    {
        backgroundGO.active = true;
        rotatingLoaderGO.active = true;
    }

    public void HideLoader()
    {
        backgroundGO.active = false;
        rotatingLoaderGO.active = false;
    }
}
