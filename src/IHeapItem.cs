using System;

/// <summary>
/// Item of a Heap: ordered by CompareTo (lower first) and knowing its own slot in the heap.
/// </summary>
public interface IHeapItem<T> : IComparable<T>
{
    int HeapIndex { get; set; }
}
