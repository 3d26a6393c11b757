// Stand-in of UnityEngine.SceneManagement: scenes in build order, built in code by the example host,
// loaded additively (at once or over a frame), merged, unloaded, and the DontDestroyOnLoad scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	internal class SceneData
	{
		public string name;
		public int buildIndex;
		public bool isLoaded;
		public readonly List<GameObject> roots = new List<GameObject>();
	}

	public struct Scene
	{
		internal SceneData data;
		public string name => data?.name;
		public int buildIndex => data != null && SceneManager.scenes.Contains(data) ? data.buildIndex : -1;
		public GameObject[] GetRootGameObjects() => data?.roots.ToArray() ?? new GameObject[0];
	}

	public static class SceneManager
	{
		private static readonly List<(string name, Action build)> buildSettings = new List<(string, Action)>();
		internal static readonly List<SceneData> scenes = new List<SceneData>();
		internal static SceneData active;
		internal static SceneData dontDestroyOnLoad = NewDontDestroyOnLoad();

		private static SceneData NewDontDestroyOnLoad() => new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, isLoaded = true };

		internal static void Reset()
		{
			buildSettings.Clear();
			scenes.Clear();
			active = null;
			dontDestroyOnLoad = NewDontDestroyOnLoad();
		}

		/// <summary>The host's part: a scene of the build settings, made by the given code when it loads.</summary>
		public static void AddToBuild(string name, Action build) => buildSettings.Add((name, build));

		/// <summary>The loaded scenes, with the DontDestroyOnLoad scene last.</summary>
		public static int sceneCount => scenes.Count + 1;
		public static Scene GetSceneAt(int index) => new Scene { data = index < scenes.Count ? scenes[index] : dontDestroyOnLoad };

		public static Scene GetActiveScene() => new Scene { data = active };
		public static Scene GetSceneByName(string name) => new Scene { data = scenes.FirstOrDefault(s => s.name == name) };

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(sceneName, mode);

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			int index = buildSettings.FindIndex(s => s.name == sceneName);
			var scene = new SceneData { name = sceneName, buildIndex = index };
			var operation = new AsyncOperation();
			scenes.Add(scene);
			Engine.pending.Add(() =>
			{
				Engine.suspended++;
				Engine.building = scene;
				buildSettings[index].build();
				Engine.building = null;
				scene.isLoaded = true;
				if (active == null) active = scene;
				Engine.suspended--;
				foreach (GameObject root in scene.roots.ToList()) Engine.Refresh(root);
				operation.isDone = true;
			});
			return operation;
		}

		public static bool UnloadScene(string sceneName)
		{
			SceneData scene = scenes.FirstOrDefault(s => s.name == sceneName);
			if (scene == null) return false;
			Remove(scene);
			foreach (GameObject root in scene.roots.ToList()) Engine.DestroyNow(root);
			return true;
		}

		public static void MergeScenes(Scene sourceScene, Scene destinationScene)
		{
			foreach (GameObject root in sourceScene.data.roots.ToList()) root.MoveTo(destinationScene.data);
			Remove(sourceScene.data);
		}

		private static void Remove(SceneData scene)
		{
			scenes.Remove(scene);
			if (active == scene) active = scenes.FirstOrDefault(s => s.isLoaded);
		}
	}
}
