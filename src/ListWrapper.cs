using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
    /** Wrapper class for a generic list. Used to make it possible to call methods from callbacks set up on prefabs. */
    public struct ListWrapper<T>
    {
        private List<T> mList;

        public void add(T t)
        {
            if (mList == null) mList = new List<T>();
            mList.Add(t);
        }

        public void remove(T t)
        {
            if (mList != null) mList.Remove(t);
            else Debug.LogWarning("List is null " + typeof(T).Name);
        }

        public List<T> get()
        {
            return mList;
        }

        public bool isEmpty()
        {
            return mList == null || mList.Count == 0;
        }

        public bool contains(T t)
        {
            return mList != null && mList.Contains(t);
        }
    }
}
