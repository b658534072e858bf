// The start: loads SampleScene, then plays it from typed keys, one screen line after each line.
using System;
using System.Collections.Generic;
using UnityEngine;

SampleScene.Load();
string line;
while ((line = Console.ReadLine()) != null)
{
    var keys = new List<KeyCode>();
    int steps = 1;
    string unknown = null;
    foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
    {
        if (int.TryParse(word, out int n)) steps = n;
        else if (Enum.TryParse(word, out KeyCode key) && Enum.IsDefined(key)) keys.Add(key);
        else unknown ??= word;
    }
    if (unknown != null)
    {
        Console.WriteLine($"unknown word: {unknown}, line skipped");
        continue;
    }
    Engine.Play(steps, keys.ToArray());
    Console.WriteLine(Engine.Screen());
}
