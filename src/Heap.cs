/// <summary>
/// Binary min-heap of fixed capacity: RemoveFirst gives the item that compares lowest. Items keep
/// their slot in HeapIndex, so Contains takes constant time.
/// </summary>
public class Heap<T> where T : class, IHeapItem<T>
{
    private T[] m_items;
    private int m_count;

    public Heap(int maxHeapSize)
    {
        m_items = new T[maxHeapSize];
    }

    public int Count
    {
        get { return m_count; }
    }

    public void Add(T item)
    {
        item.HeapIndex = m_count;
        m_items[m_count] = item;
        m_count++;
        SortUp(item);
    }

    public T RemoveFirst()
    {
        T first = m_items[0];
        m_count--;
        m_items[0] = m_items[m_count];
        m_items[0].HeapIndex = 0;
        m_items[m_count] = null;
        if (m_count > 0)
        {
            SortDown(m_items[0]);
        }
        return first;
    }

    /// <summary>
    /// HeapIndex may be left over from an earlier heap, so the slot is checked as well.
    /// </summary>
    public bool Contains(T item)
    {
        int index = item.HeapIndex;
        return index >= 0 && index < m_count && m_items[index] == item;
    }

    private void SortUp(T item)
    {
        while (item.HeapIndex > 0)
        {
            T parent = m_items[(item.HeapIndex - 1) / 2];
            if (item.CompareTo(parent) >= 0)
            {
                break;
            }
            Swap(item, parent);
        }
    }

    private void SortDown(T item)
    {
        while (true)
        {
            int left = item.HeapIndex * 2 + 1;
            int right = left + 1;
            if (left >= m_count)
            {
                return;
            }

            int smallest = left;
            if (right < m_count && m_items[right].CompareTo(m_items[left]) < 0)
            {
                smallest = right;
            }
            if (m_items[smallest].CompareTo(item) >= 0)
            {
                return;
            }
            Swap(item, m_items[smallest]);
        }
    }

    private void Swap(T a, T b)
    {
        m_items[a.HeapIndex] = b;
        m_items[b.HeapIndex] = a;
        int index = a.HeapIndex;
        a.HeapIndex = b.HeapIndex;
        b.HeapIndex = index;
    }
}
