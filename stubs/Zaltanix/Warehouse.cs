// Stand-in for the maker's framework (Zaltanix.Core warehouses): items kept by id.
using System.Collections;
using System.Collections.Generic;

namespace Zaltanix.Core.Game.Base.Warehouses
{
    public interface IWarehouse<T> : IEnumerable<T>
    {
        T Find(string id);
        void Register(string id, T item);
        void Unregister(string id);
    }

    public class Warehouse<T> : IWarehouse<T>
    {
        private readonly Dictionary<string, T> _items = new Dictionary<string, T>();

        public T Find(string id) => id != null && _items.TryGetValue(id, out T item) ? item : default;
        public void Register(string id, T item) => _items[id] = item;
        public void Unregister(string id) => _items.Remove(id);
        public IEnumerator<T> GetEnumerator() => _items.Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
