// Stand-in for the Unity engine, which these machines lack: only the types and members that
// UIOrthoCamera and the engine's part in examples/OrthoCameraExample call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponentAttribute : Attribute
	{
		public Type RequiredType { get; private set; }

		public RequireComponentAttribute(Type requiredComponent)
		{
			RequiredType = requiredComponent;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditModeAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenuAttribute : Attribute
	{
		public AddComponentMenuAttribute(string menuName)
		{
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public float yMin { get { return y; } }

		public float yMax { get { return y + height; } }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen's height in pixels, set by the host.
		/// </summary>
		public static int height { get; set; }
	}

	public static class Mathf
	{
		/// <summary>
		/// True when a and b differ by at most a millionth of the larger magnitude (or of 1).
		/// </summary>
		public static bool Approximately(float a, float b)
		{
			return Math.Abs(a - b) <= 1e-6f * Math.Max(1f, Math.Max(Math.Abs(a), Math.Abs(b)));
		}
	}

	/// <summary>
	/// Holds components; every one has a Transform from the start.
	/// </summary>
	public sealed class GameObject
	{
		readonly List<Component> components = new List<Component>();

		public GameObject()
		{
			transform = AddComponent<Transform>();
		}

		public Transform transform { get; private set; }

		/// <summary>
		/// Adds the components named by T's [RequireComponent] where missing, then T itself.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			return (T)AddComponent(typeof(T));
		}

		Component AddComponent(Type type)
		{
			foreach (RequireComponentAttribute required in type.GetCustomAttributes(typeof(RequireComponentAttribute), true))
			{
				if (!components.Any(required.RequiredType.IsInstanceOfType))
					AddComponent(required.RequiredType);
			}
			var component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// Calls the parameterless instance method of that name, of any visibility, on each
		/// component that has one.
		/// </summary>
		public void SendMessage(string methodName)
		{
			foreach (var component in components.ToArray())
			{
				var method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
				if (method != null)
					method.Invoke(component, null);
			}
		}
	}

	public class Component
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component
	{
	}

	public sealed class Camera : Component
	{
		public Camera()
		{
			rect = new Rect(0, 0, 1, 1);
		}

		public bool orthographic { get; set; }

		public float orthographicSize { get; set; }

		/// <summary>
		/// The viewport, as fractions of the screen.
		/// </summary>
		public Rect rect { get; set; }
	}

	public sealed class Transform : Component
	{
		public Transform()
		{
			lossyScale = new Vector3(1, 1, 1);
		}

		/// <summary>
		/// Settable here so the host can scale the object.
		/// </summary>
		public Vector3 lossyScale { get; set; }
	}
}
