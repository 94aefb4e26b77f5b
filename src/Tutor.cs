/*
 * Plays the intro cutscene as a sequence of clips, waiting each pair's own length, and ends it
 * when the sequence finishes or when a skip arrives.
 */
using System.Collections;
using System.Collections.Generic;
using Data;
using Zenvolio.Framework.Events;
using UnityEngine;

public class Tutor : MonoBehaviour
{
    [SerializeField] private List<SoundPair> _pairs;
    [SerializeField] private AudioSource _source;

    private Coroutine _coroutine;
    public void Init()
    {
        Events.OnStartCutscene.Call();
        Events.OnSkipCutscene += Skip;
        _coroutine = StartCoroutine(PlayTutor());
    }

    private void OnDestroy()
    {
        Events.OnSkipCutscene -= Skip;
    }

    private void Skip()
    {
        // Stopping the coroutine first keeps it from raising OnEndCutscene again after the skip
        // has already raised it.
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
        }
        Events.OnEndCutscene.Call();
    }

    private IEnumerator PlayTutor()
    {
        foreach (SoundPair s in _pairs)
        {
            _source.PlayOneShot(s.clip);
            yield return new WaitForSeconds(s.length);
        }
        Events.OnEndCutscene.Call();
    }
}
