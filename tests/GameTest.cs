using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh world: the engine reset, saved files in a folder of their own.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Application.persistentDataPath = saveFolder;
        Application.systemLanguage = SystemLanguage.English;
        Reset();
    }

    /// <summary>Ends the running game; saved files stay, as between two starts.</summary>
    protected static void Reset()
    {
        Engine.Reset();
        RotationMachine.machines = null;
        Application.dataPath = AppContext.BaseDirectory;
    }

    public void Dispose()
    {
        Assert.Empty(Engine.Errors);
        Directory.Delete(saveFolder, true);
    }

    /// <summary>The Startup scene's managers with the language loaded, then the named scene as build makes it.</summary>
    protected static void Open(string scene, Action build)
    {
        if (StartupManager.instance == null)
        {
            Engine.Build(Scenes.BuildStartup);
            Engine.Step();
        }
        SceneManager.sceneLoaded += (s, mode) =>
        {
            if (s.name == scene) build();
        };
        SceneManager.LoadScene(scene);
        Engine.Step();
        Engine.Step();
    }

    protected static GameObject Child(string name, GameObject parent = null) => Scenes.Child(name, parent);

    protected static T Add<T>(string name, GameObject parent = null) where T : Component => Child(name, parent).AddComponent<T>();

    /// <summary>A body with a box collider, as the objects that hit things have.</summary>
    protected static GameObject Body(string name, string tag = "Untagged", int layer = 0, GameObject parent = null)
    {
        GameObject go = Child(name, parent);
        go.tag = tag;
        go.layer = layer;
        go.AddComponent<Rigidbody>();
        go.AddComponent<BoxCollider>();
        return go;
    }

    /// <summary>Delivers a collision as the engine does: other hits target at the relative velocity.</summary>
    protected static void Hit(GameObject target, GameObject other, Vector3 relativeVelocity)
    {
        target.SendMessage("OnCollisionEnter", new Collision(other.GetComponent<Collider>(), relativeVelocity, target.transform.position));
    }

    protected static void Press(KeyCode key)
    {
        Input.Press(key);
        Engine.Step();
        Input.Release(key);
    }
}
