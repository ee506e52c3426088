using System;
using System.Collections.Generic;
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
            case "hit": answer = Hit(words[1], float.Parse(words[2], CultureInfo.InvariantCulture)); break;
            case "ride": answer = Ride(rest); break;
            case "look": return Look(rest);
            case "wait": seconds = float.Parse(rest, CultureInfo.InvariantCulture); break;
            case "show": return Status();
            default: return "unknown input: " + line;
        }
        Engine.Run(seconds, Scenes.Frame);
        return answer;
    }

    /// <summary>The named object: an active one, else a hidden one.</summary>
    static GameObject FindAny(string name) =>
        GameObject.Find(name) ?? Resources.FindObjectsOfTypeAll<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);

    /// <summary>Presses a UI button: calls a public method of a component on the object, or of the object
    /// itself, and shows what it returns.</summary>
    static string Tap(string objectName, string methodName, string[] args)
    {
        var target = FindAny(objectName);
        if (target == null) return "no object " + objectName;
        foreach (object receiver in target.GetComponents<Component>().Append<object>(target))
        {
            var method = receiver.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null) continue;
            var parameters = method.GetParameters();
            var values = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                var type = parameters[i].ParameterType;
                try { values[i] = type.IsEnum ? Enum.Parse(type, args[i], true) : Convert.ChangeType(args[i], type, CultureInfo.InvariantCulture); }
                catch (Exception e) when (e is InvalidCastException || e is FormatException || e is ArgumentException || e is OverflowException)
                {
                    return methodName + " takes a " + type.Name + ", not " + args[i];
                }
            }
            object result = null;
            try { result = method.Invoke(receiver, values); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return method.ReturnType == typeof(void) ? null : methodName + " returned " + (Show(result) ?? result.ToString());
        }
        return objectName + " has no method " + methodName;
    }

    /// <summary>Moves the player (or the car it sits in) onto an object, as walking or driving there would.</summary>
    static string Walk(string objectName)
    {
        var player = Object.FindObjectOfType<TPSA_PlayerController>();
        var target = GameObject.Find(objectName);
        if (player == null || target == null) return "no active object " + (player == null ? "Player" : objectName);
        player.transform.root.position = target.transform.position;
        return null;
    }

    /// <summary>Hits an object as a weapon does: ReceiveDamage goes up from it, with the damage and the
    /// ray of a shot from in front of it.</summary>
    static string Hit(string objectName, float damage)
    {
        var target = GameObject.Find(objectName);
        if (target == null) return "no active object " + objectName;
        var front = target.transform;
        var shot = new TPSA_Damage { collider = target.GetComponent<Collider>(), ray = new Ray(front.position + front.forward, -front.forward), Damage = damage };
        target.SendMessageUpwards("ReceiveDamage", shot, SendMessageOptions.DontRequireReceiver);
        return null;
    }

    /// <summary>Seats the player in a car, as the car asset's enter button does.</summary>
    public static string Ride(string carName)
    {
        var car = GameObject.Find(carName);
        var player = Object.FindObjectOfType<TPSA_PlayerController>();
        if (car == null || player == null || car.GetComponent<AIVehicle>() == null) return "no car " + carName + " to ride";
        player.transform.SetParent(car.transform, false);
        player.transform.localPosition = Vector3.zero;
        player.rb.isKinematic = true;
        player.PCollider.enabled = false;
        car.GetComponent<AIVehicle>().vehicleStatus = VehicleStatus.Player;
        return null;
    }

    /// <summary>An object, hidden ones too: whether it is active, where it is, and each component's public
    /// plain values and the names of what it points at.</summary>
    static string Look(string objectName)
    {
        var target = FindAny(objectName);
        if (target == null) return "no object " + objectName;
        var lines = new List<string> { target.name + (target.activeInHierarchy ? " active" : " hidden") + " at " + target.transform.position + " rotation " + target.transform.eulerAngles };
        foreach (var component in target.GetComponents<Component>().Where(c => !(c is Transform)))
        {
            var values = new List<string>();
            foreach (var member in component.GetType().GetMembers(BindingFlags.Instance | BindingFlags.Public))
            {
                if (member.DeclaringType == typeof(Object) || member.DeclaringType == typeof(Component)) continue;
                object value;
                try
                {
                    if (member is FieldInfo field) value = field.GetValue(component);
                    else if (member is PropertyInfo property && property.CanRead && property.GetIndexParameters().Length == 0) value = property.GetValue(component);
                    else continue;
                }
                catch (TargetInvocationException) { continue; }
                string text = Show(value);
                if (text != null) values.Add(member.Name + " " + text);
            }
            lines.Add("  " + component.GetType().Name + ": " + string.Join(", ", values));
        }
        return string.Join(Environment.NewLine, lines);
    }

    /// <summary>A plain value as text, an object or asset by its name, a list of them in brackets; null for anything else.</summary>
    static string Show(object value)
    {
        switch (value)
        {
            case null: return "none";
            case Object o: return o ? o.name : "none";
            case string s: return "\"" + s + "\"";
            case bool or Vector3 or Color: return value.ToString();
            case IFormattable f when value.GetType().IsPrimitive || value.GetType().IsEnum: return f.ToString(null, CultureInfo.InvariantCulture);
            case System.Collections.IEnumerable list:
                var items = list.Cast<object>().Select(Show).ToList();
                return items.Contains(null) ? null : "[" + string.Join(", ", items) + "]";
        }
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
