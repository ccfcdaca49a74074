/*
 * Undo/redo history built on two stacks of IStep: undo pops from history into forward, and redo
 * moves steps back. Non-keyframe steps are grouped with their neighbours, so one undo or redo may
 * run several steps. The public rollback flag is raised while steps replay, so that actions they
 * trigger do not record themselves.
 */
using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class UndoRedo {
    private Stack<IStep> _history = new Stack<IStep>();
    private Stack<IStep> _forward = new Stack<IStep>();
    public bool rollback = false;

    public UndoRedo() {
    }

    public void AddStep(IStep step) {
        // Skipped while replaying; otherwise a step's own action could push itself back onto the
        // history. A new step also discards everything redoable.
        if (rollback == false) {
            _history.Push(step);
            _forward.Clear();
        }
    }

    /// <summary>
    /// Undoes a single step, without the view cleanup, the rollback flag or the keyframe grouping
    /// of the parameterless overload.
    /// </summary>
    public void StepRollback(int num) {
        if (_history.Count == 0) {
            return;
        }

        var step = _history.Pop();
        step.Rollback();
        _forward.Push(step);
    }

    public void StepRollback() {
        rollback = true;
        ViewHelper.Close();
        DecorateMenuModel.curSelectRoomId = null;
        Singleton<WallManager>.Instance.CloseAB();
        Singleton<VertexManager>.Instance.CloseView();
        if (_history.Count == 0) {
            rollback = false;
            return;
        }
        IStep step = _history.Pop();
        step.Rollback();
        _forward.Push(step);
        // Keeps undoing while the next step down is not a keyframe: with A (keyframe), B (not) and
        // C on top, one call undoes C, then B, and stops at A.
        if (_history.Count > 0 && !_history.Peek().Keyframe()) {
            StepRollback();
        }
        rollback = false;
    }

    public void StepForward() {
        if (_forward.Count == 0) {
            return;
        }

        var step = _forward.Pop();
        bool wasRollback = rollback;
        rollback = true;
        try {
            step.Forward();
        } finally {
            rollback = wasRollback;
        }
        _history.Push(step);
        // Redo mirrors this: after that undo, forward holds B on top, so one call redoes B and,
        // because B is not a keyframe, C as well.
        if (!step.Keyframe()) {
            StepForward();
        }
    }

    public int ForwardCount() {
        return _forward.Count;
    }

    public int HistoryCount() {
        return _history.Count;
    }

    public void Clear() {
        _forward.Clear();
        _history.Clear();
    }
}

public class Step<T> : IStep {
    private T source;
    private T destination;
    private Action<T> forward;
    private Action<T> rollback;
    private bool keyframe;

    /// <summary>
    /// One action serves both directions: Forward applies it to destination and Rollback to source.
    /// </summary>
    public Step(T source, T destination, Action<T> action, bool keyframe = true) {
        this.source = source;
        this.destination = destination;
        this.forward = action;
        this.rollback = action;
        this.keyframe = keyframe;
    }
    public Step(T value, Action<T> action, Action<T> rollback, bool keyframe = true) {
        this.source = value;
        this.destination = value;
        this.forward = action;
        this.rollback = rollback;
        this.keyframe = keyframe;
    }
    public void Forward() {
        forward(destination);
    }

    public void Rollback() {
        rollback(source);
    }

    public bool Keyframe() {
        return keyframe;
    }
}
