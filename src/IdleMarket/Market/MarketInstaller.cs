/*
 * Zenject installer for the market scene that loads the data first. Static data comes from the
 * StaticData resource. Player data comes from the save file when it exists, and from the NewPlayer
 * resource otherwise. The game quest group is built from both and registered in a warehouse. Then
 * the models, the scene components set in the inspector and every system are bound as single
 * instances, so all injected consumers share them.
 */
using System.IO;
using Newtonsoft.Json;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Audio;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Core.Game.Utils;
using Zaltanix.IdleMarket.Boosters;
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.PathFinding;
using Zaltanix.IdleMarket.People;
using Zaltanix.IdleMarket.Pool;
using Zaltanix.IdleMarket.PremiumResearch;
using Zaltanix.IdleMarket.Quests;
using Zaltanix.IdleMarket.Saves;
using Zaltanix.IdleMarket.Toilets;
using Zaltanix.IdleMarket.UI;
using Zaltanix.IdleMarket.VIP;
using Zaltanix.Messaging;
using Zaltanix.UnitWalk;
using zaltanix.corebase;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.controllers;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.Market
{
    public class MarketInstaller : MonoInstaller
    {
        [SerializeField] private MarketSystem _marketSystem;
        [SerializeField] private GameObjectPool _gameplayPool;
        [SerializeField] private UnitWalkSystem _unitWalkSystem;
        [SerializeField] private VIPSystem _vipSystem;

        public override void InstallBindings()
        {
            // Both models are created right away here, so they exist before the container builds
            // any injected type.
            var staticModel = JsonConvert.DeserializeObject<MarketGameStaticModel>(Resources.Load<TextAsset>("StaticData").text);
            // Reads SaveSystem.FilePath, the same path SaveSystem.Save writes, so a saved game is
            // loaded on the next run.
            var dynamicModel = JsonConvert.DeserializeObject<MarketGameDynamicModel>(File.Exists(SaveSystem.FilePath) ? File.ReadAllText(SaveSystem.FilePath) : Resources.Load<TextAsset>("NewPlayer").text);
            var questGroups = new Warehouse<QuestGroup>();
            // Joins the static quest group, looked up by id, with the saved questGroup state.
            questGroups.Register(QuestConstants.GAME_QUEST_GROUP, new QuestGroup(staticModel.GetQuestGroup(QuestConstants.GAME_QUEST_GROUP), dynamicModel.questGroup));

            Container.Bind<MarketGameStaticModel>().FromInstance(staticModel).AsSingle();
            // The same static instance is bound both under its own type and under
            // IGameStaticModel.
            Container.Bind<IGameStaticModel>().FromInstance(staticModel).AsSingle();
            // Bound with id localplayer, so MarketSystem and SaveSystem must inject it with that
            // id.
            Container.Bind<MarketGameDynamicModel>().WithId("localplayer").FromInstance(dynamicModel).AsSingle();
            Container.Bind<IWarehouse<QuestGroup>>().FromInstance(questGroups).AsSingle();
            Container.Bind<IWarehouse<Quest>>().To<Warehouse<Quest>>().AsSingle();

            // These scene objects come from serialized fields and are bound as they are, not built
            // by the container.
            Container.Bind<MarketSystem>().FromInstance(_marketSystem).AsSingle();
            Container.Bind<GameObjectPool>().WithId("gameplay").FromInstance(_gameplayPool).AsSingle();
            Container.Bind<UnitWalkSystem>().FromInstance(_unitWalkSystem).AsSingle();
            Container.Bind<VIPSystem>().FromInstance(_vipSystem).AsSingle();

            // The container builds each of these when first resolved and shares it after that.
            Container.Bind<PeopleSystem>().AsSingle();
            Container.Bind<ToiletSystem>().AsSingle();
            Container.Bind<PathFindingSystem>().AsSingle();
            Container.Bind<QuestController>().AsSingle();
            Container.Bind<PremiumResearchController>().AsSingle();
            Container.Bind<PremiumResearchRuntimeModel>().AsSingle();
            Container.Bind<BoostersSystem>().AsSingle();
            Container.Bind<SaveSystem>().AsSingle();
            Container.Bind<UISystem>().AsSingle();
            Container.Bind<AudioSystem>().AsSingle();
            Container.Bind<IMessageBus>().To<MessageBus>().AsSingle();
            Container.Bind<IAssetProvider>().To<AssetProvider>().AsSingle();
            Container.Bind<IColorLibrary>().To<ColorLibrary>().AsSingle();
            Container.Bind<CallFactory>().AsSingle();
            Container.Bind<ServerTimeController>().AsSingle();
        }
    }
}
