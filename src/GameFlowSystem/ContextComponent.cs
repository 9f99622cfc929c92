using System;
using System.Collections.Generic;
using UnityEngine;
 
namespace GameFlowSystem
{
  public class ContextComponent
  {
    /// <summary>
    /// Indexed by ContextStatusCategory. The load entry leaves firstAction at its default, which
    /// must be eLoad for the pair to be load/unload. For focus, Unfocus is first and Focus second,
    /// because the focus status starts at focused.
    /// </summary>
    private static readonly StatusCategoryActionPair[] msStatusCategoryActionPairArray = new StatusCategoryActionPair[]
    {
      new StatusCategoryActionPair { secondAction = ContextAction.eUnload },
      new StatusCategoryActionPair { firstAction = ContextAction.eEnter, secondAction = ContextAction.eLeave },
      new StatusCategoryActionPair { firstAction = ContextAction.eUnfocus, secondAction = ContextAction.eFocus }
    };

    /// <summary>
    /// Indexed by ContextStatusCategory. A run scope that intersects these flags forces the
    /// category's task pair to exist even with zero action tasks. Focus has no such flag, so only
    /// task counts can force it.
    /// </summary>
    private static readonly ContextRunScope[] msStatusCategoryRunScopeArray = new ContextRunScope[]
    {
      ContextRunScope.eRunWhenLoaded,
      ContextRunScope.eRunWhenEntered,
      0
    };

    /// <summary>
    /// Indexed by ContextAction. Status values step 0 -&gt; 1 on the first action of a pair and 2
    /// -&gt; 3 on the second. An action may only start from the value its partner's terminate step
    /// left behind.
    /// </summary>
    private static readonly ActionParams[] msStartActionParams = new ActionParams[]
    {
      new ActionParams(ContextStatusCategory.eLoadStatus, 0, 1),
      new ActionParams(ContextStatusCategory.eLoadStatus, 2, 3),
      new ActionParams(ContextStatusCategory.eEnterStatus, 0, 1),
      new ActionParams(ContextStatusCategory.eEnterStatus, 2, 3),
      new ActionParams(ContextStatusCategory.eFocusStatus, 0, 1),
      new ActionParams(ContextStatusCategory.eFocusStatus, 2, 3)
    };

    /// <summary>
    /// Terminate steps go 1 -&gt; 2 and 3 -&gt; 0, so a full cycle returns the category to 0. A
    /// second start before the matching terminate fails the expected-value check.
    /// </summary>
    private static readonly ActionParams[] msTerminateActionParams = new ActionParams[]
    {
      new ActionParams(ContextStatusCategory.eLoadStatus, 1, 2),
      new ActionParams(ContextStatusCategory.eLoadStatus, 3, 0),
      new ActionParams(ContextStatusCategory.eEnterStatus, 1, 2),
      new ActionParams(ContextStatusCategory.eEnterStatus, 3, 0),
      new ActionParams(ContextStatusCategory.eFocusStatus, 1, 2),
      new ActionParams(ContextStatusCategory.eFocusStatus, 3, 0)
    };

    /// <summary>
    /// The increment flag adds a run reference when the action starts, and the decrement flag
    /// releases one. Starting unload releases the reference taken when load finished, and starting
    /// leave releases the one taken when enter finished.
    /// </summary>
    private static readonly ActionRunScopeParams[] msStartActionRunScopeParams = new ActionRunScopeParams[]
    {
      new ActionRunScopeParams(ContextRunScope.eRunWhenLoading, 0),
      new ActionRunScopeParams(ContextRunScope.eRunWhenUnloading, ContextRunScope.eRunWhenLoaded),
      new ActionRunScopeParams(ContextRunScope.eRunWhenEntering, 0),
      new ActionRunScopeParams(ContextRunScope.eRunWhenLeaving, ContextRunScope.eRunWhenEntered),
      new ActionRunScopeParams(ContextRunScope.eRunWhenUnfocusing, 0),
      new ActionRunScopeParams(ContextRunScope.eRunWhenFocusing, 0)
    };

