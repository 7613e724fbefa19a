/*
 * Registers the scenes, shows the menu, then answers each typed line until input ends or Quit is
 * pressed.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

Host.Register();
SceneManager.LoadScene("Menu");
Console.WriteLine(Engine.Listing());
string line;
while (!Application.quit && (line = Console.ReadLine()) != null)
{
    Console.WriteLine(Host.Command(line));
}
