/*
 * Runs the listed requests one after another on Source, waiting for each coroutine to finish, then
 * removes this component and calls onDone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HttpRequestChain : MonoBehaviour
{
    public List<ChainItem> RequestChain;
    public MonoBehaviour Source;

    /// <summary>
    /// The index persists across calls, so a restarted chain continues after the last finished
    /// item.
    /// </summary>
    private int current;

    public IEnumerator StartChain(Action onDone, Action onFail)
    {
        while (current < RequestChain.Count)
        {
            yield return
                Source.StartCoroutine(RequestChain[current].func.Invoke(RequestChain[current].onSuccess,
                                                                        RequestChain[current].onFail));
            current++;
        }

        StopChain();
        if (onDone != null)
        {
            onDone();
        }
    }

    private void StopChain()
    {
        // Unity defers Destroy to the end of the frame, so onDone still runs afterwards.
        Destroy(this);
    }
}
