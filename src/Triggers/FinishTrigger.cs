using UnityEngine;
using Zenvolio.Framework.Events;

namespace Triggers
{
    /// <summary>
    /// Ends the run when the hero reaches it.
    /// </summary>
    public class FinishTrigger : MonoBehaviour
    {
        private void OnTriggerEnter(Collider other)
        {
            if (other.GetComponentInParent<Player>() == null) return;
            Events.OnFinished.Call();
        }
    }
}
