using System;
using System.IO;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the host's typed commands on a fresh start and keeps what they printed.</summary>
public static class Play
{
    public static string Run(params string[] _commands)
    {
        TextWriter _console = Console.Out;
        StringWriter _log = new StringWriter();
        Console.SetOut(_log);
        try
        {
            foreach (string _command in _commands)
            {
                Host.Run(_command);
            }
        }
        finally
        {
            Console.SetOut(_console);
        }
        return _log.ToString();
    }

    /// <summary>Starts the program and presses Play: the game scene with the tutorial tips on.</summary>
    public static string Game(params string[] _commands)
    {
        Host.Start();
        return Run(new[] { "press Play" }) + Run(_commands);
    }

    /// <summary>The game scene with the tooltip toggle off, so every building button can be pressed.</summary>
    public static string Free(params string[] _commands)
    {
        Game("key Escape", "set ToolTips false", "key Escape");
        return Run(_commands);
    }
}
