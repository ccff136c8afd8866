using System.Collections.Generic;

public static class QueueUtils
{
    /// <summary>
    /// Rotates the queue through a full cycle so order is restored: [a,b,c,d] with index 1 rotates
    /// to [b,c,d,a], drops b, then rotates twice more to [a,c,d].
    /// </summary>
    public static void RemoveAt<T>(this Queue<T> queue, int index)
    {
        int currentIndex = 0;
        for (; currentIndex < index; currentIndex = checked(currentIndex + 1))
            queue.MoveHeadToTail();

        queue.Dequeue();

        int count = queue.Count;
        for (; currentIndex < count; currentIndex = checked(currentIndex + 1))
            queue.MoveHeadToTail();
    }

    public static void Remove<T>(this Queue<T> queue, T elToRemove)
    {
        // The Contains check guarantees that the search loop below finds the element and ends.
        if (!queue.Contains(elToRemove))
            return;

        int currentIndex = 0;
        while (!elToRemove.Equals(queue.Peek()))
        {
            currentIndex = checked(currentIndex + 1);
            queue.MoveHeadToTail();
        }

        queue.Dequeue();

        int count = queue.Count;
        // currentIndex holds the rotations already done, so these remaining rotations complete a
        // full cycle.
        for (; currentIndex < count; currentIndex = checked(currentIndex + 1))
            queue.MoveHeadToTail();
    }

    private static void MoveHeadToTail<T>(this Queue<T> queue)
    {
        var el = queue.Dequeue();
        queue.Enqueue(el);
    }
}
