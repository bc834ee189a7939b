/*
 * Defines small serializable pairs named x and y: a string with a string, double or int, a KeyCode
 * with a string, or a Transform with a bool. Each class has a copy constructor that copies both
 * fields into a new instance, and the parameterless constructors start with an empty string and
 * zero. VectorTransformBool is a struct, so assignment copies it, but the copy still refers to the
 * same Transform.
 */
using System;
using UnityEngine;

[Serializable]
public class Vector2String
{
    public string x;
    public string y;

    public Vector2String(string x, string y)
    {
        this.x = x; this.y = y;
    }

    public Vector2String()
    {
        x = string.Empty; y = string.Empty;
    }

    public Vector2String(Vector2String NewVector)
    {
        // A null argument throws when its fields are read.
        x = NewVector.x; y = NewVector.y;
    }
}

[Serializable]
public class VectorStringDouble
{
    public string x;
    public double y;

    public VectorStringDouble(string x, double y)
    {
        this.x = x; this.y = y;
    }

    public VectorStringDouble()
    {
        x = string.Empty; y = 0;
    }

    public VectorStringDouble(VectorStringDouble NewVector)
    {
        x = NewVector.x; y = NewVector.y;
    }
}

[Serializable]
public class VectorStringInteger
{
    public string x;
    public int y;

    public VectorStringInteger(string x, int y)
    {
        this.x = x; this.y = y;
    }

    public VectorStringInteger()
    {
        x = string.Empty; y = 0;
    }

    public VectorStringInteger(VectorStringInteger NewVector)
    {
        x = NewVector.x; y = NewVector.y;
    }
}

[Serializable]
public class Vector2KeycodeString
{
	public KeyCode x;
	public string y;

	public Vector2KeycodeString(KeyCode x, string y) { this.x = x; this.y = y; }

	public Vector2KeycodeString(Vector2KeycodeString NewVector) 
	{
		x = NewVector.x;
		y = NewVector.y; 
	}
}

[Serializable]
public struct VectorTransformBool
{
    public Transform x;
    public bool y;

    public VectorTransformBool(Transform x, bool y) { this.x = x; this.y = y; }
}
