using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The example host. The engine would load the scenes and run the frame loop; here this program does:
/// it starts the game scene in the mode and level given, then plays the player's input, one typed
/// line at a time, running frames after each.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var mode = MConstants.GAME_MODES.OPENWORLD;
        int level = 1;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--mode") mode = Enum.Parse<MConstants.GAME_MODES>(args[i + 1], true);
            else if (args[i] == "--level") level = int.Parse(args[i + 1]);
        }
        Scenes.Register();
        Scenes.Start(mode, level);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            string answer = Play(line);
            if (answer != null) Console.WriteLine(answer);
        }
    }

    /// <summary>Carries out one input line, then runs frames (0.2 s, or the seconds of a wait).</summary>
    public static string Play(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string rest = string.Join(" ", words.Skip(1));
        float seconds = 0.2f;
        string answer = null;
        switch (words[0])
        {
            case "key": Input.PressKey(Enum.Parse<KeyCode>(rest, true)); break;
            case "hold": Input.SetAxis(rest, 1); break;
            case "release": Input.SetAxis(rest, 0); break;
            case "axis": Input.SetAxis(string.Join(" ", words.Skip(1).SkipLast(1)), float.Parse(words[^1], CultureInfo.InvariantCulture)); break;
            case "tap": answer = Tap(words[1], words[2], words.Skip(3).ToArray()); break;
            case "walk": answer = Walk(rest); break;
            case "wait": seconds = float.Parse(rest, CultureInfo.InvariantCulture); break;
            case "show": return Status();
            default: return "unknown input: " + line;
        }
        Engine.Run(seconds, Scenes.Frame);
        return answer;
    }

    /// <summary>Presses a UI button: calls a public method of a component on an active object.</summary>
    static string Tap(string objectName, string methodName, string[] args)
    {
        var target = GameObject.Find(objectName);
        if (target == null) return "no active object " + objectName;
        foreach (var component in target.GetComponents<Component>())
        {
            var method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null) continue;
            var values = method.GetParameters().Select((p, i) => p.ParameterType.IsEnum
                ? Enum.Parse(p.ParameterType, args[i], true) : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            try { method.Invoke(component, values); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return null;
        }
        return objectName + " has no method " + methodName;
    }

    /// <summary>Moves the player onto an object, as walking there would.</summary>
    static string Walk(string objectName)
    {
        var player = GameObject.Find("Player");
        var target = GameObject.Find(objectName);
        if (player == null || target == null) return "no active object " + (player == null ? "Player" : objectName);
        player.transform.position = target.transform.position;
        return null;
    }

    /// <summary>One status line: the player, the HUD, the saved money, the mission, the menus open and the timer.</summary>
    public static string Status()
    {
        var parts = new System.Collections.Generic.List<string>();
        var pc = Object.FindObjectOfType<TPSA_PlayerController>();
        if (pc)
        {
            var w = pc.PWController.CurrentSelectedWeapon;
            parts.Add("health " + pc.Health);
            parts.Add(w == null ? "no weapon" : "weapon " + w.Name + " ammo " + w.BulletsLeft + " boxes " + w.BulletBoxCount);
        }
        else parts.Add("player gone");
        if (HudMenuManager.instance) parts.Add("HUD health " + HudMenuManager.instance.currentHealth);
        if (PlayerDataController.Instance) parts.Add("gold " + PlayerDataController.Instance.playerData.PlayerGold + " cash " + PlayerDataController.Instance.playerData.PlayerCash);
        if (GameController.Instance && GameController.Instance.missionManager)
        {
            var mm = GameController.Instance.missionManager;
            parts.Add(mm.name + " step " + mm.currentPoint + "/" + mm.checkPoints.Count + " " + mm.currentType);
        }
        var gangsters = (EnemyScript[])Object.FindObjectsOfType(typeof(EnemyScript));
        if (gangsters.Length > 0) parts.Add("gangsters " + string.Join(",", gangsters.Select(g => g.health)));
        var menus = ((Transform[])Object.FindObjectsOfType(typeof(Transform))).Select(t => t.name)
            .Where(n => n.EndsWith("Menu") || n.EndsWith("Dialog") || n.EndsWith("Panel") || n.EndsWith("Popup")).ToList();
        parts.Add("open: " + (menus.Count > 0 ? string.Join(",", menus) : "none"));
        if (Timerscript.instance) parts.Add("timer " + (Timerscript.instance.enabled ? Timerscript.instance.time.ToString("0.0") : "off"));
        return string.Join(" | ", parts);
    }
}
