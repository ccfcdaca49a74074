/*
 * Wraps a parameterless delegate as a command that ExecuteCommand runs, and stores an ObjBehaviour
 * beside it.
 */
using UnityEngine;
using System;

/// <summary>
/// 无返回值的组件命令
/// </summary>
public class ComCommand : ICommand
{
    public Action action;

    public ComCommand()
    {
    }

    public ComCommand(Action act)
    {
        this.action = act;
    }

    ObjBehaviour behaviour;
    public ObjBehaviour BehavType { get => behaviour; set => behaviour = value; }

    public void ExecuteCommand()
    {
         // If action was never assigned, this call throws NullReferenceException.
         action();

    }
}
