using System;
using System.Collections.Generic;

namespace GameFlowSystem
{
  internal abstract class ContextFactory
  {
    private ContextGroup mContextGroup;
    private List<uint> mContextUidList = new List<uint>();
    private Dictionary<uint, Context> mContextMap = new Dictionary<uint, Context>();

    public ContextFactory(ContextGroup aContextGroup)
    {
      if (aContextGroup == null)
      {
        throw new ArgumentNullException("aContextGroup");
      }

      mContextGroup = aContextGroup;
    }

    /// <summary>
    /// Uids are only recorded here. Contexts are created lazily by GetContext or all at once by
    /// CreateAllContexts.
    /// </summary>
    public void RegisterContextUid(uint aContextUid)
    {
      if (mContextUidList.Contains(aContextUid))
      {
        throw new ArgumentException("Context was already registered.", "aContextUid");
      }

      mContextUidList.Add(aContextUid);
    }

    /// <summary>
    /// Get the list of context uids registered in the context factory.
    /// </summary>
    /// <returns>List of context uids.</returns>
    public List<uint> GetContextUidList()
    {
      return mContextUidList;
    }

    public ContextGroup ContextGroup
    {
      get
      {
        return mContextGroup;
      }
    }

    protected abstract Context CreateContext(uint aContextUid);

    /// <summary>
    /// Creates every registered context that wasn't already created. Contexts created earlier by
    /// GetContext are kept.
    /// </summary>
    public TaskHandle CreateAllContexts()
    {
      foreach (uint lContextUid in mContextUidList)
      {
        CreateContextIfNecessary(lContextUid);
      }

      return mContextGroup.Domain.DoneTaskHandle;
    }

    /// <summary>
    /// Gets the context with the specified uid. If the context
    /// wasn't already created, it will be created.
    /// </summary>
    /// <param name="aContextUid">The context uid.</param>
    public Context GetContext(uint aContextUid)
    {
      CreateContextIfNecessary(aContextUid);
      return mContextMap[aContextUid];
    }

    // Create the specified context if it wasn't already created.
    private void CreateContextIfNecessary(uint aContextUid)
    {
      if (!mContextUidList.Contains(aContextUid))
      {
        throw new ArgumentException("Context uid was not registered. Did you call RegisterContextUid() ?", "aContextUid");
      }

      if (!mContextMap.ContainsKey(aContextUid))
      {
        AddContext(aContextUid, CreateContext(aContextUid));
      }
    }

    private void AddContext(uint aContextUid, Context aContext)
    {
      if (aContext == null)
      {
        throw new InvalidOperationException("Derived class returned a null context.");
      }

      // A context can join only one group. Group and uid are set here, after the map entry is
      // added.
      if (aContext.ContextGroup != null)
      {
        throw new ArgumentException("Context already belongs to a group.", "aContext");
      }

      mContextMap[aContextUid] = aContext;

      aContext.mContextGroup = mContextGroup;
      aContext.mContextUid = aContextUid;
    }
  }
}
