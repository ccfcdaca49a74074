using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the built-in animation of an item's model (doors, windows, furniture with moving parts).
/// The item gives the animated object (animob) and is told when a play ends (PlayEnd).
/// animcalltype says what starts it (a call from the item's switch, or walking into the item's
/// trigger); animmode how it plays: once, looping, or ping-pong, where each call plays the clip
/// the other way (open, then close).
/// </summary>
public class AnimationManager
{
    protected readonly IAnimationbility target;
    protected readonly MonoBehaviour owner;
    public readonly animcalltype calltype;
    public readonly animmode amode;

    /// <summary>
    /// True while a ping-pong animation stands at its end (the door is open), so the next call
    /// plays it backwards.
    /// </summary>
    public bool reverse;

    /// <summary>
    /// Fitting parts that animate with the item (DoorFittings adds and removes them).
    /// </summary>
    protected readonly List<GameObject> animobs = new List<GameObject>();

    private Coroutine pending;
    private AnimationTrigger trigger;

    public AnimationManager(IAnimationbility target, animcalltype calltype, animmode mode)
    {
        this.target = target;
        owner = target as MonoBehaviour;
        this.calltype = calltype;
        amode = mode;
        if (calltype == animcalltype.entrigger && owner != null)
        {
            trigger = owner.gameObject.GetComponent<AnimationTrigger>();
            if (trigger == null)
            {
                trigger = owner.gameObject.AddComponent<AnimationTrigger>();
            }
            trigger.onEnter = PlayAnimation3;
        }
        if (calltype == animcalltype.auto)
        {
            PlayAnimation3();
        }
    }

    /// <summary>
    /// The animations this manager drives: the one on the animated object (or the first below it).
    /// </summary>
    protected virtual List<Animation> Animations()
    {
        var list = new List<Animation>();
        GameObject ob = target == null ? null : target.animob;
        if (ob == null)
        {
            return list;
        }
        Animation anim = ob.GetComponent<Animation>();
        if (anim == null)
        {
            anim = ob.GetComponentInChildren<Animation>();
        }
        if (anim != null)
        {
            list.Add(anim);
        }
        AddFittings(list);
        return list;
    }

    /// <summary>
    /// Adds the animations of the registered fitting parts that are not in the list yet.
    /// </summary>
    protected void AddFittings(List<Animation> list)
    {
        animobs.RemoveAll(m => m == null);
        foreach (GameObject part in animobs)
        {
            Animation anim = part.GetComponent<Animation>();
            if (anim != null && !list.Contains(anim))
            {
                list.Add(anim);
            }
        }
    }

    /// <summary>
    /// A fitting part (with its own Animation) now moves with the item.
    /// </summary>
    public void AddAnimobj(GameObject part)
    {
        if (part != null && !animobs.Contains(part))
        {
            animobs.Add(part);
        }
    }

    /// <summary>
    /// A fitting part was taken off the item.
    /// </summary>
    public void DelAnimobj(GameObject part)
    {
        animobs.Remove(part);
    }

    /// <summary>
    /// Plays the item's animation by its mode: ping-pong runs the default clip forwards or
    /// backwards in turn; once and loop play it forwards. The item's PlayEnd runs when the clip is
    /// over (never for a loop).
    /// </summary>
    public virtual void PlayAnimation3()
    {
        float length = 0;
        foreach (Animation anim in Animations())
        {
            length = Mathf.Max(length, PlayClip(anim, anim.clip));
        }
        if (amode == animmode.pingpang)
        {
            reverse = !reverse;
        }
        ScheduleEnd(length);
    }

    /// <summary>
    /// Plays the clip of that name on the object's animation (e.g. the two "boom" clips), forwards.
    /// </summary>
    public void PlayAClip(GameObject ob, string clipName)
    {
        if (ob == null)
        {
            return;
        }
        Animation anim = ob.GetComponentInChildren<Animation>();
        if (anim == null)
        {
            return;
        }
        AnimationClip clip = anim.GetClip(clipName);
        if (clip == null)
        {
            return;
        }
        AnimationState state = anim[clipName];
        state.speed = 1;
        state.time = 0;
        state.wrapMode = WrapMode.Once;
        anim.Play(clipName);
        ScheduleEnd(clip.length);
    }

    /// <summary>
    /// Stops the animations and forgets the pending end; the item is going away.
    /// </summary>
    public void Remove()
    {
        if (pending != null && owner != null)
        {
            owner.StopCoroutine(pending);
        }
        pending = null;
        foreach (Animation anim in Animations())
        {
            anim.Stop();
        }
        if (trigger != null)
        {
            trigger.onEnter = null;
            Object.Destroy(trigger);
            trigger = null;
        }
    }

    /// <summary>
    /// Plays one clip on one animation in the manager's direction; returns its length.
    /// </summary>
    protected float PlayClip(Animation anim, AnimationClip clip)
    {
        if (anim == null || clip == null)
        {
            return 0;
        }
        string name = clip.name;
        if (anim[name] == null)
        {
            anim.AddClip(clip, name);
        }
        AnimationState state = anim[name];
        bool backwards = amode == animmode.pingpang && reverse;
        state.wrapMode = amode == animmode.loop ? WrapMode.Loop : WrapMode.ClampForever;
        anim.Play(name);
        state.speed = backwards ? -1 : 1;
        state.time = backwards ? state.length : 0;
        return state.length;
    }

    private void ScheduleEnd(float length)
    {
        if (amode == animmode.loop || owner == null || !owner.isActiveAndEnabled)
        {
            return;
        }
        if (pending != null)
        {
            owner.StopCoroutine(pending);
        }
        pending = owner.StartCoroutine(EndAfter(length));
    }

    private IEnumerator EndAfter(float length)
    {
        yield return new WaitForSeconds(length);
        pending = null;
        if (owner != null)
        {
            target.PlayEnd();
        }
    }
}

/// <summary>
/// Starts an item's animation when something walks into the item's trigger.
/// </summary>
public class AnimationTrigger : MonoBehaviour
{
    public System.Action onEnter;

    private void OnTriggerEnter(Collider other)
    {
        onEnter?.Invoke();
    }
}
