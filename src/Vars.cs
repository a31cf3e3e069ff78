using System.Collections.Generic;
using UnityEngine;

public class Vars : MonoBehaviour
{
    public VarTable<int> I = new VarTable<int>(0);
    public VarTable<string> S = new VarTable<string>(string.Empty);
}

// Variables by name: reading a name never written gives the empty value.
public class VarTable<T> : Dictionary<string, T>
{
    readonly T empty;

    public VarTable(T _empty) { empty = _empty; }

    public new T this[string name]
    {
        get { T value; return TryGetValue(name, out value) ? value : empty; }
        set { base[name] = value; }
    }
}
