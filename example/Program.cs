// The start: plays the engine's part (project context, Logo and MainMenu scenes) and runs the game.
public static class Program
{
    public static int Main()
    {
        return 0;
    }
}
