// Stand-in for the maker's framework (Zaltanix.Core colour library): named colours read from Resources/Colors.json.
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using UnityEngine;

namespace Zaltanix.Core.Game.Utils
{
    public interface IColorLibrary
    {
        Color GetAssociatedColor(string name);
    }

    public class ColorLibrary : IColorLibrary
    {
        private Dictionary<string, string> _colors;

        public Color GetAssociatedColor(string name)
        {
            if (_colors == null)
            {
                TextAsset file = Resources.Load<TextAsset>("Colors");
                _colors = file != null ? JsonConvert.DeserializeObject<Dictionary<string, string>>(file.text) : new Dictionary<string, string>();
            }
            if (name == null || !_colors.TryGetValue(name, out string hex))
            {
                Debug.LogWarning("Unknown colour: " + name);
                return Color.white;
            }
            hex = hex.TrimStart('#');
            return new Color(Channel(hex, 0), Channel(hex, 1), Channel(hex, 2), hex.Length >= 8 ? Channel(hex, 3) : 1f);
        }

        private static float Channel(string hex, int index)
        {
            return int.Parse(hex.Substring(index * 2, 2), NumberStyles.HexNumber) / 255f;
        }
    }
}
