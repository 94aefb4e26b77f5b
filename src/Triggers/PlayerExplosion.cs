using System.Collections;
using System.Collections.Generic;
using Destroyable;
using UnityEngine;

namespace Triggers
{
    /// <summary>
    /// The hero's blast: its trigger is on for a moment after ActivateTrigger, and each wall it
    /// reaches breaks one stage, once per explosion.
    /// </summary>
    public class PlayerExplosion : MonoBehaviour
    {
        [SerializeField] private Collider _trigger;
        [SerializeField] private float _activeSeconds = 0.1f;

        private readonly HashSet<DestroyableWall> _hitWalls = new HashSet<DestroyableWall>();

        public void ActivateTrigger()
        {
            _hitWalls.Clear();
            _trigger.enabled = true;
            StartCoroutine(DeactivateTrigger());
        }

        private IEnumerator DeactivateTrigger()
        {
            yield return new WaitForSeconds(_activeSeconds);
            _trigger.enabled = false;
        }

        private void OnTriggerEnter(Collider other)
        {
            var wall = other.GetComponentInParent<DestroyableWall>();
            if (!_trigger.enabled || wall == null || !_hitWalls.Add(wall)) return;
            wall.ExplodeByPlayer(transform);
        }
    }
}