    /// <summary>
    /// Finishing load or enter takes the lasting "loaded"/"entered" reference and releases the
    /// transient "loading"/"entering" one. The transient references taken by unload, leave, unfocus
    /// and focus are released when those actions finish.
    /// </summary>
    private static readonly ActionRunScopeParams[] msTerminateActionRunScopeParams = new ActionRunScopeParams[]
    {
      new ActionRunScopeParams(ContextRunScope.eRunWhenLoaded, ContextRunScope.eRunWhenLoading),
      new ActionRunScopeParams(0, ContextRunScope.eRunWhenUnloading),
      new ActionRunScopeParams(ContextRunScope.eRunWhenEntered, ContextRunScope.eRunWhenEntering),
      new ActionRunScopeParams(0, ContextRunScope.eRunWhenLeaving),
      new ActionRunScopeParams(0, ContextRunScope.eRunWhenUnfocusing),
      new ActionRunScopeParams(0, ContextRunScope.eRunWhenFocusing)
    };

    private Context mContext;
    private ContextRunScope mRunScope;
    /// <summary>
    /// These three arrays are indexed by casting the enums, which assumes their values run
    /// 0..Length-1.
    /// </summary>
    private uint[] mActionTaskCountArray = new uint[Enum.GetValues(typeof(ContextAction)).Length];
    private uint[] mContextStatusValueArray = new uint[Enum.GetValues(typeof(ContextStatusCategory)).Length];
    private ActionTasks[] mActionTasksArray = new ActionTasks[Enum.GetValues(typeof(ContextAction)).Length];
    private List<TaskDependency>[] mActionTaskDependencyArray = new List<TaskDependency>[Enum.GetValues(typeof(ContextAction)).Length];
    private RunnableProxy mRunnableProxy;
    /// <summary>
    /// Counts the run-scope flags that are currently active. The proxy runs only while this is
    /// above zero.
    /// </summary>
    private uint mRunnableRefCount;

    /// <summary>
    /// Convenience type used to provide per-action task count to a context component.
    /// </summary>
    public class ActionTaskCount
    {
      private uint[] mActionCountArray = new uint[Enum.GetValues(typeof(ContextAction)).Length];

      public ActionTaskCount(uint aLoad, uint aUnload, uint aEnter, uint aLeave, uint aUnfocus, uint aFocus)
      {
        mActionCountArray[(uint)ContextAction.eLoad] = aLoad;
        mActionCountArray[(uint)ContextAction.eUnload] = aUnload;
        mActionCountArray[(uint)ContextAction.eEnter] = aEnter;
        mActionCountArray[(uint)ContextAction.eLeave] = aLeave;
        mActionCountArray[(uint)ContextAction.eUnfocus] = aUnfocus;
        mActionCountArray[(uint)ContextAction.eFocus] = aFocus;
      }

      public uint GetActionTaskCount(ContextAction aAction)
      {
        return mActionCountArray[(uint)aAction];
      }
    }

    /// <summary>
    /// Interface for class event handler, specified by the client. All callbacks are optional.
    /// </summary>
    public interface IClassEventHandler
    {
      void OnActionStart(ContextComponent aContextComponent, ContextAction aAction);

      void OnActionTask(ContextComponent aContextComponent, ContextAction aAction, uint aActionTaskUid);

      void OnActionDone(ContextComponent aContextComponent, ContextAction aAction);

      void OnStartRunning(ContextComponent aContextComponent);

      void OnStopRunning(ContextComponent aContextComponent);
    }

    private struct ActionParams
    {
      public ActionParams(ContextStatusCategory aStatusCategory, uint aExpectedStatusValue, uint aNewStatusValue)
      {
        statusCategory = aStatusCategory;
        expectedStatusValue = aExpectedStatusValue;
        newStatusValue = aNewStatusValue;
      }

      public ContextStatusCategory statusCategory;
      public uint expectedStatusValue;
      public uint newStatusValue;
    }

    private struct ActionRunScopeParams
    {
      public ActionRunScopeParams(ContextRunScope aIncrementCondition, ContextRunScope aDecrementCondition)
      {
        incrementCondition = aIncrementCondition;
        decrementCondition = aDecrementCondition;
      }

      public ContextRunScope incrementCondition;
      public ContextRunScope decrementCondition;
    }

    private struct StatusCategoryActionPair
    {
      public ContextAction firstAction;
      public ContextAction secondAction;
    }

    /// <summary>
    /// Adapts the component to the Runnable list so Run receives the frame duration each frame.
    /// </summary>
    private class RunnableProxy : Runnable
    {
      public RunnableProxy(ContextComponent aOwner)
      {
        mOwner = aOwner;
      }

