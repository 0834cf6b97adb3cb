using System;

// Starts the game on the engine stand-in, then runs the typed commands, one a line, until the input
// ends.
Scenes.Start();
string line;
while ((line = Console.ReadLine()) != null) {
    Commands.Run(line);
}
