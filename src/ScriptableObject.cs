/*
 * Holds the name a script uses, the type that reflection looks members up on, and the instance
 * that assignments and calls act on.
 */
using System;

namespace Archmage;

public class ScriptableObject
{
    public String name;
    public Type type;
    public Object instance;

    public ScriptableObject(String _name, Type _type, Object _instance)
    {
        name = _name;
        type = _type;
        instance = _instance;
    }
}