      public override void Run()
      {
        mOwner.Run(RunnableList.FrameDuration);
      }

      ContextComponent mOwner;
    }

    /// <summary>
    /// The start task is scheduled before all action tasks of its action, and the terminate task
    /// after them.
    /// </summary>
    private class StartActionTask : Task
    {
      public StartActionTask(ContextComponent aOwner, ContextAction aAction)
        : base(aOwner.Domain)
      {
        mOwner = aOwner;
        mAction = aAction;
      }

      protected override TaskHandle OnStart()
      {
        return mOwner.OnStartAction(mAction);
      }

      ContextComponent mOwner;
      ContextAction mAction;
    }

    private class ActionTaskTask : Task
    {
      public ActionTaskTask(ContextComponent aOwner, ContextAction aAction, uint aActionTaskUid)
        : base(aOwner.Domain)
      {
        mOwner = aOwner;
        mAction = aAction;
        mActionTaskUid = aActionTaskUid;
      }

      protected override TaskHandle OnStart()
      {
        return mOwner.OnActionTask(mAction, mActionTaskUid);
      }

      ContextComponent mOwner;
      ContextAction mAction;
      uint mActionTaskUid;
    }

    private class TerminateActionTask : Task
    {
      public TerminateActionTask(ContextComponent aOwner, ContextAction aAction)
        : base(aOwner.Domain)
      {
        mOwner = aOwner;
        mAction = aAction;
      }

      protected override TaskHandle OnStart()
      {
        return mOwner.OnActionDone(mAction);
      }

      ContextComponent mOwner;
      ContextAction mAction;
    }

    private class ActionTasks
    {
      public Task mStartActionTask;
      public Task mActionDoneTask;
      public List<Task> mActionTaskList = new List<Task>();
    }

    private class TaskDependency
    {
      public TaskDependency(uint aFirstTaskUid, uint aSecondTaskUid)
      {
        mFirstTaskUid = aFirstTaskUid;
        mSecondTaskUid = aSecondTaskUid;
      }

      public uint mFirstTaskUid;
      public uint mSecondTaskUid;
    }

    /// <summary>
    /// Leaves every status at 0 and every task count at 0, with no tasks created yet. Tasks are
    /// only built on AttachToContext.
    /// </summary>
    public ContextComponent()
    {
      mRunScope = 0;
      mRunnableRefCount = 0;
      mContextStatusValueArray[(uint)ContextStatusCategory.eLoadStatus] = 0;
      mContextStatusValueArray[(uint)ContextStatusCategory.eEnterStatus] = 0;
      mContextStatusValueArray[(uint)ContextStatusCategory.eFocusStatus] = 0;

      foreach (ContextAction action in Enum.GetValues(typeof(ContextAction)))
      {
        mActionTasksArray[(int)action] = new ActionTasks();
        mActionTaskDependencyArray[(uint)action] = new List<TaskDependency>();
        mActionTaskCountArray[(uint)action] = 0;
      }

      mRunnableProxy = new RunnableProxy(this);
    }

    /// <summary>
    /// Copies every per-action count from aActionTaskCount, so every action gets a value.
    /// </summary>
    public ContextComponent(ActionTaskCount aActionTaskCount, ContextRunScope aRunScope = 0)
      : this()
    {
      foreach (ContextAction action in Enum.GetValues(typeof(ContextAction)))
      {
        mActionTaskCountArray[(uint)action] = aActionTaskCount.GetActionTaskCount(action);
      }

      mRunScope = aRunScope;
    }

    public LoadStatus LoadStatus
    {
      get
      {
        LoadStatus lLoadStatus = (LoadStatus)mContextStatusValueArray[(uint)ContextStatusCategory.eLoadStatus];

        // When this component has no load/unload tasks, it reports the context's status instead.
        // The context being loading is already reported as loaded.
        if (mContext != null && !IsActionConfigPairValid(ContextStatusCategory.eLoadStatus))
        {
          LoadStatus lContextLoadStatus = mContext.LoadStatus;
          lLoadStatus = (lContextLoadStatus == LoadStatus.eLoading || lContextLoadStatus == LoadStatus.eLoaded) ?
            LoadStatus.eLoaded : LoadStatus.eNotLoaded;
        }

        return lLoadStatus;
      }
    }

