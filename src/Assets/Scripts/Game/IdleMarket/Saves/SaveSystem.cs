using System;
using System.IO;
using Newtonsoft.Json;
using Zaltanix.IdleMarket.Model;
using Zenject;

namespace Zaltanix.IdleMarket.Saves
{
    public class SaveSystem
    {
        [Inject(Id = "localplayer")] private MarketGameDynamicModel _dynamicModel;

        public string FilePath = Path.Combine(AppContext.BaseDirectory, "localplayer.json");

        public void Save(bool immediate)
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(_dynamicModel, Formatting.Indented));
        }
    }
}
