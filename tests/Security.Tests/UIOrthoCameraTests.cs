/*
 * Drives UIOrthoCamera by sending it Start and Update messages. Start should make the camera
 * orthographic, and Update should set orthographicSize to half the screen height.
 */
using UnityEngine;
using Xunit;

namespace Security.Tests
{
	public class UIOrthoCameraTests
	{
		[Fact]
		public void StartMakesTheCameraOrthographicAndUpdateKeepsOneUnitPerPixel()
		{
			var gameObject = new GameObject();
			gameObject.AddComponent<UIOrthoCamera>();
			var camera = gameObject.GetComponent<Camera>();
			Assert.False(camera.orthographic);

			gameObject.SendMessage("Start");
			Assert.True(camera.orthographic);

			Screen.height = 1080;
			gameObject.SendMessage("Update");
			Assert.Equal(540f, camera.orthographicSize);

			// Halving the viewport and doubling the vertical scale leave that rule unchanged: 800
			// pixels still gives 400.
			camera.rect = new Rect(0, 0.25f, 1, 0.5f);
			gameObject.transform.lossyScale = new Vector3(1, 2, 1);
			Screen.height = 800;
			gameObject.SendMessage("Update");
			Assert.Equal(400f, camera.orthographicSize);
		}
	}
}
