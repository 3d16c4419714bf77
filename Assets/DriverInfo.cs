using UnityEngine;
using CalsaLio;

public class DriverInfo : MonoBehaviour {

    // Use this for initialization
    void Start () {
        // Calls the Android GetSongs method only to log the JSON it returns. That class exists
        // only in an Android build.
        using (AndroidJavaClass clsDeviceInfo = new AndroidJavaClass("com.evretix.DeviceInfo"))
        {
            string jsonData = clsDeviceInfo.CallStatic<string>("GetSongs");
            Debug.Log(jsonData);
        }
    }
	
	// Update is called once per frame
	void Update () {
	    
	}
}
