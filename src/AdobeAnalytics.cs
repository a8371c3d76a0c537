/*
 * Reports app lifecycle to Adobe mobile analytics: the context is set on wake, collection starts
 * with custom launch data when enabled, and collection pauses whenever the component is disabled
 * or the app is paused.
 */
using System.Collections.Generic;
using UnityEngine;
using com.adobe.mobile;

public class AdobeAnalytics : MonoBehaviour
{
	void Awake()
	{
	    ADBMobile.SetContext();
	}

	void OnEnable()
	{
		//send custom data
		Dictionary<string,object> contextData = new Dictionary<string,object>();
	    contextData.Add("launch.data", "added");
		ADBMobile.CollectLifecycleData(contextData);
	}

	void OnDisable()
	{
	    //Send pause event.
		ADBMobile.PauseCollectingLifecycleData();
	}

	void OnApplicationPause(bool isPaused)
	{
	    // Resuming restarts collection without the launch data.
	    if(isPaused)
	    {
	        //Send pause event.
	        ADBMobile.PauseCollectingLifecycleData();
	    }
	    else
	    {
	        //Send start event.
	        ADBMobile.CollectLifecycleData();
	    }
	}
}