    public EnterStatus EnterStatus
    {
      get
      {
        EnterStatus lEnterStatus = (EnterStatus)mContextStatusValueArray[(uint)ContextStatusCategory.eEnterStatus];

        if (mContext != null && !IsActionConfigPairValid(ContextStatusCategory.eEnterStatus))
        {
          EnterStatus lContextEnterStatus = mContext.EnterStatus;
          lEnterStatus = (lContextEnterStatus == EnterStatus.eEntering || lContextEnterStatus == EnterStatus.eEntered) ?
            EnterStatus.eEntered : EnterStatus.eNotEntered;
        }

        return lEnterStatus;
      }
    }

    public FocusStatus FocusStatus
    {
      get
      {
        FocusStatus lFocusStatus = (FocusStatus)mContextStatusValueArray[(uint)ContextStatusCategory.eFocusStatus];

        // Mirrors the context, except that a context still unfocusing already counts as unfocused.
        if (mContext != null && !IsActionConfigPairValid(ContextStatusCategory.eFocusStatus))
        {
          FocusStatus lContextFocusStatus = mContext.FocusStatus;
          lFocusStatus = (lContextFocusStatus == FocusStatus.eUnfocusing || lContextFocusStatus == FocusStatus.eUnfocused) ?
            FocusStatus.eUnfocused : FocusStatus.eFocused;
        }

        return lFocusStatus;
      }
    }

    /// <summary>
    /// The context to which the component is attached. May be null.
    /// </summary>
    public Context Context
    {
      get
      {
        return mContext;
      }
    }

    /// <summary>
    /// The context group of the component. May be null.
    /// </summary>
    public ContextGroup ContextGroup
    {
      get
      {
        return (Context != null) ? Context.ContextGroup : null;
      }
    }

    /// <summary>
    /// The context system of the component. May be null.
    /// </summary>
    public ContextSystem ContextSystem
    {
      get
      {
        return (ContextGroup != null) ? ContextGroup.ContextSystem : null;
      }
    }

    /// <summary>
    /// The GameFlowSystem domain of the context component.
    /// </summary>
    public Domain Domain
    {
      get
      {
        return (Context != null) ? Context.Domain : null;
      }
    }

    /// <summary>
    /// Name of the component. Used for debugging only.
    /// </summary>
    public virtual string Name
    {
      get
      {
        return GetType().Name;
      }
    }

    private static IClassEventHandler msClassEventHandler;

    /// <summary>
    /// Event handler used for all instances of this class. Added mainly for debug purposes.
    /// </summary>
    public static IClassEventHandler ClassEventHandler
    {
      get
      {
        return msClassEventHandler;
      }

      set
      {
        msClassEventHandler = value;
      }
    }

    /// <summary>
    /// Method called after the component is attached to a context. Derived classes may override this.
    /// </summary>
    protected virtual void OnAddedToContext()
    {
    }

    /// <summary>
    /// Callback for the 'load' action. Derived classes may override this.
    /// </summary>
    /// <param name="aActionTaskUid">Uid of the action task, as defined by SetActionTaskCount.</param>
    /// <returns>Task handle to track load progress.</returns>
    protected virtual TaskHandle Load(uint aActionTaskUid)
    {
      return Domain.DoneTaskHandle;
    }

    /// <summary>
    /// Callback for the 'unload' action. Derived classes may override this.
    /// </summary>
    /// <param name="aActionTaskUid">Uid of the action task, as defined by SetActionTaskCount.</param>
    /// <returns>Task handle to track unload progress.</returns>
    protected virtual TaskHandle Unload(uint aActionTaskUid)
    {
      return Domain.DoneTaskHandle;
    }

    /// <summary>
    /// Callback for the 'enter' action. Derived classes may override this.
    /// </summary>
    /// <param name="aActionTaskUid">Uid of the action task, as defined by SetActionTaskCount.</param>
    /// <returns>Task handle to track enter progress.</returns>
    protected virtual TaskHandle Enter(uint aActionTaskUid)
    {
      return Domain.DoneTaskHandle;
    }

