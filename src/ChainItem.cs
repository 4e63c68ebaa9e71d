using System;
using System.Collections;

/// <summary>
/// One step of an HttpRequestChain: func builds the request coroutine from the two callbacks.
/// </summary>
public class ChainItem
{
    public Func<Action, Action, IEnumerator> func;
    public Action onSuccess;
    public Action onFail;
}
