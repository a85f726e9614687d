/*
 * Creates VIP people and tracks which ids belong to them. CreatePerson builds a PeopleModel tied
 * to the VIP car and rolls a gems or money reward. It then takes a PeopleVIPView from the gameplay
 * pool and wraps model and view in an initialized PeopleController. Finally it places the view at
 * the car and sends it toward the market exit, with GoToVIPPath to run next. RemovePerson drops an
 * id from the registry, and ExitMarket passes the exit on to PeopleSystem.
 */
using System.Collections.Generic;
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.People;
using Zaltanix.IdleMarket.Pool;
using Zaltanix.IdleMarket.PremiumResearch;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.VIP
{
    public class VIPSystem : MonoBehaviour
    {
        [Inject(Id = "gameplay")] private GameObjectPool _gameplayPool;
        [Inject] private MarketSystem _marketSystem;
        [Inject] private PeopleSystem _peopleSystem;
        [Inject] private PremiumResearchRuntimeModel _researchRuntimeModel;

        [SerializeField] private CarController _vipCar;

        public float gemsChance = 0.3f;
        public int rewardGems = 5;
        public double rewardMoney = 500;

        private readonly Dictionary<int, PeopleController> _vipPeople = new Dictionary<int, PeopleController>();

        public PeopleController CreatePerson(int id)
        {
            var model = new PeopleModel() { id = id, isVIP = true, car = _vipCar };
            // A roll below gemsChance gives gems, so with the default 0.3 about three VIPs in ten
            // bring gems.
            if (Random.Range(0f, 1f) < gemsChance)
            {
                model.reward = PeopleModel.RewardType.Gems;
                model.rewardVIPGems = rewardGems;
            }
            else
            {
                model.reward = PeopleModel.RewardType.Money;
                model.rewardVIPMoneyMultiplier = _researchRuntimeModel.rewardVipMultiplier;
                // With the default rewardMoney of 500 and a research multiplier of 2, the VIP
                // starts out carrying 1000.
                model.accumulatedCash = rewardMoney * model.rewardVIPMoneyMultiplier;
            }

            var view = _gameplayPool.getObject("PeopleVIPView").GetComponent<PeopleVIPView>();
            var controller = new PeopleController(_marketSystem, model, view, _peopleSystem, this);
            controller.Initialize();
            // Dictionary.Add throws for an id that is already registered, so an id can be created
            // again only after RemovePerson.
            _vipPeople.Add(id, controller);
            view.SpawnAt(_vipCar.transform.position);
            view.GoToMarketExit(controller.GoToVIPPath);
            return controller;
        }

        public bool IsVIPPerson(int id)
        {
            return _vipPeople.ContainsKey(id);
        }

        public void RemovePerson(int id)
        {
            _vipPeople.Remove(id);
        }

        public void ExitMarket(int id)
        {
            _peopleSystem.ExitMarket(id);
        }
    }
}
