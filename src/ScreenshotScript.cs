using UnityEngine;

public class ScreenshotScript : MonoBehaviour 
{
 	private int screenShot = 0;
	
	// Update is called once per frame
	public void Update () 
	{
		if (Input.GetKeyDown(KeyCode.Space))
		{
			// The counter increments before the name is built, so the first file is
			// Screenshot1.png.
			Application.CaptureScreenshot("Screenshot" + (screenShot += 1) + ".png");
		}
	}
}
