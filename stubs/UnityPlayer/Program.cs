// Stand-in for Unity's player: the host's part of the start. It runs the frame loop, the framework setup that
// Unity's launcher does, and GameApp.Entrance, then takes one command a line from standard input:
//   wait S            runs S seconds of frames
//   click PATH        clicks the Button (or Toggle) at PATH below the UI root, e.g. UP_LoginView/m_btnUser
//   type PATH TEXT    types TEXT into the TMP_InputField at PATH
//   pause / resume    sends OnApplicationPause(true / false)
//   ui                prints each open view (and popup notification) and the texts of its active text components
//   quit              quits as the app would (so does the end of input)
using System;
using System.Globalization;
using AlkaidEngine;
using TMPro;
using UnityEngine;

public static class Program
{
    public static int Main()
    {
        EngineLoop.Install();
        EngineLauncher.Setup();
        GameApp.Entrance(null);
        EngineLoop.RunFrames(1);

        string line;
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0)
                continue;
            Console.WriteLine("> " + line);
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
            Console.Out.Flush();
        }

        if (!EngineLoop.QuitRequested)
        {
            Application.Quit();
            EngineLoop.RunFrames(1);
        }
        return 0;
    }

    private static void Run(string line)
    {
        var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        switch (parts[0])
        {
            case "wait":
                EngineLoop.RunSeconds(float.Parse(parts[1], CultureInfo.InvariantCulture));
                break;
            case "click":
                EngineLoop.Click(Find(parts[1]));
                EngineLoop.RunFrames(1);
                break;
            case "type":
                EngineLoop.Type(Find(parts[1]), parts.Length > 2 ? parts[2] : "");
                EngineLoop.RunFrames(1);
                break;
            case "pause":
            case "resume":
                EngineLoop.SendApplicationPause(parts[0] == "pause");
                EngineLoop.RunFrames(1);
                break;
            case "ui":
                PrintViews();
                break;
            case "quit":
                Application.Quit();
                EngineLoop.RunFrames(1);
                break;
            default:
                Console.WriteLine("unknown command: " + parts[0]);
                break;
        }
    }

    /// <summary>
    /// The first part of PATH names an open view (its object under one of the UI root's layers).
    /// </summary>
    private static GameObject Find(string path)
    {
        var slash = path.IndexOf('/');
        var viewName = slash < 0 ? path : path.Substring(0, slash);
        foreach (var view in Views())
        {
            if (Name(view) != viewName)
                continue;
            var found = slash < 0 ? view : view.Find(path.Substring(slash + 1));
            if (found != null)
                return found.gameObject;
        }
        throw new InvalidOperationException("nothing at " + path);
    }

    private static System.Collections.Generic.IEnumerable<Transform> Views()
    {
        foreach (var layerName in UIModule.LayerCanvasNames)
        {
            var layer = ModuleLocator.UI.UIRoot.Find(layerName);
            for (var j = 0; j < layer.childCount; j++)
            {
                var view = layer.GetChild(j);
                if (view.gameObject.activeInHierarchy)
                    yield return view;
            }
        }
        // The popup notifications (PopupNotificationSystem) show on the UI root's own canvas, over the layers.
        var root = ModuleLocator.UI.UIRoot;
        for (var i = 0; i < root.childCount; i++)
        {
            if (root.GetChild(i).gameObject.activeInHierarchy && root.GetChild(i).GetComponent<PopupNotificationWidget>() != null)
                yield return root.GetChild(i);
        }
    }

    private static string Name(Transform t)
    {
        return t.name.Replace("(Clone)", "");
    }

    private static void PrintViews()
    {
        foreach (var view in Views())
        {
            Console.WriteLine("[" + Name(view) + "]");
            foreach (var text in view.GetComponentsInChildren<TMP_Text>())
            {
                if (!string.IsNullOrEmpty(text.text))
                    Console.WriteLine("  " + text.text.Replace("\n", " "));
            }
        }
    }
}