    /// <summary>
    /// Callback for the 'leave' action. Derived classes may override this.
    /// </summary>
    /// <param name="aActionTaskUid">Uid of the action task, as defined by SetActionTaskCount.</param>
    /// <returns>Task handle to track leave progress.</returns>
    protected virtual TaskHandle Leave(uint aActionTaskUid)
    {
      // This default leave also unloads unused Unity assets before reporting done, so an override
      // drops that unless it calls base.
      Resources.UnloadUnusedAssets();
      return Domain.DoneTaskHandle;
    }

    /// <summary>
    /// Callback for the 'unfocus' action. Derived classes may override this.
    /// </summary>
    /// <param name="aActionTaskUid">Uid of the action task, as defined by SetActionTaskCount.</param>
    /// <returns>Task handle to track unfocus progress.</returns>
    protected virtual TaskHandle Unfocus(uint aActionTaskUid)
    {
      return Domain.DoneTaskHandle;
    }

    /// <summary>
    /// Callback for the 'focus' action. Derived classes may override this.
    /// </summary>
    /// <param name="aActionTaskUid">Uid of the action task, as defined by SetActionTaskCount.</param>
    /// <returns>Task handle to track focus progress.</returns>
    protected virtual TaskHandle Focus(uint aActionTaskUid)
    {
      return Domain.DoneTaskHandle;
    }

    /// <summary>
    /// Callback that lets the component run code at specified points, detailed in the context component RunScope.
    /// </summary>
    /// <param name="aDeltaTime">Duration of the frame, in seconds.</param>
    protected virtual void Run(float aDeltaTime)
    {
    }

    /// <summary>
    /// Run scope for the context component. Can only be set before the component is attached to a context. Uses
    /// ContextRunScope flags.
    /// </summary>
    protected ContextRunScope RunScope
    {
      get
      {
        return mRunScope;
      }

      // The run scope is read when tasks are created on attach, so changing it later would not
      // match the tasks that exist.
      set
      {
        if (mContext != null)
        {
          throw new InvalidOperationException("Cannot set the run scope once a component is attached to a context.");
        }

        mRunScope = value;
      }
    }

    /// <summary>
    /// Sets the number of tasks for the given action. Can only be set before the component is attached to a context.
    /// </summary>
    /// <param name="aAction">The action.</param>
    /// <param name="aTaskCount">Task count.</param>
    protected void SetActionTaskCount(ContextAction aAction, uint aTaskCount)
    {
      if (mContext != null)
      {
        throw new InvalidOperationException("Cannot set the task count of an action once a component is attached to a context.");
      }

      mActionTaskCountArray[(uint)aAction] = aTaskCount;
    }

    /// <summary>
    /// Creates a dependency between two tasks of a specified action. Can only be called before the component
    /// is attached to a context.
    /// </summary>
    /// <param name="aAction">The action.</param>
		/// <param name="aFirstTaskUid">First task uid.</param>
    /// <param name="aSecondTaskUid">Second task uid.</param>
    protected void CreateDependency(ContextAction aAction, uint aFirstTaskUid, uint aSecondTaskUid)
    {
      if (mContext != null)
      {
        throw new InvalidOperationException("Cannot add task dependencies once a component is attached to a context.");
      }

      mActionTaskDependencyArray[(uint)aAction].Add(new TaskDependency(aFirstTaskUid, aSecondTaskUid));
    }

    // Executed when a component's action starts, to update component status and handle runnable interface.
    private TaskHandle OnStartAction(ContextAction aAction)
    {
      ActionParams lParams = msStartActionParams[(uint)aAction];

      // Throws when actions of a category run out of order, for example enter starting twice
      // without a leave.
      if (mContextStatusValueArray[(uint)lParams.statusCategory] != lParams.expectedStatusValue)
      {
        throw new InvalidOperationException("Expected status value is incorrect");
      }

      // The handler sees the action before the status changes. In OnActionDone it sees it after.
      if (msClassEventHandler != null)
      {
        msClassEventHandler.OnActionStart(this, aAction);
      }

      mContextStatusValueArray[(uint)lParams.statusCategory] = lParams.newStatusValue;
      UpdateRunnableState(msStartActionRunScopeParams[(uint)aAction]);

      return Domain.DoneTaskHandle;
    }

