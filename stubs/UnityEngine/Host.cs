// Stand-in for the Unity player loop (UnityEngine): not Unity. Holds the loaded scene, builds a
// scene with the code registered for its build index, sends Awake, OnEnable, Start, Update and
// OnDestroy by name, and runs frames. Host is not a Unity type: it is what Game/ drives.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
		static bool loaded, building;
		static int pending = -1;

		// Objects made while a scene is loaded belong to it; the others are assets.
		internal static bool Adopt(GameObject go)
		{
			if (loaded) objects.Add(go);
			return loaded;
		}

		public static IEnumerable<GameObject> Hierarchy()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.transform.parent == null)
				{
					foreach (GameObject inTree in Tree(go)) yield return inTree;
				}
			}
		}

		static IEnumerable<GameObject> Tree(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform.children.ToArray())
			{
				foreach (GameObject inTree in Tree(child.gameObject)) yield return inTree;
			}
		}

		internal static void Wake(GameObject go)
		{
			// What an Awake adds or hides meanwhile is left to its own calls.
			var found = new List<Component>();
			foreach (GameObject inTree in Tree(go))
			{
				if (inTree.activeInHierarchy) found.AddRange(inTree.components);
			}
			foreach (Component c in found)
			{
				if (c.gameObject.activeInHierarchy) Wake(c);
			}
		}

		internal static void Wake(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb == null || !c.gameObject.inScene || building) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Send(mb, "Awake");
			}
			if (mb.enabled) Send(mb, "OnEnable");
		}

		static void Send(MonoBehaviour mb, string message)
		{
			MethodInfo method;
			string key = mb.GetType().FullName + "." + message;
			if (!messages.TryGetValue(key, out method))
			{
				messages[key] = method = mb.GetType().GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
			}
			try
			{
				if (method != null) method.Invoke(mb, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		public static void RequestLoad(int index)
		{
			pending = index;
		}

		public static void Unload()
		{
			foreach (GameObject go in Hierarchy())
			{
				foreach (Component c in go.components)
				{
					if (c is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
					c.destroyed = true;
				}
				go.destroyed = true;
			}
			objects.Clear();
			loaded = false;
			pending = -1;
		}

		public static void Load(int index)
		{
			Unload();
			Console.WriteLine("[scene] load " + index);
			Application.loadedLevel = index;
			loaded = building = true;
			scenes[index]();
			building = false;
			var roots = new List<GameObject>();
			foreach (GameObject go in objects)
			{
				if (go.transform.parent == null) roots.Add(go);
			}
			foreach (GameObject root in roots) Wake(root);
		}

		// One frame of the given length: Start, Update, then a scene load asked for during it.
		// Returns whether a scene was loaded.
		public static bool Frame(float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour mb in Running())
				{
					if (!mb.started)
					{
						mb.started = any = true;
						Send(mb, "Start");
					}
				}
			}
			foreach (MonoBehaviour mb in Running())
			{
				if (mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
				if (!mb.started)
				{
					mb.started = true;
					Send(mb, "Start");
				}
				Send(mb, "Update");
			}
			if (pending < 0) return false;
			Load(pending);
			return true;
		}

		static List<MonoBehaviour> Running()
		{
			var running = new List<MonoBehaviour>();
			foreach (GameObject go in Hierarchy())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					if (c is MonoBehaviour mb && mb.enabled) running.Add(mb);
				}
			}
			return running;
		}
	}
}
