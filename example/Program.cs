// Starts the game at its menu, then plays one typed command a line until the game quits.
Level.Open();
System.Console.WriteLine(Level.commands);
string line;
// Ends once the game quits, or when input runs out and ReadLine gives null.
while (!UnityEngine.Application.quit && (line = System.Console.ReadLine()) != null)
{
    System.Console.WriteLine(Level.Run(line));
}
