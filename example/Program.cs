// Plays the engine's part: builds the scene Scene_Musical in code and runs its frames.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>
    /// LoadScene sets both again on each load, so after a reload they point at the new scene's
    /// objects, which Send and the tests reach through them.
    /// </summary>
    public static Script_PaletteManager manager;
    public static Script_PhatJungulate shaker;

    public static void Main()
    {
        LoadScene();
        // The integer sleep at the 60 fps the scene start sets is 1000 / 60 = 16 ms.
        while (Frame(ReadKey()))
            Thread.Sleep(1000 / Application.targetFrameRate);
    }

    static KeyCode ReadKey()
    {
        // KeyAvailable keeps the loop from blocking; only Space and Escape map through, and any
        // other key, or none, becomes KeyCode.None.
        ConsoleKey key = Console.KeyAvailable ? Console.ReadKey(true).Key : 0;
        return key == ConsoleKey.Spacebar ? KeyCode.Space : key == ConsoleKey.Escape ? KeyCode.Escape : KeyCode.None;
    }

    public static void LoadScene()
    {
        GameObject camera = Spawn<Camera>("Main Camera");
        GameObject block = Spawn<Renderer>("Block");
        block.AddComponent<AudioSource>();
        shaker = Spawn<SpriteRenderer>("PhatJung").AddComponent<Script_PhatJungulate>();
        manager = camera.AddComponent<Script_PaletteManager>();
        // Starts empty; the tests read four colours from it after loading.
        manager.curPalette = new palette(new Color[0]);
        manager.startPos = new Vector3(-16f, -5f, 0f);
        // Upper bounds for the grid's columns and rows; the tests expect at least 5 of each.
        manager.range = new synthrange { maxX = 16, maxY = 10 };
        manager.tempoRange = new Vector2 { x = 5f, y = 15f };
        // Blank placeholder clips.
        manager.sounds = Array.ConvertAll(new[] { "Kick", "Snare", "Hat" }, clip => new AudioClip { name = clip });
        manager.blockPrefab = block;
        manager.terrain = Spawn<Renderer>("Terrain");
        manager.camera = camera;
        manager.text = Spawn<TextMesh>("Text");
        manager.phatjung = shaker;
        Send("OnEnable");

        Console.WriteLine($"Tempo {manager.curTempo:0.0}, colours {string.Join(" ", manager.curPalette.cols)}");
        // Prints from the highest row down, so row 0 is the bottom line; the row count comes from
        // column 0.
        for (int row = manager.curBlocks[0].Count - 1; row >= 0; row--)
        {
            string line = "";
            foreach (List<synthblock> column in manager.curBlocks)
                line += column[row].active ? "#" : ".";
            Console.WriteLine(line);
        }
    }

    // One frame; false once the program is asked to quit.
    public static bool Frame(KeyCode key)
    {
        Input.keyDown = key;
        Send("Update");
        // A request raised during Update is served in the same frame; clearing it first keeps the
        // next frame from loading again.
        if (SceneManager.sceneAsked == "Scene_Musical")
        {
            SceneManager.sceneAsked = null;
            LoadScene();
        }
        return !Application.quitAsked;
    }

    static GameObject Spawn<T>(string name) where T : Component, new()
    {
        GameObject spawned = new GameObject(name);
        spawned.AddComponent<T>();
        return spawned;
    }

    static void Send(string message)
    {
        manager.gameObject.SendMessage(message);
        shaker.gameObject.SendMessage(message);
    }
}
