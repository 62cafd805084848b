// The start: the host's part. Loads Start, then reads the user's actions from standard input, one a line
// (see Scenes.Act), and prints what the screen shows after each, until the game quits or the input ends.
using UnityEngine;

Scenes.Load();
Scenes.Show();
for (string line; !Engine.quit && (line = System.Console.ReadLine()) != null; )
{
    System.Console.WriteLine("> " + line);
    try { Scenes.Act(line); }
    catch (System.Exception e) { System.Console.WriteLine("Error: " + e.Message); }
    Scenes.Show();
}
