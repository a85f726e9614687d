/*
 * Walks a VIP person along a fixed list of market points and pays out money rewards along the way.
 * Enter picks the gems path when rewardVIPGems is positive and the money path otherwise, and
 * splits accumulatedCash evenly over the money points. Each arrival seen by Tick pays one share
 * (money path only). A coroutine on the view then waits half a second and heads to the next point,
 * or, after the last point, tells VIPSystem the person leaves.
 */
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.VIP;
using System.Collections;
using UnityEngine;

namespace Zaltanix.IdleMarket.People
{
    class PeopleStateMoveVIP : PeopleStateBase
    {
        private VIPSystem _vipSystem;
        private float waitingTime;
        private int actualPoint;
        private Transform[] points;
        /// <summary>
        /// Set on arrival and cleared after the half-second wait, so one arrival triggers one
        /// payment and one coroutine even though TargetReached stays true for several ticks.
        /// </summary>
        private bool fxShow;
        private PeopleVIPView _vipView
        {
            get
            {
                return _view as PeopleVIPView;
            }
        }
        private double _totalMoneyPerPoint ;

        public PeopleStateMoveVIP(PeopleModel model, PeopleView view, MarketSystem market, VIPSystem vipSystem) : base (model, view, market)
        {
            _vipSystem = vipSystem;
        }
        
        public override void Enter()
        {
            actualPoint = 0;
            if (_model.rewardVIPGems > 0)
            {
                points = _marketSystem.GetVIPGemsPathPoints(); 
            }
            else
            {
                points = _marketSystem.GetVIPMoneyPathPoints(); 
                // For example, 100 cash over 4 points pays 25 at each arrival, 100 in total. With
                // zero points the double division does not throw, and the empty-path branch below
                // pays the full amount instead.
                _totalMoneyPerPoint = _model.accumulatedCash /points.Length;
            }

            fxShow = false;
            // An empty path cannot start, so the VIP is paid all the cash at once and leaves right
            // away.
            if(!GoToNextPoint())
            {
                Debug.LogError("No points defined in market for VIP path!");
                _marketSystem.AddMoneyAmount(_model.accumulatedCash);
                _vipSystem.ExitMarket(_model.id);
            }
            waitingTime = 0;
        }

        public override void Exit()
        {
            _view.CancelPersonAnimation();
        }
        
        public override void Tick(float deltaTime)
        {
            if (_view.TargetReached && !fxShow)
            {
                fxShow = true;
                if (_model.rewardVIPGems <= 0)
                {
                    _marketSystem.AddMoneyAmount(_totalMoneyPerPoint);
                }
                _view.StartCoroutine(WaitAndGoNextPoint());
            }
        }

        private IEnumerator WaitAndGoNextPoint()
        {
            yield return new WaitForSeconds(0.5f);

            if (!GoToNextPoint())
            {
                _vipSystem.ExitMarket(_model.id);
            }

            fxShow = false;
        } 

        /// <summary>
        /// actualPoint advances after each target, so this returns false once every point has been
        /// given.
        /// </summary>
        protected bool GoToNextPoint()
        {
            if (actualPoint < points.Length)
            {
                _model.targetPosition = points[actualPoint].position;
                _view.MoveToTargetPosition();
                actualPoint++;
                return true;
            }

            return false;
        }
    }
}
