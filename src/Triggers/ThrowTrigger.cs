using UnityEngine;
using Zenvolio.Framework.Events;

namespace Triggers
{
    /// <summary>
    /// Flings the hero to the target on contact.
    /// </summary>
    public class ThrowTrigger : MonoBehaviour
    {
        [SerializeField] private Transform _target;

        private void OnTriggerEnter(Collider other)
        {
            if (other.GetComponentInParent<Player>() == null) return;
            Events.OnTrowPlayer.Call(_target);
        }
    }
}
