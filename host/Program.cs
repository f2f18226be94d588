// The start: loads the Menu scene, then takes one command a line from standard input until quit or the
// end of input. PATH is from the scene's root, e.g. menuFace/startBtn.
using System;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Printed for an unknown command, and for a command whose argument is missing or is not a
    /// number.
    /// </summary>
    const string Help = "commands: frames N, click PATH, press PATH, release PATH, touch X Y, untouch, type PATH TEXT, show [PATH], pause, resume, quit";

    public static void Main()
    {
        Scenes.Register();
        Engine.LoadScene("Menu");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // The split stops at three parts, so the last part keeps its inner spaces: "type
            // menuFace/nameInput hi there" sets the text to "hi there".
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            // A missing argument (IndexOutOfRangeException) or an unreadable number
            // (FormatException) prints the help and the loop goes on. Any other exception passes
            // out of Main.
            try
            {
                Run(words);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine(Help);
            }
        }
        // Reached both on quit and at the end of input.
        Engine.ApplicationQuit();
    }

    static void Run(string[] words)
    {
        switch (words[0])
        {
            case "frames":
                // An N below one runs no frame.
                for (int i = int.Parse(words[1]); i > 0; i--) Engine.Frame();
                break;
            case "click":
                UICamera.Notify(Find(words[1]), "OnClick", null);
                break;
            case "press":
            case "release":
                // Both commands send the OnPress message. Its argument is true for press and false
                // for release.
                UICamera.Notify(Find(words[1]), "OnPress", words[0] == "press");
                break;
            case "touch":
                Engine.Touch(float.Parse(words[1]), float.Parse(words[2]));
                break;
            case "untouch":
                Engine.Untouch();
                break;
            case "type":
                GameObject input = Find(words[1]);
                // With no text after the path, the input is cleared. Find has already reported a
                // missing object.
                if (input != null) input.GetComponent<UIInput>().value = words.Length > 2 ? words[2] : "";
                break;
            case "show":
                // Without a path, the listing starts at what Engine.Find gives for an empty path,
                // the same object that Show measures positions against.
                GameObject from = words.Length > 1 ? Find(words[1]) : Engine.Find("");
                if (from != null) Show(from.transform);
                break;
            case "pause":
            case "resume":
                Engine.ApplicationPause(words[0] == "pause");
                break;
            default:
                Console.WriteLine(Help);
                break;
        }
    }

    static GameObject Find(string path)
    {
        GameObject go = Engine.Find(path);
        if (go == null) Console.WriteLine("no object at " + path);
        return go;
    }

    // Each active, enabled label and sprite, at its place in the scene root's units.
    static void Show(Transform t)
    {
        // Returning here also skips every child, so nothing under an inactive object is listed.
        if (!t.gameObject.activeInHierarchy) return;
        Transform root = Engine.Find("").transform;
        UIWidget widget = t.GetComponent<UIWidget>();
        if (widget != null && widget.enabled)
        {
            Vector3 at = root.InverseTransformPoint(t.position);
            string path = t.name;
            // Names are joined up to, but not including, the root, which gives the same PATH form
            // that the commands take.
            for (Transform p = t.parent; p != null && p != root; p = p.parent) path = p.name + "/" + path;
            string shown = widget is UILabel label ? label.text : "[" + ((UISprite)widget).spriteName + "]";
            // The fill is shown only for a partly filled sprite, with two decimals, e.g. 0.25
            // prints " fill 0.25".
            if (widget is UISprite sprite && sprite.fillAmount < 1) shown += " fill " + sprite.fillAmount.ToString("0.00");
            Console.WriteLine(path + " (" + Math.Round(at.x) + ", " + Math.Round(at.y) + "): " + shown);
        }
        foreach (Transform child in t) Show(child);
    }
}
