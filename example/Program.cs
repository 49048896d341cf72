// Starts the game as Unity would, with the menu scene, then hands each line of standard input to the game
// as a tap or a key (see Commands.Run) until the input ends or the game quits.
using System;
using UnityEngine;

Scenes.Start();
string line;
while (!Engine.QuitCalled && (line = Console.ReadLine()) != null)
{
    Commands.Run(line);
}
