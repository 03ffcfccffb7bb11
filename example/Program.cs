// The host's part: loads a level, then runs the frame loop on `KEYS FRAMES` lines typed on stdin.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        // The first argument not starting with "--" names the level, so flags may come before or
        // after it; with none, usage goes to stderr and the exit code is 2.
        string level = args.FirstOrDefault(a => !a.StartsWith("--"));
        if (level == null)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- [--touch] <level.txt> < keys.txt");
            return 2;
        }
        Input.touchSupported = args.Contains("--touch");
        Level.Start(level);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines whose first word starts with "//" are skipped; a missing count
            // means one frame, and a count that is not a number makes int.Parse throw.
            if (parts.Length == 0 || parts[0].StartsWith("//"))
                continue;
            Play(parts[0], parts.Length > 1 ? int.Parse(parts[1]) : 1);
            Console.WriteLine(Status());
        }
        return 0;
    }

    /// <summary>
    /// Holds the keys for that many frames. Keys are KeyCode names joined by '+', '-' for none, and
    /// Touch@x,y (a finger at a screen point), Mouse@x,y (the pointer), Wheel@dy (the mouse wheel).
    /// </summary>
    public static void Play(string keys, int frames)
    {
        string[] tokens = keys == "-" ? new string[0] : keys.Split('+');
        Vector2[] touches = tokens.Where(t => t.StartsWith("Touch@")).Select(Point).ToArray();
        // With no Mouse@ token the pointer stays where the last line left it; with several, the
        // last one wins.
        Vector2 mouse = tokens.Where(t => t.StartsWith("Mouse@")).Select(Point).DefaultIfEmpty(Input.mousePosition).Last();
        // Several Wheel@ tokens are summed, and the total is applied again on every frame of the
        // line.
        float wheel = tokens.Where(t => t.StartsWith("Wheel@")).Select(t => float.Parse(t.Substring(6), CultureInfo.InvariantCulture)).Sum();
        // Any other token must be an exact KeyCode name, or Enum.Parse throws.
        KeyCode[] held = tokens.Where(t => !t.Contains('@')).Select(Enum.Parse<KeyCode>).ToArray();
        for (int i = 0; i < frames; i++)
        {
            // Keys are set again every frame, so a key counts as newly down only on the first
            // frame of the line that adds it.
            Input.SetKeys(held);
            Input.SetTouches(touches);
            Input.mousePosition = mouse;
            Input.mouseScrollDelta = new Vector2(0f, wheel);
            Engine.Frame();
        }
    }

    public static string Status()
    {
        BurgerController burger = MonoSingleton<BurgerController>.I;
        MinimapSystem minimap = UnityEngine.Object.FindFirstObjectByType<MinimapSystem>();
        bool mapOpen = minimap != null && minimap.MapRoot.gameObject.activeSelf;
        return $"frame {Time.frameCount} pos {(Vector2)burger.transform.position} ability {burger.Ability.SelectedActiveAbility}"
            + $" unlocked [{string.Join(",", burger.Ability.GetUnlockedAbilities())}] collectables {burger.Collectable.UnlockedCount}"
            + $" map {(burger.IsMapUnlocked ? "unlocked" : "locked")}{(mapOpen ? ",open" : "")} scene {SceneManager.GetActiveScene().name}";
    }

    private static Vector2 Point(string token)
    {
        // E.g. "Touch@120,40.5" gives (120, 40.5); the invariant culture makes '.' the decimal
        // point, and fewer than two numbers throws.
        float[] xy = token.Substring(token.IndexOf('@') + 1).Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
        return new Vector2(xy[0], xy[1]);
    }
}
