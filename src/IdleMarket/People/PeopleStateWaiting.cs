/*
 * Makes a person wander the waiting zone and forces it out after a time limit. Each time the view
 * reaches its target, a new random waiting position is chosen. waitingTime grows by each frame's
 * delta until it passes maxTimeInWaitingZone plus the model's extra allowance.
 */
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Model;
using UnityEngine;

namespace Zaltanix.IdleMarket.People
{
    class PeopleStateWaiting : PeopleStateBase
    {
        private float waitingTime;

        public PeopleStateWaiting(PeopleModel model, PeopleView view, MarketSystem market) : base(model, view,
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
            if (_model.status != PeopleModel.eStatus.CHECKOUT)
            {
                _model.extraTimeForNextWaitInZone = 0;
            }

            _view.CancelPersonAnimation();
        }

        public override void Tick(float deltaTime)
        {
            waitingTime += deltaTime;
            // With a limit of 10 and 5 extra, the exit is forced once more than 15 seconds have
            // passed. The call repeats every tick until the market changes the status.
            if (waitingTime > MarketConfigurationStaticModel.maxTimeInWaitingZone + _model.extraTimeForNextWaitInZone)
            {
                _marketSystem.ForceExitWaitingZone(_model.id);
            }

            if (_view.TargetReached)
            {
               _model.targetPosition = _marketSystem.GetRandomWaitingPosition();
               _view.MoveToTargetPosition();
            }
        }
    }
}
