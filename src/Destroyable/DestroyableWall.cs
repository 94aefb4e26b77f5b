/*
 * Steps a wall through up to six visual stages: each ExplodeByPlayer call hides the current
 * stage's objects and shows the next stage's. Start copies the six inspector lists into _levels,
 * so a call made before Start meets null lists.
 */
using System;
using System.Collections.Generic;
using Zenvolio.Framework.Events;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Destroyable
{
    public class DestroyableWall : MonoBehaviour
    {
        [SerializeField] private List<GameObject> _objects0;
        [SerializeField] private List<GameObject> _objects1;
        [SerializeField] private List<GameObject> _objects2;
        [SerializeField] private List<GameObject> _objects3;
        [SerializeField] private List<GameObject> _objects4;
        [SerializeField] private List<GameObject> _objects5;
        
        private List<GameObject>[] _levels = new List<GameObject>[6];

        private int _currentLvl;
        
        void Start()
        {
            _levels[0] = _objects0;
            _levels[1] = _objects1;
            _levels[2] = _objects2;
            _levels[3] = _objects3;
            _levels[4] = _objects4;
            _levels[5] = _objects5;
        }

        public void ExplodeByPlayer(Transform player)
        {
            if(!isActiveAndEnabled) return;
            if(_levels.Length <= _currentLvl) return;
            // An empty stage halts progress: the call returns without hiding anything or
            // advancing, so an empty list ends the sequence.
            if(_levels[_currentLvl].Count == 0) return;
            
            foreach (var item in _levels[_currentLvl])
            {
                if(item != null) item.SetActive(false);
            }
            
            // For example, at stage 0 a call hides _objects0, moves to 1 and shows _objects1. Once
            // stage 5 is hidden the index is 6, and every later call returns at the bounds check.
            _currentLvl++;
            if(_levels.Length <= _currentLvl) return;
            foreach (var item in _levels[_currentLvl])
            {
                if(item != null) item.SetActive(true);
            }
        }
    }
}
