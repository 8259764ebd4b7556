// The host plays the engine's part: it registers the scenes and resources, starts a scene and
// turns typed commands into taps, touches, contacts and frames.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Host
{
    public TextWriter Out = Console.Out;
    public bool Quit => EngineLoop.QuitRequested;

    /// <summary>Registers everything, sets the data folder, loads SCENE (an index or a name) and runs its first frame.</summary>
    public void Start(string scene, string dataDir)
    {
        EngineLoop.Reset();
        Debug.Sink = line => Out.WriteLine(line);
        // The engine hands the game an existing persistentDataPath.
        Application.persistentDataPath = Directory.CreateDirectory(dataDir).FullName;
        Scenes.Register();
        EngineLoop.LoadNow(int.TryParse(scene, out int index) ? index : (object)scene);
        EngineLoop.Frame();
    }

    /// <summary>Finds an object by a path of names from a scene root, inactive ones too.</summary>
    public static GameObject Find(string path)
    {
        string[] parts = path.Split(new[] { '/' }, 2);
        GameObject root = EngineLoop.Roots.FirstOrDefault(g => g.name == parts[0]);
        if (root == null || parts.Length == 1) return root;
        Transform t = root.transform.Find(parts[1]);
        return t ? t.gameObject : null;
    }

    /// <summary>Runs one command in one frame, after its Start calls (frames N runs N frames).</summary>
    public void Run(string line)
    {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w[0] == "frames")
        {
            for (int i = 0; i < int.Parse(w[1]) && !Quit; i++) EngineLoop.Frame();
            return;
        }
        EngineLoop.Frame(() =>
        {
            try { Execute(w, line); }
            catch (Exception e) when (!(e is TargetInvocationException)) { Out.WriteLine("Host: " + e.Message); }
        });
    }

    void Execute(string[] w, string line)
    {
        switch (w[0])
        {
            case "tap": Tap(Need(w[1]), w[2], w.Length > 3 ? w[3] : null); break;
            case "down": Pointer<IPointerDownHandler>(w, (h, e) => h.OnPointerDown(e)); break;
            case "up": Pointer<IPointerUpHandler>(w, (h, e) => h.OnPointerUp(e)); break;
            case "drag": Pointer<IDragHandler>(w, (h, e) => h.OnDrag(e)); break;
            case "enddrag": Pointer<IEndDragHandler>(w, (h, e) => h.OnEndDrag(e)); break;
            case "gui": EngineLoop.ClickGui(line.Trim().Substring(4)); break;
            case "key": EngineLoop.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); break;
            case "pause": EngineLoop.Broadcast("OnApplicationPause", true); break;
            case "resume": EngineLoop.Broadcast("OnApplicationPause", false); break;
            case "collide": Contact(w[1], Need(w[2]), Need(w[3]), true); break;
            case "trigger": Contact(w[1], Need(w[2]), Need(w[3]), false); break;
            case "show": Show(Need(w[1]), w[1]); break;
            case "save": Out.WriteLine(File.ReadAllText(Path.Combine(Application.persistentDataPath, "HGFdata.Json"))); break;
            default: Out.WriteLine("Unknown command: " + w[0]); break;
        }
    }

    static GameObject Need(string path) => Find(path) ?? throw new ArgumentException("no object at " + path);

    /// <summary>As a button's persistent listener: METHOD (with ARG) on a script of the object, or on the GameObject.</summary>
    void Tap(GameObject go, string method, string arg)
    {
        foreach (object target in go.GetComponents<Component>().Cast<object>().Append(go))
        {
            MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m == null) continue;
            object[] args = arg == null ? new object[0] : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) };
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return;
        }
        throw new ArgumentException("no method " + method + " on " + go.name);
    }

    Vector2 lastPointer;
    void Pointer<T>(string[] w, Action<T, PointerEventData> call)
    {
        GameObject go = Need(w[1]);
        if (w.Length > 3) lastPointer = new Vector2(float.Parse(w[2]), float.Parse(w[3]));
        var data = new PointerEventData(null) { position = lastPointer };
        foreach (T handler in go.GetComponents<T>())
        {
            try { call(handler, data); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    /// <summary>Each body gets the message for the other, on its own object and on its rigidbody's object.</summary>
    static void Contact(string phase, GameObject a, GameObject b, bool collision)
    {
        string message = (collision ? "OnCollision" : "OnTrigger") + char.ToUpper(phase[0]) + phase.Substring(1);
        foreach (var (self, other) in new[] { (a, b), (b, a) })
        {
            Collider otherCol = other.GetComponent<Collider>();
            object arg = otherCol;
            if (collision)
            {
                Vector3 point = otherCol.bounds.ClosestPoint(self.transform.position);
                arg = new Collision { collider = otherCol, contacts = new[] { new ContactPoint { point = point, normal = (self.transform.position - point).normalized } } };
            }
            EngineLoop.SendTo(self, message, arg);
            Rigidbody body = self.GetComponent<Collider>()?.attachedRigidbody;
            if (body && body.gameObject != self) EngineLoop.SendTo(body.gameObject, message, arg);
        }
    }

    /// <summary>Prints the object, whether it is active, and the Text, Slider and Image values below it.</summary>
    void Show(GameObject go, string path)
    {
        Out.WriteLine(path + (go.activeInHierarchy ? " active" : " inactive"));
        void Walk(Transform t, string rel)
        {
            string values = "";
            if (t.GetComponent<Text>() is Text text) values += " text=\"" + text.text + "\"";
            if (t.GetComponent<Slider>() is Slider s) values += " slider=" + s.value + " (" + s.minValue + ".." + s.maxValue + ")";
            if (t.GetComponent<Image>() is Image img) values += " image=" + img.color + " fill=" + img.fillAmount;
            if (values.Length > 0 || t == go.transform) Out.WriteLine("  " + rel + (t.gameObject.activeSelf ? "" : " (off)") + values);
            foreach (Transform c in t) Walk(c, rel + "/" + c.name);
        }
        Walk(go.transform, go.name);
    }
}
