// The host's part: the menu, the level "HandMadeFinalLevel" when the game loads it, typed input, frames.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Level
{
    /// <summary>
    /// Returned for an unknown command, or for click or wait with the wrong number of words, and
    /// printed once by Program before the first command.
    /// </summary>
    public const string commands = "commands: start | click X Y | key | wait S";

    public static void Open()
    {
        // The builder must be set first, because LoadLevel clears the scene and then invokes it at
        // once.
        Application.levelBuilder = Build;
        Application.LoadLevel("Menu");
    }

    static void Build(string level)
    {
        // Menu gets only the GameStart object; any other name builds the play level.
        if (level == "Menu")
        {
            new GameObject("Menu").AddComponent<GameStart>();
            return;
        }
        // Camera.main looks for this tag, and Status and the tests reach the camera through it.
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraFollow>();
        camera.transform.position = new Vector3(0, 0, -10);
        Box("Darkness", 0, -9, 40, 10).AddComponent<Darkness>();
        Text ending = new GameObject("Ending").AddComponent<Text>();
        ending.transform.parent = new GameObject("FinalCanvas").transform;
        ending.text = "The End";
        ending.material.color = new Color(1, 1, 1, 0);
        new GameObject("Quote").AddComponent<Text>();
        // The arguments are colour, x, y, friction and death chance, so this is "Obstacle 0" at
        // (0, 3) with friction 3.
        AddObstacle(0, 0, 3, 3, 0.9f);
        AddObstacle(5, 3, 6, 1, 0.5f);
        AddObstacle(2, -3, 8, 2, 0.3f);
        // Box made it a trigger; clearing the flag means its contacts send OnCollision messages
        // unless the other collider is a trigger.
        Box("TheEnd", 0, 14, 40, 1).AddComponent<TheEnd>().GetComponent<Collider2D>().isTrigger = false;
        // Load reads Resources/Agent.prefab and keeps it out of the scene. The clone would be
        // named "Agent(Clone)", so it is renamed so that GameObject.Find("Agent") finds it.
        GameObject.Instantiate(Resources.Load("Agent")).name = "Agent";
    }

    static GameObject Box(string name, float x, float y, float width, float height)
    {
        GameObject box = new GameObject(name);
        box.transform.position = new Vector3(x, y);
        box.transform.localScale = new Vector3(width, height, 1);
        // Every box starts as a trigger whose collider is the width × height rectangle centred at
        // (x, y).
        box.AddComponent<Collider2D>().isTrigger = true;
        box.AddComponent<Renderer>();
        return box;
    }

    static void AddObstacle(int colour, float x, float y, float friction, float deathProbability)
    {
        Obstacle obstacle = Box("Obstacle " + colour, x, y, 3, 1).AddComponent<Obstacle>();
        obstacle.ObstacleColor = colour;
        obstacle.Friction = friction;
        obstacle.DeathProbability = deathProbability;
    }

    // One typed command: it plays its frames and answers with a status line.
    public static string Run(string command)
    {
        // Repeated spaces are dropped, and an empty line has no words, so it falls to default.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int frames = 1;
        switch (words.Length > 0 ? words[0] : "")
        {
            case "start":
                // Once the menu is gone, start does nothing but still plays its one frame.
                GameObject.Find("Menu")?.GetComponent<GameStart>().LaunchGame();
                break;
            case "click" when words.Length == 3:
                Input.Click(new Vector3(Number(words[1]), Number(words[2])));
                break;
            case "key":
                Input.Press();
                break;
            case "wait" when words.Length == 2:
                // Seconds become whole frames of 0.02 s. Wait 1 plays 50 frames. Wait 0.01 gives
                // 0.5, which Math.Round takes to the even 0, so no frame plays.
                frames = (int)Math.Round(Number(words[1]) / Time.deltaTime);
                break;
            default:
                return commands;
        }
        for (int i = 0; i < frames && !Application.quit; i++)
        {
            Engine.Frame();
        }
        return Status();
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static string Status()
    {
        string status = "cells " + (Agent.organism?.Count ?? 0);
        if (Agent.organism?.Count > 0)
        {
            Agent lead = Agent.organism[0];
            status += $" | lead {lead.transform.position} size {lead.size:F2} lifetime {lead.lifetime:G3}";
        }
        // Camera.main is null in the menu, so the darkness and camera parts appear only in the
        // level.
        if (Camera.main != null)
        {
            status += $" | darkness {GameObject.Find("Darkness").transform.position.y:F2} camera {Camera.main.transform.position.y:F2} | game over {Darkness.gameOver}";
        }
        foreach (Text text in Engine.Active<Text>().Where(t => t.text != ""))
        {
            status += $" | {text.name}: {text.text.Replace("\n", "")} ({text.material.color.a:F2})";
        }
        status += Debug.logged.Count > 0 ? " | log: " + string.Join(", ", Debug.logged) : "";
        // The log is drained here, so each status shows only what was logged during its own
        // command.
        Debug.logged.Clear();
        return status + (Application.quit ? " | quit" : "");
    }
}
