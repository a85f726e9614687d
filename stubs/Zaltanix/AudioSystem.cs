// Stand-in for the maker's framework (Zaltanix.Core audio): finds clips by category and name.
using UnityEngine;

namespace Zaltanix.Core.Game.Audio
{
    public class AudioSystem
    {
        public enum ECategory { Sfx }

        public AudioClip FindClip(string name, ECategory category)
        {
            return Resources.Load<AudioClip>($"Audio/{category}/{name}");
        }
    }
}
