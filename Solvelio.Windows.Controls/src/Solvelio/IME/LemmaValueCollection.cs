using System.Collections.Generic;

namespace Solvelio.IME
{
    /// <summary>
    /// Lemmas as (key, value) pairs, e.g. (weight, word); a plain list that keeps duplicates.
    /// </summary>
    public class LemmaValueCollection<TKey, TValue> : List<KeyValuePair<TKey, TValue>>
    {
        public void Add(TKey key, TValue value)
        {
            Add(new KeyValuePair<TKey, TValue>(key, value));
        }
    }
}
