using LOTVR.Host;

// The start: boots the game in the console and reads one command a line from the terminal or a file.
Game.Start();
string line;
while ((line = Console.ReadLine()) != null)
{
    if (Console.IsInputRedirected) Console.WriteLine("> " + line);
    if (!Game.Execute(line)) break;
}
