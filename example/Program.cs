// Starts the game: the host's part, one step a line from standard input (see Host.Run).
using System;
using UnityEngine;

Host.Build();
string line;
while (!Application.hasQuit && (line = Console.ReadLine()) != null) Host.Run(line);
if (Application.hasQuit) Console.WriteLine("quit");
