/*
 * Writes the whole localplayer dynamic model as indented JSON to localplayer.json under Unity's
 * persistent data path, the file MarketInstaller reads at startup.
 */
using System.IO;
using Newtonsoft.Json;
using Zaltanix.IdleMarket.Model;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.Saves
{
    public class SaveSystem
    {
        [Inject(Id = "localplayer")] private MarketGameDynamicModel _dynamicModel;

        public static string FilePath => Path.Combine(Application.persistentDataPath, "localplayer.json");

        public void Save(bool immediate)
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(_dynamicModel, Formatting.Indented));
        }
    }
}
