/*
 * Halves the current screen width and height with integer division and applies them full-screen,
 * so 1921 by 1080 becomes 960 by 540.
 */
using UnityEngine;

public class SetResolution : MonoBehaviour {

	// Use this for initialization
	void Start () {
		int iWidth=Screen.width;
		int iHeight=Screen.height;
	}
	
	public void SetResolutionScale( int eScale ) {
		int iWidth=Screen.width;
		int iHeight=Screen.height;

		iHeight/=2;
		iWidth/=2;
		Screen.SetResolution(iWidth,iHeight,true);
			Debug.Log("[*] SetResolution.Start ::: targetRes( x: "+iWidth+", y: "+iHeight+" )");
	}
}
