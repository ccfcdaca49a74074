/*
 * Pairs two values of any type and prints them as "(x,y)".
 */
using UnityEngine;

public struct MyVector2<T>
{
    public T x;

    public T y;

    public MyVector2(T x,T y)
    {
        this.x = x;
        this.y = y;
    }

    public override string ToString()
    {
        return "(" + this.x + "," + this.y + ")";
    }
}
