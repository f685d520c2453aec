// The start: does the Unity player's part for the game's scenes. Sets the named AppConfig fields,
// registers the scene builders, loads GameScene and runs the player loop, reading typed lines:
// "click PATH" clicks that button, "quit" (or the end of input) ends it.
// Usage: mono Player.exe [Field=value ...]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using LuaFramework;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Player
{
    /// <summary>
    /// Each argument is Field=value for a public static field of AppConfig, and all of them are
    /// applied before any scene is built, so the scenes read the overridden settings.
    /// </summary>
    public static void Main(string[] args)
    {
        foreach (string arg in args)
        {
            string[] pair = arg.Split(new[] { '=' }, 2);
            FieldInfo field = typeof(AppConfig).GetField(pair[0], BindingFlags.Public | BindingFlags.Static);
            // An unknown name or an argument without '=' ends the program before the scene loads.
            if (field == null || pair.Length < 2)
            {
                Console.Error.WriteLine("No AppConfig field: " + arg);
                return;
            }
            // The text is converted to the field's type with the invariant culture: GatePort=9090
            // sets the int 9090 and OpenProxy=true sets the bool; a value that doesn't convert
            // throws.
            field.SetValue(null, Convert.ChangeType(pair[1], field.FieldType, CultureInfo.InvariantCulture));
        }

        // The reader thread fills this queue and the loop below empties it, so every access holds
        // its lock.
        Queue<string> commands = new Queue<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lock (commands) commands.Enqueue(line.Trim());
            }
            // End of input becomes quit, so piped input ends the loop once it is used up.
            lock (commands) commands.Enqueue("quit");
        }) { IsBackground = true }.Start();

        RegisterScenes();
        SceneManager.LoadScene("GameScene");
        // Each turn runs one frame, handles at most one command, then sleeps about 16 ms, so
        // commands typed faster wait a frame each.
        while (true)
        {
            PlayerLoop.RunFrame();
            string command = null;
            lock (commands)
            {
                if (commands.Count > 0) command = commands.Dequeue();
            }
            if (command == "quit") break;
            // Substring(6) drops "click " and leaves the path.
            if (command != null && command.StartsWith("click ")) Click(command.Substring(6).Trim());
            else if (!string.IsNullOrEmpty(command)) Console.WriteLine("Commands: click PATH, quit");
            Thread.Sleep(16);
        }
        // Stops a resource download thread that may still be running.
        ThreadManager.AbordThread();
    }

    /// <summary>Clicks the active button at PATH, such as LogoPage/Panel/MessageBox/BTN_Confirm.</summary>
    public static bool Click(string path)
    {
        // Only the first '/' splits: the first part names a root object and the rest stays one
        // path below it, e.g. LogoPage and Panel/MessageBox/BTN_Confirm.
        string[] parts = path.Split(new[] { '/' }, 2);
        GameObject root = GameObject.Find(parts[0]);
        Transform button = root == null ? null : parts.Length == 1 ? root.transform : root.transform.FindChild(parts[1]);
        // A button that is missing, inactive in the hierarchy, or has no listener or no onClick
        // handler is not clicked, and the call gives false.
        UIEventListener listener = button == null || !button.gameObject.activeInHierarchy ? null : button.GetComponent<UIEventListener>();
        if (listener == null || listener.onClick == null)
        {
            Console.WriteLine("No button to click at " + path);
            return false;
        }
        listener.onClick(button.gameObject);
        return true;
    }

    public static void RegisterScenes()
    {
        SceneManager.Register("GameScene", BuildGameScene);
        SceneManager.Register("LoadingScene", () => new GameObject("RestartGame").AddComponent<RestartGame>());
    }

    static void BuildGameScene()
    {
        GameObject logo = new GameObject("LogoPage");
        // These paths share prefixes, and Node reuses a node it already made, so Panel and
        // Panel/MessageBox are each made once.
        foreach (string label in new[] { "Panel/Progress", "Panel/MessageBox/TXT_Message", "Panel/MessageBox/BTN_Confirm/Label", "Panel/QueryBox/TXT_Message", "Panel/Version" })
        {
            Node(logo, label).AddComponent<UILabel>();
        }
        Node(logo, "Panel/ProgressBarBG/Bar").AddComponent<UISprite>();
        Node(logo, "Panel/MessageBox/BTN_Upload");
        Node(logo, "Panel/QueryBox/BTN_Confirm");
        Node(logo, "Panel/QueryBox/BTN_Cancel");
        LogoPage page = logo.AddComponent<LogoPage>();

        new GameObject("DPlusManager").AddComponent<DPlusManager>();
        GameObject share = new GameObject("ShareManager");
        share.AddComponent<cn.sharesdk.unity3d.ShareSDK>();
        share.AddComponent<ShareManager>();
        new GameObject("GameLogger").AddComponent<GameLogger>();

        // The object is switched off before GameManager is added, so in Unity its Awake and Start
        // wait until the logo page switches it on.
        page.GameManager = new GameObject("GameManager");
        page.GameManager.SetActive(false);
        page.GameManager.AddComponent<GameManager>();
    }

    static GameObject Node(GameObject root, string path)
    {
        // Walks the path one name at a time, making each missing child under the last node found,
        // and returns the last node; a path that already exists makes nothing new.
        Transform current = root.transform;
        foreach (string name in path.Split('/'))
        {
            Transform next = current.FindChild(name);
            if (next == null)
            {
                next = new GameObject(name).transform;
                next.parent = current;
            }
            current = next;
        }
        return current.gameObject;
    }
}
