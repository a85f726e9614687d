/*
 * Opens the door whenever any collider enters its trigger, and closes it once the open duration
 * has passed since the latest opening, by setting the animator's IsOpen flag.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

namespace Zaltanix.IdleMarket.Parking
{
    public class AutomaticDoor : MonoBehaviour {

        [SerializeField] float _openDuration = 2f;
        [SerializeField] Animator _animator;

        float _lastOpenTime;

        public bool IsOpen {get; private set;}


        public void Open() {
            IsOpen = true;
            _lastOpenTime = Time.time;
            _animator.SetBool("IsOpen", true);
        }

        public void Close() {
            IsOpen = false;
            _animator.SetBool("IsOpen", false);
        }


        private void Update() {
            if(!IsOpen) return;
            // Every trigger entry calls Open again and restarts the timer, so the door stays open
            // while arrivals keep coming.
            if(Time.time >= _lastOpenTime + _openDuration) {
                Close();
            }
        }

        private void OnTriggerEnter(Collider other) {
            Open();
        }
    }
}
