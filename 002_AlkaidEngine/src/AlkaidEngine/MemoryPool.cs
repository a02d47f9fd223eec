using System;
using System.Collections.Generic;

namespace AlkaidEngine
{
    /// <summary>
    /// An object that MemoryPool can reuse: Clear puts it back to its fresh state.
    /// </summary>
    public interface IMemory
    {
        void Clear();
    }

    /// <summary>
    /// Reuses released objects by type: Acquire returns a released instance or a new one.
    /// </summary>
    public static class MemoryPool
    {
        private static readonly Dictionary<Type, Stack<IMemory>> _pools = new Dictionary<Type, Stack<IMemory>>();

        public static T Acquire<T>() where T : class, IMemory, new()
        {
            return _pools.TryGetValue(typeof(T), out Stack<IMemory> pool) && pool.Count > 0 ? (T)pool.Pop() : new T();
        }

        public static void Release(IMemory memory)
        {
            memory.Clear();
            if (!_pools.TryGetValue(memory.GetType(), out Stack<IMemory> pool))
            {
                _pools[memory.GetType()] = pool = new Stack<IMemory>();
            }
            pool.Push(memory);
        }
    }

    /// <summary>
    /// Picks items at random in proportion to their weights.
    /// </summary>
    public class RandomWeightSelector<T> : IMemory
    {
        private readonly List<(int weight, T item)> _items = new List<(int weight, T item)>();

        public int ItemCount => _items.Count;

        public void Add(int weight, T item)
        {
            _items.Add((weight, item));
        }

        /// <summary>
        /// A weighted pick; the item stays in. Default when nothing has a weight.
        /// </summary>
        public T SelectOne()
        {
            int index = SelectIndex();
            return index < 0 ? default : _items[index].item;
        }

        /// <summary>
        /// A weighted pick that is taken out, so it is not picked again. Default once all are taken.
        /// </summary>
        public T SelectUniqueOne()
        {
            int index = SelectIndex();
            if (index < 0)
            {
                return default;
            }
            T item = _items[index].item;
            _items.RemoveAt(index);
            return item;
        }

        public void Clear()
        {
            _items.Clear();
        }

        private int SelectIndex()
        {
            int total = 0;
            foreach ((int weight, T _) in _items)
            {
                total += weight;
            }
            if (total <= 0)
            {
                return -1;
            }
            int roll = Utility.Random.GetRandom(0, total);
            for (int i = 0; i < _items.Count; i++)
            {
                roll -= _items[i].weight;
                if (roll < 0)
                {
                    return i;
                }
            }
            return _items.Count - 1;
        }
    }

    public class RandomWeightSelector : RandomWeightSelector<int>
    {
    }
}
