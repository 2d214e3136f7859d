// Stand-in for the Java sound plug-in com.plugins.unity.vibrator.AudioCenter: loadSound gives
// each file an id; playSound and unloadSound print.
using System.Collections.Generic;
using UnityEngine;

namespace Android
{
    [JavaClass("com.plugins.unity.vibrator.AudioCenter")]
    public class AudioCenter
    {
        int _nextId = 1;
        readonly Dictionary<int, string> _files = new Dictionary<int, string>();

        public AudioCenter(int maxStreams, object activity) { }

        public int loadSound(string file)
        {
            int id = _nextId++;
            _files[id] = file;
            Engine.Print("[sound] load " + file + " " + id);
            return id;
        }

        public void playSound(int soundId, float volume) { Engine.Print("[sound] play " + Name(soundId)); }
        public void playSound(int soundId, float volume, int priority) { Engine.Print("[sound] play " + Name(soundId)); }
        public void unloadSound(int soundId) { Engine.Print("[sound] unload " + Name(soundId)); }

        string Name(int soundId) { return _files.TryGetValue(soundId, out var file) ? file : soundId.ToString(); }
    }
}
