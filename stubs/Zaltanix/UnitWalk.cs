// Stand-in for the maker's framework (Zaltanix.UnitWalk): the walk points and a man walking straight paths frame by frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Zaltanix.UnitWalk
{
    public class UnitWalkSystem : MonoBehaviour
    {
        public Transform busStop;
        public Transform marketEntry;
        public Transform outOfMap;
        public Transform vipCar;
        public Transform undergroundParking;
        public Transform[] parkingSlots;
    }

    public class Man : MonoBehaviour
    {
        [Inject]
        private UnitWalkSystem _walkSystem;
        [SerializeField]
        private GameObject[] _visuals;

        private List<Vector3> _path;
        private int _nextPoint;
        private Action<Man> _onFinished;

        public float MovementSpeed { get; set; }
        public bool HasFinishedPath { get; private set; } = true;

        public void Initialize()
        {
            StopWalking();
        }

        public void RandomizeVisuals()
        {
            if (_visuals == null || _visuals.Length == 0)
            {
                return;
            }
            int chosen = UnityEngine.Random.Range(0, _visuals.Length);
            for (int i = 0; i < _visuals.Length; i++)
            {
                _visuals[i].SetActive(i == chosen);
            }
        }

        public void StopWalking()
        {
            _path = null;
            _onFinished = null;
            HasFinishedPath = true;
        }

        public void CalculatePath(Vector3 from, Vector3 to, Action<List<Vector3>> onCompleted)
        {
            onCompleted(new List<Vector3> { to });
        }

        public void MoveThrough(List<Vector3> path, Action<Man> onFinished)
        {
            _path = new List<Vector3>(path);
            _nextPoint = 0;
            _onFinished = onFinished;
            HasFinishedPath = false;
            if (_path.Count == 0)
            {
                Finish();
            }
        }

        public void WalkFromBusStopToMarket(Action<Man> onFinished) => WalkThrough(onFinished, _walkSystem.busStop, _walkSystem.marketEntry);
        public void WalkFromParkingToMarketEntry(int slot, Action<Man> onFinished) => WalkThrough(onFinished, _walkSystem.parkingSlots[slot], _walkSystem.marketEntry);
        public void WalkFromUndergroundParkingToMarketEntry(Action<Man> onFinished) => WalkThrough(onFinished, _walkSystem.undergroundParking, _walkSystem.marketEntry);
        public void WalkToCarInParking(int slot, Action<Man> onFinished) => WalkThrough(onFinished, _walkSystem.parkingSlots[slot]);
        public void WalkToCarInUndergroundParking(Action<Man> onFinished) => WalkThrough(onFinished, _walkSystem.undergroundParking);
        public void WalkToVIPCar(Action<Man> onFinished) => WalkThrough(onFinished, _walkSystem.vipCar);
        public void WalkOutOfMap(Action<Man> onFinished) => WalkThrough(onFinished, _walkSystem.outOfMap);

        private void WalkThrough(Action<Man> onFinished, params Transform[] points)
        {
            List<Vector3> path = new List<Vector3>();
            foreach (Transform point in points)
            {
                path.Add(point.position);
            }
            MoveThrough(path, onFinished);
        }

        private void Update()
        {
            float step = MovementSpeed * Time.deltaTime;
            while (_path != null)
            {
                Vector3 target = _path[_nextPoint];
                float distance = Vector3.Distance(transform.position, target);
                transform.position = Vector3.MoveTowards(transform.position, target, step);
                if (distance > step)
                {
                    return;
                }
                step -= distance;
                if (++_nextPoint >= _path.Count)
                {
                    Finish();
                    return;
                }
            }
        }

        private void Finish()
        {
            Action<Man> onFinished = _onFinished;
            StopWalking();
            onFinished?.Invoke(this);
        }
    }
}
