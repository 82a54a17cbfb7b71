// The host's part of a start: the entry scene's object with EntryGamePoint (its AudioMixer set, as
// the scene does), then frames until the first scene loads.
using System;
using System.Reflection;
using LORMEVIA.Entry;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

Engine.Restart();
var scene = new GameObject("EntryGameScene");
scene.SetActive(false);
var entry = new GameObject("EntryGamePoint");
entry.transform.SetParent(scene.transform, false);
var point = entry.AddComponent<EntryGamePoint>();
typeof(EntryGamePoint).GetField("audioMixer", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(point, new AudioMixer());
scene.SetActive(true);

for (int frame = 0; frame < 10 && SceneManager.GetActiveScene().name == string.Empty; frame++)
    Engine.Frame(1f / 60f);

Console.WriteLine("Active scene: " + SceneManager.GetActiveScene().name);
