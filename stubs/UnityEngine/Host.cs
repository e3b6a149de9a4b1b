// The engine stand-in's host side (not a Unity API): what the Unity player does around the
// scripts. Tests and stubs/Player call it to run frames, reset the scene, choose the data folder
// and read the log; the engine types above call its internal part to send messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
  public static class Host
  {
    static readonly List<GameObject> objects = new List<GameObject>();
    static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
    static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
    static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
    static string dataFolder;

    /// <summary>Seconds each frame lasts (Time.deltaTime at time scale 1).</summary>
    public static float DeltaTime = 1f / 60f;
    public static int ScreenWidth = 1280;
    public static int ScreenHeight = 720;
    public static float ScreenDpi = 96f;
    public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
    /// <summary>Set by Application.Quit; the quit itself happens at the end of the frame.</summary>
    public static bool QuitRequested;
    public static bool HasQuit { get; private set; }
    /// <summary>Echo the log to the console as well.</summary>
    public static bool EchoLog = true;
    public static readonly List<string> Log = new List<string>();
    public static readonly List<string> OpenedUrls = new List<string>();
    public static string ActiveSceneName = "";
    /// <summary>The scenes loaded, the active one first; what Application.absoluteURL gives.</summary>
    public static readonly List<string> LoadedScenes = new List<string>();
    public static string AbsoluteURL = "";
    /// <summary>Builds a scene's objects when it loads, by its name (scenes are scene data: a host builds them).</summary>
    public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
    static readonly List<Action> pendingScenes = new List<Action>();
    /// <summary>What the cameras' render messages and OnGUI drew this frame.</summary>
    public static readonly List<string> Gui = new List<string>();
    /// <summary>Objects that Resources.Load finds, by name (prefabs are scene data: a host builds them).</summary>
    public static readonly Dictionary<string, Object> Resources = new Dictionary<string, Object>();

    /// <summary>What was done with Java objects on an Android host.</summary>
    public static readonly List<string> AndroidCalls = new List<string>();
    /// <summary>The folder of the Resources files (src/Resources, copied beside the build).</summary>
    public static string ResourcesFolder = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

    public static bool TouchSupported;
    public static Vector3 MousePosition;
    public static void PressKey(KeyCode key) { Input.keys.Press(key); }
    public static void ReleaseKey(KeyCode key) { Input.keys.Release(key); }
    public static void PressButton(string name) { Input.buttons.Press(name); }
    public static void ReleaseButton(string name) { Input.buttons.Release(name); }
    /// <summary>0 left, 1 right, 2 middle.</summary>
    public static void PressMouseButton(int button) { Input.mouseButtons.Press(button); }
    public static void ReleaseMouseButton(int button) { Input.mouseButtons.Release(button); }
    public static void SetAxis(string name, float value) { Input.axes[name] = value; }

    /// <summary>Pointer input to the UI: events go to the object under the screen point.</summary>
    public static void PointerDown(Vector2 position) { EventSystems.Pointer.Down(position, EventSystems.PointerEventData.InputButton.Left); }
    public static void PointerMove(Vector2 position) { EventSystems.Pointer.Move(position); }
    public static void PointerUp(Vector2 position) { EventSystems.Pointer.Up(position); }
    public static void Click(Vector2 position)
    {
      PointerDown(position);
      PointerUp(position);
    }
    /// <summary>Presses at from, moves there in steps and releases at to.</summary>
    public static void Drag(Vector2 from, Vector2 to, int steps = 4)
    {
      PointerDown(from);
      for(int i = 1; i <= steps; i++)
      {
        PointerMove(Vector2.Lerp(from, to, (float)i / steps));
      }
      PointerUp(to);
    }

    /// <summary>A root overlay canvas as a scene holds one: screen sized, its world space in pixels.</summary>
    public static Canvas NewCanvas(string name)
    {
      var go = new GameObject(name, typeof(RectTransform));
      var rect = (RectTransform)go.transform;
      rect.sizeDelta = new Vector2(ScreenWidth, ScreenHeight);
      rect.position = new Vector3(ScreenWidth * 0.5f, ScreenHeight * 0.5f, 0f);
      return go.AddComponent<Canvas>();
    }
    /// <summary>
    /// A prefab as a project holds one: out of the scene (its scripts get no messages), found by
    /// Resources.Load under its name; objects put under it belong to it.
    /// </summary>
    public static GameObject NewPrefab(string name, params Type[] components)
    {
      var go = new GameObject(name, typeof(RectTransform));
      go.isAsset = true;
      foreach(Type type in components)
      {
        go.AddComponent(type);
      }
      Resources[name] = go;
      return go;
    }

    /// <summary>The touches of the next frame (each frame's touches are given anew).</summary>
    public static void SetTouches(params Touch[] touches) { Input.nextTouches = touches; }

    /// <summary>
    /// The folder behind Application.persistentDataPath ("persistent"), temporaryCachePath
    /// ("cache") and dataPath ("data").
    /// </summary>
    public static string DataFolder
    {
      get { return dataFolder ?? (dataFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-host-" + Environment.ProcessId)); }
      set { dataFolder = value; }
    }

    internal static string Folder(string name)
    {
      string path = System.IO.Path.Combine(DataFolder, name);
      System.IO.Directory.CreateDirectory(path);
      return path.Replace('\\', '/');
    }

    /// <summary>Log lines of one type, as "Error: text".</summary>
    public static IEnumerable<string> Errors { get { return Log.Where(l => l.StartsWith("Error") || l.StartsWith("Exception")); } }

    internal static void AddLog(LogType type, object message)
    {
      string line = type + ": " + message;
      Log.Add(line);
      if(EchoLog)
      {
        Console.WriteLine(line);
      }
    }

    /// <summary>Unloads the scene (its scripts get OnDisable and OnDestroy) and starts the clock again.</summary>
    public static void Reset()
    {
      foreach(GameObject go in objects.Where(g => g.transform.parent == null).ToArray())
      {
        Object.DestroyImmediate(go);
      }
      objects.Clear();
      pendingStart.Clear();
      pendingDestroy.Clear();
      Log.Clear();
      OpenedUrls.Clear();
      AndroidCalls.Clear();
      Resources.Clear();
      Input.Clear();
      UI.CanvasUpdateRegistry.Clear();
      UI.LayoutRebuilder.Clear();
      EventSystems.Pointer.Reset();
      EventSystems.EventSystem.current = null;
      MousePosition = Vector3.zero;
      QuitRequested = false;
      HasQuit = false;
      Time.timeValue = 0f;
      Time.unscaledTimeValue = 0f;
      Time.deltaTimeValue = 0f;
      Time.frameCountValue = 0;
      Time.timeScale = 1f;
      ActiveSceneName = "";
      LoadedScenes.Clear();
      sceneRoots.Clear();
      AbsoluteURL = "";
      Scenes.Clear();
      pendingScenes.Clear();
      AsyncOperation.Running.Clear();
      PlayerPrefs.values = null;
      Platform = RuntimePlatform.LinuxPlayer;
      ScreenWidth = 1280;
      ScreenHeight = 720;
      Screen.fullScreen = true;
      Screen.lockCursor = false;
    }

    /// <summary>Runs frames as the player does: Start, Update, coroutines, LateUpdate, OnGUI, end of frame.</summary>
    public static void Frame(int count = 1)
    {
      for(int i = 0; i < count && !HasQuit; i++)
      {
        OneFrame();
      }
    }

    static void OneFrame()
    {
      Time.deltaTimeValue = DeltaTime;
      Time.frameCountValue++;
      Time.timeValue += DeltaTime * Time.timeScale;
      Time.unscaledTimeValue += DeltaTime;
      Input.BeginFrame();

      foreach(Animation animation in SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Animation>()).Where(a => a.enabled && !a.started).ToArray())
      {
        animation.started = true;
        if(animation.playAutomatically)
        {
          animation.Play();
        }
      }
      foreach(MonoBehaviour behaviour in pendingStart.ToArray())
      {
        if(behaviour.destroyed)
        {
          pendingStart.Remove(behaviour);
        }
        else if(behaviour.enabled && behaviour.gameObject.activeInHierarchy)
        {
          pendingStart.Remove(behaviour);
          behaviour.started = true;
          Send(behaviour, "Start");
        }
      }
      ForEachRunning("Update");
      AsyncOperation.StepAll();
      foreach(Coroutine coroutine in Coroutines())
      {
        coroutine.Resume(false);
      }
      foreach(Animation animation in SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Animation>()).Where(a => a.enabled).ToArray())
      {
        animation.Advance(Time.deltaTime);
      }
      ForEachRunning("LateUpdate");
      Gui.Clear();
      UI.CanvasUpdateRegistry.PerformUpdate();
      Canvas.RaiseWillRenderCanvases();
      Render();
      ForEachRunning("OnGUI");
      foreach(Coroutine coroutine in Coroutines())
      {
        coroutine.Resume(true);
      }
      foreach(var pair in pendingDestroy.ToArray())
      {
        if(pair.Value <= Time.time)
        {
          pendingDestroy.Remove(pair);
          Object.DestroyImmediate(pair.Key);
        }
      }
      foreach(Action load in pendingScenes.ToArray())
      {
        pendingScenes.Remove(load);
        load();
      }
      if(QuitRequested)
      {
        Quit();
      }
    }

    /// <summary>Runs frames until the condition holds (work on other threads gets the time it needs); false on timeout.</summary>
    public static bool RunUntil(Func<bool> condition, double seconds = 20)
    {
      DateTime end = DateTime.Now.AddSeconds(seconds);
      while(!condition())
      {
        if(DateTime.Now > end || HasQuit)
        {
          return false;
        }
        OneFrame();
        System.Threading.Thread.Sleep(1);
      }
      return true;
    }

    /// <summary>An animation clip of the given length (a clip is its name, length and events).</summary>
    public static AnimationClip NewClip(string name, float length, WrapMode wrapMode = WrapMode.Default)
    {
      return new AnimationClip { name = name, length = length, wrapMode = wrapMode };
    }
    public static Material NewMaterial(string name) { return new Material(name); }
    internal static void ScheduleScene(Action load) { pendingScenes.Add(load); }

    /// <summary>A single load destroys the scene's objects but those kept on load; then the host builds the new one.</summary>
    internal static void LoadScene(string name, SceneManagement.LoadSceneMode mode)
    {
      if(mode == SceneManagement.LoadSceneMode.Single)
      {
        foreach(GameObject go in SceneObjects().Where(g => g.transform.parent == null && !g.dontDestroyOnLoad).ToArray())
        {
          Object.DestroyImmediate(go);
        }
        LoadedScenes.Clear();
        ActiveSceneName = name;
      }
      LoadedScenes.Add(name);
      AddLog(LogType.Log, "Scene loaded: " + name);
      Action build;
      if(Scenes.TryGetValue(name, out build))
      {
        GameObject[] before = SceneObjects().ToArray();
        build();
        sceneRoots[name] = SceneObjects().Where(g => g.transform.parent == null && !before.Contains(g)).ToList();
      }
    }

    static readonly Dictionary<string, List<GameObject>> sceneRoots = new Dictionary<string, List<GameObject>>();

    /// <summary>An additive scene goes with the objects its building made.</summary>
    internal static bool UnloadScene(string name)
    {
      if(!LoadedScenes.Remove(name))
      {
        return false;
      }
      List<GameObject> roots;
      if(sceneRoots.TryGetValue(name, out roots))
      {
        sceneRoots.Remove(name);
        roots.ForEach(Object.DestroyImmediate);
      }
      AddLog(LogType.Log, "Scene unloaded: " + name);
      return true;
    }

    /// <summary>What the player does at quit: OnApplicationQuit to every active script, then the scene goes.</summary>
    public static void Quit()
    {
      QuitRequested = false;
      HasQuit = true;
      foreach(MonoBehaviour behaviour in Behaviours().Where(b => b.gameObject.activeInHierarchy).ToArray())
      {
        Send(behaviour, "OnApplicationQuit");
      }
      foreach(GameObject go in SceneObjects().Where(g => g.transform.parent == null).ToArray())
      {
        Object.DestroyImmediate(go);
      }
    }

    /// <summary>Sends OnApplicationPause or OnApplicationFocus to every active script.</summary>
    public static void SendApplicationEvent(string message, bool value)
    {
      foreach(MonoBehaviour behaviour in Behaviours().Where(b => b.gameObject.activeInHierarchy).ToArray())
      {
        SendMessageTo(behaviour, message, value);
      }
    }

    /// <summary>Each enabled camera, by depth, sends its render messages to the scripts beside it.</summary>
    static void Render()
    {
      var cameras = SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Camera>()).Where(c => c.enabled).OrderBy(c => c.depth);
      foreach(Camera camera in cameras.ToArray())
      {
        foreach(string message in new[] { "OnPreCull", "OnPreRender", "OnPostRender" })
        {
          foreach(MonoBehaviour behaviour in camera.gameObject.components.OfType<MonoBehaviour>().Where(b => b.enabled).ToArray())
          {
            Send(behaviour, message);
          }
        }
      }
    }

    static IEnumerable<MonoBehaviour> Behaviours()
    {
      return SceneObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
    }

    static void ForEachRunning(string message)
    {
      foreach(MonoBehaviour behaviour in Behaviours())
      {
        if(!behaviour.destroyed && behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
        {
          Send(behaviour, message);
        }
      }
    }

    static Coroutine[] Coroutines()
    {
      return Behaviours().SelectMany(b => b.coroutines).OrderBy(c => c.order).ToArray();
    }

    internal static IEnumerable<GameObject> SceneObjects()
    {
      return objects.Where(g => !g.destroyed && !g.transform.root.gameObject.isAsset).ToArray();
    }

    internal static void Register(GameObject go) { objects.Add(go); }
    internal static void Unregister(GameObject go) { objects.Remove(go); }

    internal static void ScheduleDestroy(Object obj, float time)
    {
      pendingDestroy.Add(new KeyValuePair<Object, float>(obj, time));
    }

    internal static MethodInfo FindMessage(Type type, string name)
    {
      string key = type.FullName + ":" + name;
      MethodInfo method;
      if(!messages.TryGetValue(key, out method))
      {
        for(Type t = type; t != null && method == null; t = t.BaseType)
        {
          method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
            .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
        }
        messages[key] = method;
      }
      return method;
    }

    internal static void Send(MonoBehaviour behaviour, string message) { SendMessageTo(behaviour, message, null); }

    /// <summary>Calls the named message if the script has it; an IEnumerator result starts as a coroutine.</summary>
    internal static bool SendMessageTo(Object target, string message, object value)
    {
      MethodInfo method = FindMessage(target.GetType(), message);
      if(method == null)
      {
        return false;
      }
      try
      {
        object result = method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value });
        if(result is IEnumerator routine && target is MonoBehaviour behaviour)
        {
          behaviour.StartCoroutine(routine);
        }
      }
      catch(TargetInvocationException e)
      {
        Debug.LogException(e.InnerException ?? e);
      }
      return true;
    }

    static List<MonoBehaviour> LiveBehaviours(GameObject root)
    {
      return root.GetComponentsInChildren<MonoBehaviour>(true).Where(b => b.gameObject.activeInHierarchy).ToList();
    }

    internal static List<MonoBehaviour> ActiveBehaviours(GameObject root) { return LiveBehaviours(root); }

    /// <summary>Sends Awake/OnEnable to the scripts that came alive, OnDisable to those that went.</summary>
    internal static void ActivityChanged(GameObject root, List<MonoBehaviour> before)
    {
      List<MonoBehaviour> after = LiveBehaviours(root);
      foreach(MonoBehaviour behaviour in before.Where(b => !after.Contains(b)))
      {
        if(behaviour.enabled && behaviour.awoken)
        {
          Send(behaviour, "OnDisable");
        }
        behaviour.StopAllCoroutines();
      }
      foreach(MonoBehaviour behaviour in after.Where(b => !before.Contains(b)))
      {
        Wake(behaviour);
      }
    }

    internal static void ComponentAdded(Component component)
    {
      if(component is MonoBehaviour behaviour && component.gameObject.activeInHierarchy)
      {
        Wake(behaviour);
      }
    }

    static void Wake(MonoBehaviour behaviour)
    {
      if(!behaviour.awoken)
      {
        behaviour.awoken = true;
        Send(behaviour, "Awake");
      }
      if(behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
      {
        Enable(behaviour);
      }
    }

    internal static void Enable(MonoBehaviour behaviour)
    {
      Send(behaviour, "OnEnable");
      if(!behaviour.started && !pendingStart.Contains(behaviour))
      {
        pendingStart.Add(behaviour);
      }
    }

    internal static void ParentChanged(Transform transform, Transform oldParent, List<MonoBehaviour> before)
    {
      ActivityChanged(transform.gameObject, before);
      foreach(Transform changed in new[] { oldParent, transform.parent }.Where(t => t != null))
      {
        foreach(MonoBehaviour behaviour in changed.gameObject.GetComponents<MonoBehaviour>())
        {
          Send(behaviour, "OnTransformChildrenChanged");
        }
      }
      foreach(MonoBehaviour behaviour in transform.GetComponentsInChildren<MonoBehaviour>(true))
      {
        Send(behaviour, "OnTransformParentChanged");
      }
    }
  }
}
