using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Helper class defining a parallel buffer which allows sequential pushing, parallel processing but
/// resolves items in their reception order.
/// </summary>
/// <typeparam name="T"></typeparam>
public class ParallelBuffer<T>
{
    public delegate void OnResolvedEventHandler(T resolvedObject);

    public delegate void OnDiscardedEventHandler(T discardedObject);

    // -------------------------------------------------------------------
    // Publics
    // -------------------------------------------------------------------
    public event OnResolvedEventHandler OnResolved;
    public event OnDiscardedEventHandler OnDiscarded;

    // -------------------------------------------------------------------
    // Attributes
    // -------------------------------------------------------------------
    private Queue<T> _pendingItem = new Queue<T>();
    /// <summary>
    /// A set, so an item equal to one already active is discarded rather than processed twice.
    /// </summary>
    private HashSet<T> _activeItems = new HashSet<T>();

    private object _queueAccessLock = new object();
    private object _hashSetAccessLock = new object();
    private object _processAccessLock = new object();
    private object _resolveAccessLock = new object();

    // -------------------------------------------------------------------
    // Constructors
    // -------------------------------------------------------------------

    /// <summary>
    /// Create a buffer with default capacity of 1. Items are processed sequentially.
    /// </summary>
    public ParallelBuffer()
    {
        Capacity = 1;
    }

    /// <summary>
    /// Create a buffer with given capacity.
    /// </summary>
    /// <param name="capacity"></param>
    public ParallelBuffer(int capacity)
    {
        // Capacity must be at least 1, or no item could ever become active.
        if (capacity <= 0)
            throw new ArgumentException("Capacity cannot be under or equal to zero.");

        Capacity = capacity;
    }

    // -------------------------------------------------------------------
    // Accessors (Concurrents)
    // -------------------------------------------------------------------
    
    /// <summary>
    /// Returns the static capacity of the buffer : max number of items being processed in parallel.
    /// </summary>
    public int Capacity
    {
        private set;
        get;
    }

    /// <summary>
    /// Determines if there is room in the process queue for another item.
    /// </summary>
    public bool CanProcess
    {
        get
        {
            return ActiveItemCount < Capacity ? true : false;
        }
    }

    /// <summary>
    /// Returns the number of items pending to be processed.
    /// </summary>
    public int PendingItemCount
    {
        get
        {
            lock (_pendingItem)
            {
                return _pendingItem.Count;
            }
        }
    }

    /// <summary>
    /// Returns the number of items being currently processed for the first time.
    /// Re-processed items are not counted.
    /// </summary>
    public int ActiveItemCount
    {
        get
        {
            return _activeItems.Count;
        }
    }

    /// <summary>
    /// Returns a flag value that indicates if the buffer item queue is empty and there is
    /// no items being processed.
    /// </summary>
    public bool IsEmpty
    {
        get
        {
            return (PendingItemCount == 0 && ActiveItemCount == 0);
        }
    }


    // -------------------------------------------------------------------
    // Item access methods
    // -------------------------------------------------------------------

    /// <summary>
    /// Places an item at the end of the queue.
    /// </summary>
    /// <param name="item"></param>
    public void Push(T item)
    {
        lock (_queueAccessLock)
        {
            _pendingItem.Enqueue(item);
        }
    }

    /// <summary>
    /// Pops the item at the head of the queue.
    /// </summary>
    /// <returns></returns>
    private T Pop()
    {
        lock (_queueAccessLock)
        {
            return _pendingItem.Dequeue();
        }
    }

    /// <summary>
    /// Returns the item at the head of the pending queue (first-in-first-out).
    /// Item is also moved to the active pool. Null value is outputed when parallel processing capacity has been reached.
    /// </summary>
    public T Process()
    {
        // Returns default(T) in three cases: at capacity, with an empty queue, or when the head
        // equals an active item. A caller sees the same result for all three.
        lock (_processAccessLock)
        {
            if (CanProcess && PendingItemCount > 0)
            {
                // The head leaves the queue before the duplicate check, so a discarded item is not
                // re-queued.
                T item = Pop();
                if (IsProcessing(item))
                {
                    // OnDiscarded handlers run while _processAccessLock is held.
                    NotifyOnDiscarded(item);
                    return default(T);
                }
                    
                RegisterItem(item);
                return item;
            }
        }
        return default(T);
    }

    /// <summary>
    /// Moves the given item to the active pool if there is room for it.
    /// </summary>
    private T Process(T item)
    {
        lock (_processAccessLock)
        {
            if (CanProcess)
            {
                if (IsProcessing(item))
                {
                    NotifyOnDiscarded(item);
                    return default(T);
                }

                RegisterItem(item);
                return item;
            }
        }
        return default(T);
    }


    // -------------------------------------------------------------------
    // Concurrent status update methods
    // -------------------------------------------------------------------
    public bool IsProcessing(T item)
    {
        lock (_hashSetAccessLock)
        {
            return _activeItems.Contains(item);
        }
    }

    /// <summary>
    /// Add an item to processing register for future unregistering when resolved.
    /// </summary>
    /// <param name="item"></param>
    private void RegisterItem(T item)
    {
        lock (_hashSetAccessLock)
        {
            _activeItems.Add(item);
        }
    }

    /// <summary>
    /// Remove the item from the active pool.
    /// </summary>
    /// <param name="item"></param>
    public void UnregisterItem(T item)
    {
        lock (_hashSetAccessLock)
        {
            _activeItems.Remove(item);
        }
    }

    /// <summary>
    /// If an item is currently marked as being processed, it is removed from the active pool
    /// the Resolved event is triggered with the resolved object
    /// </summary>
    /// <param name="resolvedObject"></param>
    public void Resolve(T resolvedObject)
    {
        lock (_resolveAccessLock)
        {
            if (IsProcessing(resolvedObject))
            {
                // The item is unregistered before the event so that a handler calling Process sees
                // the freed slot.
                UnregisterItem(resolvedObject);
                NotifyOnResolved(resolvedObject);
            }
        }
    }

    private void NotifyOnResolved(T item)
    {
        if (OnResolved != null)
            OnResolved(item);
    }

    private void NotifyOnDiscarded(T item)
    {
        if (OnDiscarded != null)
            OnDiscarded(item);
    }
}
