using System.Collections;

/// <summary>
/// A queue of the last samples: once it holds its size, each new item drops the oldest one.
/// </summary>
public class FixedSizedQueue : Queue
{
    private readonly int _size;

    public FixedSizedQueue(int size)
    {
        _size = size;
    }

    /// <summary>
    /// Adds item at the end, dropping the oldest items beyond the size.
    /// </summary>
    public override void Enqueue(object item)
    {
        base.Enqueue(item);
        while (Count > _size)
        {
            Dequeue();
        }
    }
}
