/*
 * Brings the person to an employee's spot and tells that employee once that the customer has
 * arrived. If the view is already in place on Enter, as after a teleport, arrival is reported at
 * once and no move starts. Otherwise the first tick that sees the view arrive reports it.
 * targetEmployee must be set in the model before entering.
 */
using Zaltanix.IdleMarket.Market;
using UnityEngine;

namespace Zaltanix.IdleMarket.People
{
    class PeopleStateWayToEmployee : PeopleStateBase
    {
        private bool _informedZone;

        public PeopleStateWayToEmployee(PeopleModel model, PeopleView view, MarketSystem market) : base(model, view,
            market)
        {
        }

        public override void Enter()
        {
            _informedZone = false;
            if (_view.IsInTargetPosition)
            {
                Debug.Log(_view.VisualObject + " already arrived!");
                InformArrived();
                return;
            }

            _view.MoveToTargetPosition();
        }

        public override void Exit()
        {
            base.Exit();
        }

        public override void Tick(float deltaTime)
        {
            if (_view.TargetReached && !_informedZone)
            {
                InformArrived();
            }
        }

        private void InformArrived()
        {
            _model.targetEmployee.CustomerArrived();
            _informedZone = true;
        }
    }
}
