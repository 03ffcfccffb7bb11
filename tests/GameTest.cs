/*
 * Shared setup for the scenario tests. Each test gets a fresh temp folder that serves as the
 * game's persistent data path, and Log captures console output so tests can search it for logged
 * events. Helpers write level files and save.json there, start a level, step input frames through
 * Program.Play, and reach objects and private fields. Dispose resets the engine, restores the
 * console and deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays levels the way the example does: its loader, the stand-in's input and frame loop.</summary>
public abstract class GameTest : IDisposable
{
    private readonly TextWriter console = Console.Out;
    protected readonly StringWriter Log = new StringWriter();
    protected readonly string Folder = Directory.CreateTempSubdirectory("burger").FullName;

    protected GameTest()
    {
        Console.SetOut(Log);
        // The game writes save.json under this path, so Save and Saved reach the same file the
        // game loads and updates.
        Application.persistentDataPath = Folder;
        Input.touchSupported = false;
    }

    public void Dispose()
    {
        Engine.Reset();
        Console.SetOut(console);
        Directory.Delete(Folder, true);
    }

    protected void Load(params string[] lines)
    {
        Write("level", lines);
        Level.Start(Path.Combine(Folder, "level.txt"));
    }

    protected void Write(string scene, params string[] lines) => File.WriteAllLines(Path.Combine(Folder, scene + ".txt"), lines);

    protected void Save(SaveData data) => File.WriteAllText(Path.Combine(Folder, "save.json"), JsonUtility.ToJson(data));

    protected SaveData Saved => JsonUtility.FromJson<SaveData>(File.ReadAllText(Path.Combine(Folder, "save.json")));

    protected static void Play(string keys, int frames = 1) => Program.Play(keys, frames);

    protected static BurgerController Burger => MonoSingleton<BurgerController>.I;
    protected static Vector2 Position => Burger.transform.position;
    protected static Vector2 Velocity => Burger.GetComponent<Rigidbody2D>().linearVelocity;

    protected static T Find<T>() where T : UnityEngine.Object
        => UnityEngine.Object.FindObjectsByType<T>(FindObjectsInactive.Include, FindObjectsSortMode.None).First();

    protected static GameObject Named(string name)
        => UnityEngine.Object.FindObjectsByType<Transform>(FindObjectsInactive.Include, FindObjectsSortMode.None).First(t => t.name == name).gameObject;

    protected static T Field<T>(object target, string name)
    {
        // Each class in the chain is searched with DeclaredOnly, because asking the derived type
        // does not return private fields declared on a base class.
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (field != null)
                return (T)field.GetValue(target);
        }
        throw new MissingFieldException(name);
    }

    /// <summary>
    /// sceneName matches no level here, so loading keeps the abilities but starts at the spawn
    /// rather than at the saved position.
    /// </summary>
    protected static SaveData Unlocked(params BurgerAbilityType[] abilities)
        => new SaveData { unlockedAbilities = abilities.ToList(), selectedAbility = abilities.FirstOrDefault(), sceneName = "elsewhere" };
}
