using GameFlowSystem;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Context base class used to wait for asyncOperation to complete.
/// </summary>
public class BaseAsyncLoadingContext : Context
{
    #region Constructors
    /// <summary>
    /// AsyncLoadings is filled by callers, and this context waits for those operations.
    /// </summary>
    public BaseAsyncLoadingContext(Domain domain)
        : base(domain)
	{
    }
    #endregion

    #region Public
    public List<AsyncOperation> AsyncLoadings = new List<AsyncOperation>();
    #endregion // Public
}
