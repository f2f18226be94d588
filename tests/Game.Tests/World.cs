using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the server stand-in in this process on a free port, points the game's requests at it, and
// loads a scene afresh for each test.
public static class World
{
    static bool started;

    public static void Load(string scene, string useSkill = null, int seed = 1)
    {
        if (!started)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            new GameServer.Server().Start(port);
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
            Scenes.Register();
            started = true;
        }
        PlayerPrefs.DeleteAll();
        if (useSkill != null) PlayerPrefs.SetString("useSkill", useSkill);
        UnityEngine.Random.InitState(seed);
        Engine.loggedExceptions.Clear();
        Engine.LoadScene(scene);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame();
    }

    public static GameObject Find(string path) { return Engine.Find(path); }

    public static T Get<T>(string path) { return Engine.Find(path).GetComponent<T>(); }

    public static T[] Children<T>(string path) { return Find(path).transform.Cast<Transform>().Select(t => t.GetComponent<T>()).Where(c => c != null).ToArray(); }

    public static string Text(string path) { return Get<UILabel>(path).text; }

    public static void Click(string path) { UICamera.Notify(Find(path), "OnClick", null); }

    public static void Press(string path, bool pressed) { UICamera.Notify(Find(path), "OnPress", pressed); }

    public static RoleFunction Npc(int i) { return Get<RoleFunction>("npc" + i); }

    public static RoleFunction Player { get { return Get<RoleFunction>("player"); } }

    public static Transform Head(RoleFunction role) { return role.transform.Find("head"); }

    // Places an object at a point in the arena's units, or a role so that its head is there.
    public static void Place(Component c, Vector3 at) { c.transform.position = Find("").transform.TransformPoint(at); }

    public static void PlaceHead(RoleFunction role, Vector3 at) { role.transform.position += Find("").transform.TransformPoint(at) - Head(role).position; }

    // Puts a pick-up on the role's head, a frame each time.
    public static void PickUp(Component item, RoleFunction role, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            Place(item, At(Head(role)));
            Frames(1);
        }
    }

    public static Vector3 At(Component c) { return Find("").transform.InverseTransformPoint(c.transform.position); }

    public static void NoExceptions() { Assert.Equal("", string.Join("\n", Engine.loggedExceptions)); }
}
