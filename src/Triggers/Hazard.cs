using UnityEngine;
using Zenvolio.Framework.Events;

namespace Triggers
{
    /// <summary>
    /// Kills the hero on contact.
    /// </summary>
    public class Hazard : MonoBehaviour
    {
        private void OnTriggerEnter(Collider other)
        {
            if (other.GetComponentInParent<Player>() == null) return;
            Events.OnDie.Call();
        }
    }
}
