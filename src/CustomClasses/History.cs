using System.Collections.Generic;
using System.Linq;

namespace ObsaTec.CustomClasses
{
    /// <summary>
    /// Keeps a history of the T type passed to it.
    /// </summary>
    public sealed class History<T>
    {
        private Queue<T> _history;
        private int _capacity;
        private T _lastDqd;
        private T _lastEqd;
        
        //returns the command most recently en-queued.
        public T LastCommand
        {
            get { return _lastEqd; }
        }

        /// <summary>
        /// Creates a new history object with the specified capacity. Once the capacity has been
        /// reached, new elements will overwrite the oldest if there is no room.
        /// </summary>
        public History(int capacity)
        {
            _capacity = capacity;
            _history = new Queue<T>(_capacity);
        }

        /// <summary>
        /// Creates a new History object that starts with a passed array. Does not go through the internal Add method
        /// so the class internals are built efficiently.
        /// </summary>
        public History(T[] historyArray)
        {
            // Capacity equals the array length, so the history starts full and the first Add drops
            // the oldest element. An empty array gives capacity 0.
            _capacity = historyArray.Length;
            _history=new Queue<T>(historyArray);
        }
        
        /// <summary>
        /// Adds a new element to the history. Removes the oldest from the collection
        /// if there is insufficient space for the new element.
        /// </summary>
        public void Add(T command)
        {
            _lastEqd = command;
            
            this._history.Enqueue(command);
            // Enqueue comes before the trim, so the count never exceeds capacity after Add. With
            // capacity 0 each element is dequeued immediately, yet LastCommand still returns it.
            if (_history.Count > _capacity)
            {
                _lastDqd = _history.Dequeue();
            }
        }

        /// <summary>
        /// Gets an array representing the entire history (from oldest to newest).
        /// </summary>
        public T[] GetHistory()
        {
            return _history.ToArray();
        }
    }
}
