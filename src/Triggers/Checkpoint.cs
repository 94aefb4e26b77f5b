using UnityEngine;
using Zenvolio.Framework.Events;

namespace Triggers
{
    /// <summary>
    /// Respawn point; its id is its index in Game's respawn points, and Game decides what entering
    /// it is worth.
    /// </summary>
    public class Checkpoint : MonoBehaviour
    {
        [SerializeField] private int _id;
        [SerializeField] private Transform _point;

        public Transform Point => _point;

        private void OnTriggerEnter(Collider other)
        {
            if (other.GetComponentInParent<Player>() == null) return;
            Events.OnCheckpointTrigger.Call(_id);
        }
    }
}