    // Executed when a component action's task is executing.
    private TaskHandle OnActionTask(ContextAction aAction, uint aActionTaskUid)
    {
      if (msClassEventHandler != null)
      {
        msClassEventHandler.OnActionTask(this, aAction, aActionTaskUid);
      }

      // An action value outside the known six yields the failed handle.
      TaskHandle lTaskHandle = Domain.FailedTaskHandle;

      if (aAction == ContextAction.eLoad)
      {
        lTaskHandle = Load(aActionTaskUid);
      }
      else if (aAction == ContextAction.eUnload)
      {
        lTaskHandle = Unload(aActionTaskUid);
      }
      else if (aAction == ContextAction.eEnter)
      {
        lTaskHandle = Enter(aActionTaskUid);
      }
      else if (aAction == ContextAction.eLeave)
      {
        lTaskHandle = Leave(aActionTaskUid);
      }
      else if (aAction == ContextAction.eUnfocus)
      {
        lTaskHandle = Unfocus(aActionTaskUid);
      }
      else if (aAction == ContextAction.eFocus)
      {
        lTaskHandle = Focus(aActionTaskUid);
      }

      return lTaskHandle;
    }

    // Executed when a component's action terminates, to update component status and handle runnable interface.
    private TaskHandle OnActionDone(ContextAction aAction)
    {
      ActionParams lParams = msTerminateActionParams[(uint)aAction];

      if (mContextStatusValueArray[(uint)lParams.statusCategory] != lParams.expectedStatusValue)
      {
        throw new InvalidOperationException("Expected status value is incorrect");
      }

      mContextStatusValueArray[(uint)lParams.statusCategory] = lParams.newStatusValue;
      UpdateRunnableState(msTerminateActionRunScopeParams[(uint)aAction]);

      if (msClassEventHandler != null)
      {
        msClassEventHandler.OnActionDone(this, aAction);
      }

      return Domain.DoneTaskHandle;
    }

    /// <summary>
    /// Increments are applied before decrements, so a swap between flags on one step keeps the
    /// count above zero and the proxy keeps running. Decrementing at zero would wrap the uint, so
    /// the tables must stay balanced.
    /// </summary>
    private void UpdateRunnableState(ActionRunScopeParams aActionRunScopeParams)
    {
      if ((mRunScope & aActionRunScopeParams.incrementCondition) != 0)
      {
        ++mRunnableRefCount;
      }

      if ((mRunScope & aActionRunScopeParams.decrementCondition) != 0)
      {
        --mRunnableRefCount;
      }

      if (mRunnableRefCount > 0)
      {
        if (!mRunnableProxy.IsRunning)
        {
          if (msClassEventHandler != null)
          {
            msClassEventHandler.OnStartRunning(this);
          }

          StartRunning();
        }
      }
      else
      {
        if (mRunnableProxy.IsRunning)
        {
          mRunnableProxy.Stop();
            
          if (msClassEventHandler != null)
          {
            msClassEventHandler.OnStopRunning(this);
          }
        }
      }
    }

    // Return whether an action pair should have gateway actions created when components are attached to a context.
    private bool ShouldCreateActionConfigPair(ContextStatusCategory aStatusCategory)
    {
      StatusCategoryActionPair lPair = msStatusCategoryActionPairArray[(uint)aStatusCategory];

      uint lFirstActionCount = mActionTaskCountArray[(uint)lPair.firstAction];
      uint lSecondActionCount = mActionTaskCountArray[(uint)lPair.secondAction];
      // A run scope matching this category's flag also forces the tasks to be created, so Run gets
      // the status changes even with zero tasks.
      bool lRunScopeNonEmpty = ((mRunScope & msStatusCategoryRunScopeArray[(uint)aStatusCategory]) != 0);

      return lFirstActionCount > 0 || lSecondActionCount > 0 || lRunScopeNonEmpty;
    }

    // Sets up actions for a given status category.
    private void SetupActionConfigPair(ContextStatusCategory aStatusCategory)
    {
      // Guarded because both getters and AttachToContext can request the same category. Creating
      // its tasks twice would register duplicates with the context.
      if (!IsActionConfigPairValid(aStatusCategory))
      {
        StatusCategoryActionPair lPair = msStatusCategoryActionPairArray[(uint)aStatusCategory];
        CreateActionTasks(lPair.firstAction);
        CreateActionTasks(lPair.secondAction);
      }
    }

