/*
 * Captures a screenshot named Screenshot.png when the component starts; GetScreenshotPath joins
 * that name to Application.persistentDataPath.
 */
using System.IO;
using UnityEngine;

namespace VoxelBusters.NativePlugins.Demo
{
	public class Utility : MonoBehaviour
	{
		#region Unity Methods

		private void Start ()
		{
			Application.CaptureScreenshot("Screenshot.png");
		}

		#endregion

		#region Public Methods

		public static string GetScreenshotPath ()
		{
			return Path.Combine(Application.persistentDataPath, "Screenshot.png");
		}

		#endregion
	}
}
