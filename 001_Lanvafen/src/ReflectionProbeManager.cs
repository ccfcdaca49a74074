using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One reflection probe per room of a house: created (or moved) to fill the room when the room
/// is rebuilt, re-rendered when what it reflects changes, and removed with the room.
/// </summary>
public class ReflectionProbeManager
{
    private readonly RoomsManager roomsManager;
    private readonly Dictionary<string, ReflectionProbe> probes = new Dictionary<string, ReflectionProbe>();

    public ReflectionProbeManager(RoomsManager roomsManager)
    {
        this.roomsManager = roomsManager;
    }

    /// <summary>
    /// Gives the room a probe that spans it (placed at its centre, half way up, sized to it) and
    /// renders it. An existing probe of the room is reused. The room's RefreshProbe then
    /// re-renders it.
    /// </summary>
    public void CreadeProbe(Room room)
    {
        if (room == null || string.IsNullOrEmpty(room.roomname))
        {
            return;
        }
        ReflectionProbe probe;
        if (!probes.TryGetValue(room.roomname, out probe) || !probe)
        {
            GameObject probeObject = new GameObject("ReflectionProbe_" + room.roomname);
            if (room.room)
            {
                probeObject.transform.SetParent(room.room.transform, false);
            }
            probe = probeObject.AddComponent<ReflectionProbe>();
            probe.boxProjection = true;
            probes[room.roomname] = probe;
        }
        probe.transform.position = new Vector3(room.roomcenter.x, room.roomsize.y / 2f, room.roomcenter.z);
        probe.size = new Vector3(Mathf.Max(room.roomsize.x, 0.1f), Mathf.Max(room.roomsize.y, 0.1f), Mathf.Max(room.roomsize.z, 0.1f));
        room.RefreshProbe = RefreshProbe;
        probe.RenderProbe();
    }

    /// <summary>
    /// Re-renders the probe of one room, or of every room when roomid is empty.
    /// </summary>
    public void RefreshProbe(string roomid)
    {
        if (string.IsNullOrEmpty(roomid))
        {
            // Every room of the house; rooms without a probe are skipped.
            foreach (Room room in roomsManager.Rooms)
            {
                if (!string.IsNullOrEmpty(room.roomname))
                {
                    RefreshProbe(room.roomname);
                }
            }
            return;
        }
        ReflectionProbe roomProbe;
        if (probes.TryGetValue(roomid, out roomProbe) && roomProbe)
        {
            roomProbe.RenderProbe();
        }
    }

    /// <summary>
    /// Removes the probe of a room; a room without one is left alone.
    /// </summary>
    public void DeleteProbe(string roomid)
    {
        if (string.IsNullOrEmpty(roomid))
        {
            return;
        }
        ReflectionProbe probe;
        if (probes.TryGetValue(roomid, out probe))
        {
            probes.Remove(roomid);
            if (probe)
            {
                Object.Destroy(probe.gameObject);
            }
        }
    }
}