    // Creates the various tasks to manage a given action, its action tasks and terminating task, as well as
    // the different dependencies between them.
    private void CreateActionTasks(ContextAction aAction)
    {
      ActionTasks lActionTasks = mActionTasksArray[(uint)aAction];

      lActionTasks.mStartActionTask = new StartActionTask(this, aAction);
      lActionTasks.mActionDoneTask = new TerminateActionTask(this, aAction);

      mContext.AddTask(aAction, lActionTasks.mStartActionTask);
      mContext.AddTask(aAction, lActionTasks.mActionDoneTask);

      uint lActionTaskCount = mActionTaskCountArray[(uint)aAction];

      // With no action tasks, the start task links directly to the terminate task, so the action
      // still runs both status steps.
      if (lActionTaskCount > 0)
      {
        // Uids are 0..count-1, matching the uids passed to Load, Enter and the other action
        // callbacks, and to CreateDependency.
        for (uint i = 0; i < lActionTaskCount ; ++i)
        {
          Task lTask = new ActionTaskTask(this, aAction, i);
          mContext.AddTask(aAction, lTask);

          mContext.CreateTaskDependency(aAction, lActionTasks.mStartActionTask, lTask);
          mContext.CreateTaskDependency(aAction, lTask, lActionTasks.mActionDoneTask);

          lActionTasks.mActionTaskList.Add(lTask);
        }
      }
      else
      {
        mContext.CreateTaskDependency(aAction, lActionTasks.mStartActionTask, lActionTasks.mActionDoneTask);
      }
    }

    /// <summary>
    /// Returns whether the start and terminate tasks of a given status category have been created.
    /// </summary>
    /// <param name="aStatusCategory">Status category of the action pair.</param>
    private bool IsActionConfigPairValid(ContextStatusCategory aStatusCategory)
    {
      // Only the first action is checked, because SetupActionConfigPair always creates both
      // actions of a pair together.
      StatusCategoryActionPair lPair = msStatusCategoryActionPairArray[(uint)aStatusCategory];
      ActionTasks lActionTasks = mActionTasksArray[(uint)lPair.firstAction];
      return lActionTasks.mStartActionTask != null;
    }

    /// <summary>
    /// The get methods create the pair on demand, so a context can order tasks against components
    /// that requested no tasks.
    /// </summary>
    internal Task GetStartActionTask(ContextAction aAction)
    {
      SetupActionConfigPair(msStartActionParams[(uint)aAction].statusCategory);
      return mActionTasksArray[(uint)aAction].mStartActionTask;
    }

    internal Task GetActionTask(ContextAction aAction, uint aActionTaskUid)
    {
      ActionTasks lActionTasks = mActionTasksArray[(uint)aAction];

      // Uids that were never created fail here, including the uids of every action whose pair was
      // not set up.
      if (aActionTaskUid >= lActionTasks.mActionTaskList.Count)
      {
        throw new ArgumentOutOfRangeException("aActionTaskUid", "Action task uid is out of range.");
      }

      return lActionTasks.mActionTaskList[(int)aActionTaskUid];
    }

    internal Task GetActionDoneTask(ContextAction aAction)
    {
      SetupActionConfigPair(msStartActionParams[(uint)aAction].statusCategory);
      return mActionTasksArray[(uint)aAction].mActionDoneTask;
    }

    internal void AttachToContext(Context aContext)
    {
      mContext = aContext;

      // Setup action task pairs requested for action categories that are not homogeneous.
      foreach (ContextStatusCategory lStatusCategory in Enum.GetValues(typeof(ContextStatusCategory)))
      {
        if (ShouldCreateActionConfigPair(lStatusCategory))
        {
          SetupActionConfigPair(lStatusCategory);
        }
      }

      // Create dependencies requested by derived class.
      for (uint i = 0; i < mActionTaskDependencyArray.Length; ++i)
      {
        ContextAction lAction = (ContextAction)i;

        foreach (TaskDependency lDependency in mActionTaskDependencyArray[i])
        {
          Task lFirstTask = GetActionTask(lAction, lDependency.mFirstTaskUid);
          Task lSecondTask = GetActionTask(lAction, lDependency.mSecondTaskUid);

          mContext.CreateTaskDependency(lAction, lFirstTask, lSecondTask);
        }
      }

      OnAddedToContext();
    }

    private void StartRunning()
    {
      // Needs a context system at the time running starts. Assigning the list on every start
      // follows a change of system.
      mRunnableProxy.RunnableList = ContextSystem.RunnableList;
      mRunnableProxy.Start();
    }
  }
}
