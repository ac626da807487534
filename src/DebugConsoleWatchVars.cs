/*
 * Lets code expose named values for a debug console: each watch variable hands its name and itself
 * to DebugConsole.RegisterWatchVar as soon as it is constructed, and the console side can later
 * read it as a boxed object through GetValue. The float, int and bool subclasses each hold one
 * field that callers set through Value.
 */
using UnityEngine;

public abstract class WatchVar
{
    private string _name = "Default WatchVar";

    public WatchVar(string name)
    {
        // The name is stored before registering, so registration sees the name passed in; renaming
        // later through Name does not register the variable again.
        _name = name;

        DebugConsole.RegisterWatchVar(_name, this);
    }

    public string Name
    {
        get
        {
            return _name;
        }
        set
        {
            _name = value;
        }
    }

    public abstract object GetValue();
}


// standard implementation of a watchvar,
// represents a float with standard operations
public class WatchFloat : WatchVar
{
    float _value;

    public WatchFloat(string name): base(name)
    {
    }

    public float Value
    {
        get
        {
            return _value;
        }
        set
        {
            _value = value;
        }
    }

    public override object GetValue()
    {
        return _value;
    }
}

// standard implementation of a watchvar,
// represents an int with standard operations
public class WatchInt : WatchVar
{
    int _value;

    public WatchInt(string name)
        : base(name)
    {
    }

    public int Value
    {
        get
        {
            return _value;
        }
        set
        {
            _value = value;
        }
    }

    public override object GetValue()
    {
        return _value;
    }
}

public class WatchBool : WatchVar
{
    bool _value;

    public WatchBool(string name)
        : base(name)
    {
    }

    public bool Value
    {
        get
        {
            return _value;
        }
        set
        {
            _value = value;
        }
    }

    public override object GetValue()
    {
        return _value;
    }
}
