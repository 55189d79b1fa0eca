using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a new session: the engine is reset, every static of the game and of the
/// plug-in stand-ins is put back as it was at start, and what the game prints is kept in log.
/// </summary>
public abstract class GameTest
{
    static readonly List<KeyValuePair<FieldInfo, object>> statics = new[] { typeof(LevelController), typeof(HeyzapAds) }
        .SelectMany(t => t.Assembly.GetTypes())
        .SelectMany(t => new[] { t, t.BaseType })
        .Where(t => t != null && !t.ContainsGenericParameters && t.Namespace != "UnityEngine")
        .Distinct()
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .Select(f => new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)))
        .ToList();

    protected readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        Host.Reset();
        statics.ForEach(s => s.Key.SetValue(null, s.Value));
        System.Console.SetOut(this.log);
        Host.SceneBuilder = Scenes.Build;
    }

    protected static SingletonManager Game
    {
        get { return SingletonManager.Instance; }
    }

    protected static void Frames(int count, float deltaTime = 0.1f)
    {
        for (int i = 0; i < count; i++)
        {
            Host.Frame(deltaTime);
        }
    }
}
