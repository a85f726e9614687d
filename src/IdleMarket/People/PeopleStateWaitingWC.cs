/*
 * Uses the same wandering and random waiting positions as the general waiting state, but with the
 * fixed maxTimeInWaitingWCZone limit and no extra allowance. On timeout it asks MarketSystem,
 * every tick until the status changes, to force the person out of the toilet waiting zone.
 */
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Model;
using UnityEngine;

namespace Zaltanix.IdleMarket.People
{
    class PeopleStateWaitingWC : PeopleStateBase
    {
        private float waitingTime;

        public PeopleStateWaitingWC(PeopleModel model, PeopleView view, MarketSystem market) : base(model, view,
            market)
        {
        }

        public override void Enter()
        {
            _model.targetPosition = _marketSystem.GetRandomWaitingPosition();
            _view.MoveToTargetPosition();
            waitingTime = 0;
        }

        public override void Exit()
        {
            // Leaving always clears the extra waiting time, so none of it carries into a later
            // stay in the general waiting zone.
            _model.extraTimeForNextWaitInZone = 0;

            _view.CancelPersonAnimation();
        }

        public override void Tick(float deltaTime)
        {
            waitingTime += deltaTime;
            if (waitingTime > MarketConfigurationStaticModel.maxTimeInWaitingWCZone)
            {
                _marketSystem.ForceExitWaitingWCZone(_model.id);
            }

            if (_view.TargetReached)
            {
                _model.targetPosition = _marketSystem.GetRandomWaitingPosition();
                _view.MoveToTargetPosition();
            }
        }
    }
}
