using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Timers in seconds and in frames, ticked once a frame by FirstSetup. A callback may add or
/// remove entries while Update runs.
/// </summary>
public class Scheduler : Singleton<Scheduler>
{
    private class Entry
    {
        public Action Callback;
        public bool Loop;
        public bool IsFrame;
        public float Interval;
        public float Left;
        public bool Removed;
    }

    private List<Entry> _entries = new List<Entry>();

    public void AddTimer(float seconds, bool loop, Action action)
    {
        Add(seconds, loop, false, action);
    }

    public void AddFrame(int frames, bool loop, Action action)
    {
        Add(frames, loop, true, action);
    }

    public void RemoveTimer(Action action)
    {
        Remove(action, false);
    }

    public void RemoveFrame(Action action)
    {
        Remove(action, true);
    }

    public void Update()
    {
        // Entries added by a callback wait for the next Update; removed ones are skipped at once.
        var entries = _entries.ToArray();
        for (int i = 0; i < entries.Length; i++)
        {
            var entry = entries[i];
            if (entry.Removed)
                continue;
            entry.Left -= entry.IsFrame ? 1 : Time.deltaTime;
            if (entry.Left > 0)
                continue;
            if (entry.Loop)
                entry.Left += entry.Interval;
            else
            {
                entry.Removed = true;
                _entries.Remove(entry);
            }
            entry.Callback();
        }
    }

    private void Add(float interval, bool loop, bool isFrame, Action action)
    {
        _entries.Add(new Entry { Callback = action, Loop = loop, IsFrame = isFrame, Interval = interval, Left = interval });
    }

    private void Remove(Action action, bool isFrame)
    {
        for (int i = _entries.Count - 1; i >= 0; i--)
        {
            if (_entries[i].IsFrame == isFrame && _entries[i].Callback == action)
            {
                _entries[i].Removed = true;
                _entries.RemoveAt(i);
            }
        }
    }
}
