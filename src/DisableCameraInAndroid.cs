/*
 * On Awake, prints processor and graphics device details to the log, then disables this object's
 * Camera component. The shown code makes no platform check.
 */
using UnityEngine;

public class DisableCameraInAndroid : MonoBehaviour {
		
	void Awake()
	{
		print ( "Device Status\n"+
			    "------------------\n" +
				"processorType:         " + SystemInfo.processorType + "\n" +
				"graphicsDeviceName:    " + SystemInfo.graphicsDeviceName + "\n" +
				"graphicsDeviceVendor:  " + SystemInfo.graphicsDeviceVendor + "\n" +
				"graphicsDeviceVersion: " + SystemInfo.graphicsDeviceVersion + "\n" +
				"graphicsMemorySize:    " + SystemInfo.graphicsMemorySize + "\n" +
				"graphicsPixelFillrate: " + SystemInfo.graphicsPixelFillrate + "\n" +
				"graphicsShaderLevel:   " + SystemInfo.graphicsShaderLevel + "\n");
		camera.enabled = false;
	}
}
