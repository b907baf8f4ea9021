/*
 * Wraps an int list that SetList replaces wholesale, with a sum and an indexer that returns 0
 * instead of throwing when IndexContains rejects the index.
 */
using System.Collections.Generic;
using System.Linq;

namespace GeneralO
{
    public class IntsData
    {
        List<int> list = new List<int>();
        public int this[int i]
        {
            get
            {
                if (list.IndexContains(i))
                    return list[i];
                else
                    return 0;
            }
        }

        public void SetList(ICollection<int> data)
        {
            list.Clear();
            list.AddRange(data);
        }

        public int GetSum()
        {
            return list.Sum();
        }
    }
}
