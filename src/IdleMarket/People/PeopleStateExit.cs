/*
 * Removes a person once it has left the market. Enter starts the view's exit walk. The first tick
 * after the view reports arrival returns the person to its car, if it came by car, and asks
 * PeopleSystem to delete it.
 */
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Model;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Zaltanix.IdleMarket.People
{
    class PeopleStateExit : PeopleStateBase
    {
        private PeopleSystem _peopleSystem;
        private bool readyToDelete;

        public PeopleStateExit(PeopleModel model, PeopleView view, MarketSystem market, PeopleSystem peopleSystem) : base(model, view, market)
        {
            _peopleSystem = peopleSystem;
        }

        public override void Enter()
        {
            readyToDelete = false;
            _view.ExitMarket();
        }

        public override void Tick(float deltaTime)
        {
            if (_view.hasArrivedToZone && readyToDelete == false)
            {
                if (_model.car != null)
                {
                    _model.car.OnePeopleReturned();
                }
                // Set before DeletePeople so that later ticks of this state neither return to the
                // car nor delete a second time.
                readyToDelete = true;
                _peopleSystem.DeletePeople(_model.id);
            }
        }
    }
}
