using System;
using UnityEngine;

namespace OrthoCameraExample
{
	/// <summary>
	/// Does the engine's part for UIOrthoCamera: starts it, then updates it once per screen height
	/// given on the command line and prints the camera it keeps.
	/// </summary>
	static class Program
	{
		static void Main(string[] args)
		{
			var gameObject = new GameObject();
			var camera = gameObject.AddComponent<UIOrthoCamera>().GetComponent<Camera>();
			gameObject.SendMessage("Start");

			foreach (var height in args)
			{
				Screen.height = int.Parse(height);
				gameObject.SendMessage("Update");
				Console.WriteLine("height {0}: orthographic {1}, orthographicSize {2}", Screen.height, camera.orthographic, camera.orthographicSize);
			}
		}
	}
}
