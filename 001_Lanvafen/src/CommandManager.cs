using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Undo/redo history of the 3D decorating of one plan. Behaviours of items (move, turn, scale,
/// copy, remove, replace, create) are wrapped in Commands: ExeBehavious runs one and records it,
/// OnPush records one that already ran (a MacroCommand takes the place of its parts), and
/// OnUndo/OnRedo step through the history.
/// </summary>
public class CommandManager
{
    /// <summary>
    /// 0 while editing, 1 while an undo runs, 2 while a redo runs. Item behaviours read it (moves
    /// are applied even over the UI) and reset it to 0 when they finish.
    /// </summary>
    public static int undoredo;

    private readonly List<Command> history = new List<Command>();
    private readonly Stack<Command> forward = new Stack<Command>();

    public int HistoryCount { get { return history.Count; } }
    public int ForwardCount { get { return forward.Count; } }

    /// <summary>
    /// Runs the command and records it when it is one the user made (not one that only loads
    /// saved items). A drag sends a new command each frame with the same start value: those
    /// replace each other, so one undo takes the whole drag back.
    /// </summary>
    public void ExeBehavious(Command command)
    {
        if (command == null)
        {
            return;
        }
        command.ExecuteCommand();
        if (command.Recordable)
        {
            Record(command);
        }
    }

    /// <summary>
    /// Runs the command and records it whatever it is.
    /// </summary>
    public void ActiveBehavious(Command command)
    {
        if (command == null)
        {
            return;
        }
        command.ExecuteCommand();
        OnPush(command);
    }

    /// <summary>
    /// Records a command that already ran. The parts of a MacroCommand recorded on their own are
    /// taken out, so the macro undoes as one step.
    /// </summary>
    public void OnPush(Command command)
    {
        if (command == null || undoredo != 0)
        {
            return;
        }
        var macro = command as MacroCommand;
        if (macro != null)
        {
            history.RemoveAll(c => macro.Contains(c));
        }
        Record(command);
    }

    public void OnUndo()
    {
        if (history.Count == 0)
        {
            return;
        }
        Command command = history[history.Count - 1];
        history.RemoveAt(history.Count - 1);
        undoredo = 1;
        try
        {
            command.UnExecuteCommand();
        }
        finally
        {
            undoredo = 0;
        }
        forward.Push(command);
    }

    public void OnRedo()
    {
        if (forward.Count == 0)
        {
            return;
        }
        Command command = forward.Pop();
        undoredo = 2;
        try
        {
            command.ReExecuteCommand();
        }
        finally
        {
            undoredo = 0;
        }
        history.Add(command);
    }

    public void Clear()
    {
        history.Clear();
        forward.Clear();
    }

    /// <summary>
    /// The command for an item behaviour: copies, removals, groupings and replacements get their own kinds,
    /// anything else (move, turn, scale, mirror, style) a plain Command that restores undoparam
    /// on undo and redoparam on redo.
    /// </summary>
    public static Command CommandFactory(ObjBehaviour behaviour, DecorateItem item, string roomid, string itemid, object undoparam, object redoparam)
    {
        Command command;
        switch (behaviour)
        {
            case ObjBehaviour.Copy:
                command = new CopyItemCommand(behaviour, item, roomid, itemid, undoparam, redoparam);
                break;
            case ObjBehaviour.Remove:
                command = new RemoveItemCommand(behaviour, roomid, itemid, undoparam, redoparam);
                command.Decitem = item;
                break;
            case ObjBehaviour.Group:
            case ObjBehaviour.UnGroup:
                command = new GroupCommand(behaviour, item, roomid, itemid, undoparam, redoparam);
                break;
            default:
                command = new Command(behaviour, item, roomid, itemid, undoparam, redoparam);
                break;
        }
        return command;
    }

    private void Record(Command command)
    {
        if (undoredo != 0)
        {
            return;
        }
        if (history.Count > 0)
        {
            Command last = history[history.Count - 1];
            if (last == command)
            {
                return;
            }
            if (last.IsContinuedBy(command))
            {
                history[history.Count - 1] = command;
                forward.Clear();
                return;
            }
        }
        history.Add(command);
        forward.Clear();
    }
}

/// <summary>
/// One undoable behaviour of a decorate item. The item's component applies the behaviour
/// (BaseItemComponent.ExeBehaviour); undo hands it undoparam and redo redoparam.
/// </summary>
public class Command : ICommand, IUndoRedoCommand
{
    public ObjBehaviour behaviour;
    public string roomid;
    public string itemid;
    public object undoparam;
    public object redoparam;

    /// <summary>
    /// The item the command acts on.
    /// </summary>
    public DecorateItem Decitem { get; set; }

    /// <summary>
    /// Whether CommandManager.ExeBehavious records the command in the history.
    /// </summary>
    public virtual bool Recordable { get { return true; } }

    public Command()
    {
    }

    public Command(ObjBehaviour behaviour, DecorateItem item, string roomid, string itemid, object undoparam, object redoparam)
    {
        this.behaviour = behaviour;
        Decitem = item;
        this.roomid = roomid;
        this.itemid = itemid;
        this.undoparam = undoparam;
        this.redoparam = redoparam;
    }

    /// <summary>
    /// Applies the behaviour through the item's component.
    /// </summary>
    public virtual void ExecuteCommand()
    {
        var component = Component();
        if (component != null)
        {
            component.ExeBehaviour(behaviour);
        }
    }

    public virtual void UnExecuteCommand()
    {
        Apply(undoparam, 1);
    }

    public virtual void ReExecuteCommand()
    {
        Apply(redoparam, 2);
    }

    /// <summary>
    /// True when next is a later frame of the same drag (same item and behaviour, same start).
    /// </summary>
    public virtual bool IsContinuedBy(Command next)
    {
        return next != null && next.GetType() == GetType() && behaviour == next.behaviour
            && !string.IsNullOrEmpty(itemid) && itemid == next.itemid
            && undoparam != null && Equals(undoparam, next.undoparam);
    }

    protected BaseItemComponent Component()
    {
        if (Decitem == null && !string.IsNullOrEmpty(itemid) && Common.CurPlan != null)
        {
            Decitem = Common.CurPlan.decoratemanager.FindAItem(itemid);
        }
        if (Decitem == null || !Decitem.itemgameobj)
        {
            return null;
        }
        return Decitem.itemgameobj.GetComponent<BaseItemComponent>();
    }

    private void Apply(object value, int mode)
    {
        var component = Component();
        if (component == null)
        {
            return;
        }
        CommandManager.undoredo = mode;
        component.isnewcommand = true;
        component.SetParam(behaviour, value);
        component.ExeBehaviour(behaviour);
        component.SaveParam();
    }
}

/// <summary>
/// Several commands that undo and redo together (e.g. one finish on every wall of a room).
/// </summary>
public class MacroCommand : Command
{
    private readonly List<Command> commands = new List<Command>();

    public void AddCommand(Command command)
    {
        if (command != null)
        {
            commands.Add(command);
        }
    }

    public bool Contains(Command command)
    {
        return commands.Contains(command);
    }

    /// <summary>
    /// Runs every part in order (parts usually ran already when they were made).
    /// </summary>
    public override void ExecuteCommand()
    {
        foreach (var command in commands)
        {
            command.ExecuteCommand();
        }
    }

    public override void UnExecuteCommand()
    {
        for (int i = commands.Count - 1; i >= 0; i--)
        {
            commands[i].UnExecuteCommand();
        }
    }

    public override void ReExecuteCommand()
    {
        foreach (var command in commands)
        {
            command.ReExecuteCommand();
        }
    }

    public override bool IsContinuedBy(Command next)
    {
        return false;
    }
}

/// <summary>
/// Puts a new item into the plan. Undo takes it out (keeping it to put back), redo puts it back.
/// </summary>
public class CreateItemCommand : Command
{
    private readonly bool write;

    public CreateItemCommand(ObjBehaviour behaviour, DecorateItem item, string itemid, object param, bool write)
        : base(behaviour, item, item != null ? item.itemroomname : null, itemid, param, param)
    {
        this.write = write;
    }

    /// <summary>
    /// Only items the user adds are recorded, not those loaded from the plan.
    /// </summary>
    public override bool Recordable { get { return write; } }

    public override void ExecuteCommand()
    {
        Decitem.CreateItem(Decitem.itempath, write);
    }

    public override void UnExecuteCommand()
    {
        ItemCommands.TakeOut(Decitem);
    }

    public override void ReExecuteCommand()
    {
        ItemCommands.PutBack(Decitem);
    }

    public override bool IsContinuedBy(Command next)
    {
        return false;
    }
}

/// <summary>
/// Replaces an item (or a finish) by another. Undo restores the old one, redo the new one.
/// </summary>
public class ReplaceItemCommand : Command
{
    private readonly DecorateItem olditem;
    private readonly bool write;

    public ReplaceItemCommand(ObjBehaviour behaviour, DecorateItem newitem, DecorateItem olditem, object param, bool write)
        : base(behaviour, newitem, newitem != null ? newitem.itemroomname : null, newitem != null ? newitem.itemid : null, olditem, newitem)
    {
        this.olditem = olditem;
        this.write = write;
    }

    public override bool Recordable { get { return write; } }

    public DecorateItem OldItem { get { return olditem; } }

    public override void ExecuteCommand()
    {
        if (olditem != null && olditem != Decitem)
        {
            ItemCommands.TakeOut(olditem);
            // As DecorateItem.Replace does: a good takes the old one's place as it stood (turned,
            // scaled, facing); the replaceable kinds are laid anew.
            if (!(Decitem is IReplaceable))
            {
                Decitem.itemangle = olditem.itemangle;
                Decitem.itemscale = olditem.itemscale;
                Decitem.itemdir = olditem.itemdir;
                Decitem.isreplacemodle = true;
            }
        }
        Decitem.CreateItem(Decitem.itempath, true);
    }

    public override void UnExecuteCommand()
    {
        ItemCommands.TakeOut(Decitem);
        if (olditem != null && olditem != Decitem)
        {
            ItemCommands.PutBack(olditem);
        }
    }

    public override void ReExecuteCommand()
    {
        if (olditem != null && olditem != Decitem)
        {
            ItemCommands.TakeOut(olditem);
        }
        ItemCommands.PutBack(Decitem);
    }

    public override bool IsContinuedBy(Command next)
    {
        return false;
    }
}

/// <summary>
/// Removes an item from the plan, keeping it so undo can put it back.
/// </summary>
public class RemoveItemCommand : Command
{
    public RemoveItemCommand(ObjBehaviour behaviour, string roomid, string itemid, object undoparam, object redoparam)
        : base(behaviour, null, roomid, itemid, undoparam, redoparam)
    {
    }

    public override void ExecuteCommand()
    {
        Component();
        ItemCommands.TakeOut(Decitem);
    }

    public override void UnExecuteCommand()
    {
        ItemCommands.PutBack(Decitem);
    }

    public override void ReExecuteCommand()
    {
        ItemCommands.TakeOut(Decitem);
    }

    public override bool IsContinuedBy(Command next)
    {
        return false;
    }
}

/// <summary>
/// Copies an item. vpos is where the copy goes (Vector3.one * 100: at the last picked point, which
/// the first copy keeps here for the redo); the item's component makes the copy and stores its id
/// in undoparam.
/// </summary>
public class CopyItemCommand : Command
{
    public Vector3 vpos = Vector3.one * 100;

    public CopyItemCommand(ObjBehaviour behaviour, DecorateItem item, string roomid, string itemid, object undoparam, object redoparam)
        : base(behaviour, item, roomid, itemid, undoparam, redoparam)
    {
    }

    public override void ExecuteCommand()
    {
        var component = Component();
        if (component != null)
        {
            component.curcommand = this;
            component.ExeBehaviour(ObjBehaviour.Copy);
        }
    }

    /// <summary>
    /// Deletes the copy made.
    /// </summary>
    public override void UnExecuteCommand()
    {
        string copyid = undoparam as string;
        if (string.IsNullOrEmpty(copyid) || Common.CurPlan == null)
        {
            return;
        }
        DecorateItem copy = Common.CurPlan.decoratemanager.FindAItem(copyid);
        if (copy != null)
        {
            copy.decorateplan.DeleteAItem(copy, true);
        }
    }

    public override void ReExecuteCommand()
    {
        CommandManager.undoredo = 2;
        ExecuteCommand();
    }

    public override bool IsContinuedBy(Command next)
    {
        return false;
    }
}

/// <summary>
/// Groups the picked items (Group) or dissolves a group (UnGroup). Undo does the other, redo the
/// same again; a dissolved group's object is destroyed, so it is built again from its members as a
/// saved group is loaded, and saved in the plan's groups.
/// </summary>
public class GroupCommand : Command
{
    public GroupCommand(ObjBehaviour behaviour, DecorateItem item, string roomid, string itemid, object undoparam, object redoparam)
        : base(behaviour, item, roomid, itemid, undoparam, redoparam)
    {
    }

    public override void UnExecuteCommand()
    {
        Group(behaviour == ObjBehaviour.UnGroup);
    }

    public override void ReExecuteCommand()
    {
        Group(behaviour == ObjBehaviour.Group);
    }

    private void Group(bool on)
    {
        if (on)
        {
            Decitem.InitItem(null, Vector3.zero, false, Vector3.zero);
            DataManager.SaveGroupItem((GroupItem)Decitem);
        }
        else
        {
            ((GroupsItem)Component()).DetachGroup();
        }
    }
}

/// <summary>
/// Stands in for a behaviour that has nothing to undo (switching a light, mirroring a door): it
/// is never recorded, and running it only keeps the item's data up to date.
/// </summary>
public class EmptyCommand : Command
{
    public override bool Recordable { get { return false; } }

    public override void ExecuteCommand()
    {
        if (Decitem != null)
        {
            Decitem.SaveParam();
        }
    }

    public override void UnExecuteCommand()
    {
        ExecuteCommand();
    }

    public override void ReExecuteCommand()
    {
        ExecuteCommand();
    }
}

/// <summary>
/// Taking an item out of its plan and putting it back, for the item commands.
/// </summary>
internal static class ItemCommands
{
    /// <summary>
    /// The item leaves the plan's list and data; a model is hidden and kept to come back.
    /// </summary>
    public static void TakeOut(DecorateItem item)
    {
        if (item == null || item.decorateplan == null)
        {
            return;
        }
        if (!(item is TextureItem) && item.itemgameobj)
        {
            item.itemgameobj.SetActive(false);
            item.Recoverable = true;
        }
        item.decorateplan.RemoveFromPlan(item);
    }

    /// <summary>
    /// The item comes back into its plan: a kept model is shown again, a finish is applied again.
    /// </summary>
    public static void PutBack(DecorateItem item)
    {
        if (item == null)
        {
            return;
        }
        if (item is TextureItem || !item.itemgameobj)
        {
            item.Recoverable = false;
        }
        item.CreateItem(item.itempath, true);
    }
}
