/*
 * Base class for the game's xUnit tests, which run the game in this process and drive it with text
 * commands. Before each test the constructor clears stored preferences, resets the host, writes
 * the values captured on first use back into the game assembly's writable static fields, and seeds
 * the random generator. Dispose fails the test if the host recorded any exception. Tests share
 * these statics and one preferences file, so parallel runs are switched off for the assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Values of every static field that is neither const nor readonly, read once per process;
    /// types with open generic parameters are skipped because their fields cannot be read.
    /// </summary>
    static Dictionary<FieldInfo, object> statics;

    protected GameTest()
    {
        // Deletes the previous file before the variable points at it, so no stored setting carries
        // over from an earlier test.
        var prefs = Path.Combine(Path.GetTempPath(), "game-tests-playerprefs.txt");
        File.Delete(prefs);
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
        Host.Reset();
        PlayerPrefs.DeleteAll();
        if (statics == null)
            statics = typeof(GameManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));
        foreach (var pair in statics)
            pair.Key.SetValue(null, pair.Value);
        // A fixed seed makes random picks such as opponent names and traffic lanes repeat from run
        // to run.
        UnityEngine.Random.InitState(1);
    }

    public void Dispose()
    {
        Assert.Empty(Host.Exceptions);
    }

    protected static void Do(params string[] commands)
    {
        foreach (var command in commands)
            Program.Command(command);
    }

    /// <summary>
    /// Unless helpShown is false, the help flag is stored first, so Start leads to the modes page
    /// rather than the tutorial race.
    /// </summary>
    protected static void Menu(bool helpShown = true)
    {
        if (helpShown)
            PlayerPrefs.SetInt(GameEnums.helpShowed, 1);
        Program.Start();
    }

    protected static void FreeRide(string roadType = "OneWayDay")
    {
        Menu();
        Do("tap Start", "tap FreeRide", "tap " + roadType, "tap Play", "wait 4");
    }

    protected static T Find<T>(string name) where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);
    }

    /// <summary>
    /// GameObject.Find only returns active objects, so this tells whether an object is shown, not
    /// whether it exists.
    /// </summary>
    protected static bool Shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    protected static string TextOf(string name)
    {
        return Find<Text>(name).text;
    }
}
