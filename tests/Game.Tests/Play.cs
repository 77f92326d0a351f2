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

    /// <summary>The component T of the building on that cell, or null when the cell is free.</summary>
    public static T At<T>(int _x, int _z) where T : class
    {
        UnityEngine.GameObject _building = GridManager.Instance.theGrid[_x, _z].buildingobject;
        return _building ? _building.GetComponent<T>() : null;
    }

    /// <summary>A field that a script keeps to itself, read as the inspector would show it.</summary>
    public static T Field<T>(object _target, string _name)
    {
        for (System.Type _type = _target.GetType(); _type != null; _type = _type.BaseType)
        {
            System.Reflection.FieldInfo _field = _type.GetField(_name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (_field != null)
            {
                return (T)_field.GetValue(_target);
            }
        }
        throw new System.MissingFieldException(_name);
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
