using System;
using System.Collections.Generic;

namespace Solvelio.IME
{
    /// <summary>
    /// Words indexed by the letters of their spelling (pinyin with the spaces left out), so that
    /// every word whose spelling starts with the input can be found.
    /// </summary>
    public class DictTrie
    {
        private class Node
        {
            public readonly Dictionary<char, Node> Children = new Dictionary<char, Node>();
            public readonly LemmaValueCollection<double, string> Lemmas = new LemmaValueCollection<double, string>();
        }

        private readonly Node _root = new Node();

        public void Add(string spelling, string word, double weight)
        {
            Node node = _root;
            foreach (char c in spelling.Replace(" ", String.Empty).ToLower())
            {
                Node child;
                if (!node.Children.TryGetValue(c, out child))
                {
                    child = new Node();
                    node.Children.Add(c, child);
                }
                node = child;
            }
            node.Lemmas.Add(weight, word);
        }

        /// <summary>
        /// Words whose spelling starts with raw ("ni", "nih", "ni hao"): those spelt exactly so
        /// first, then the longer ones, each group by falling weight; never null.
        /// </summary>
        public string[] GetWords(string raw)
        {
            Node node = _root;
            foreach (char c in raw.Replace(" ", String.Empty).ToLowerInvariant())
            {
                if (!node.Children.TryGetValue(c, out node))
                {
                    return new string[0];
                }
            }
            LemmaValueCollection<double, string> longer = new LemmaValueCollection<double, string>();
            Stack<Node> pending = new Stack<Node>(node.Children.Values);
            while (pending.Count != 0)
            {
                Node next = pending.Pop();
                longer.AddRange(next.Lemmas);
                foreach (Node child in next.Children.Values)
                {
                    pending.Push(child);
                }
            }
            List<string> words = new List<string>();
            foreach (LemmaValueCollection<double, string> group in new[] { node.Lemmas, longer })
            {
                List<KeyValuePair<double, string>> sorted = new List<KeyValuePair<double, string>>(group);
                sorted.Sort((a, b) => b.Key.CompareTo(a.Key));
                foreach (KeyValuePair<double, string> lemma in sorted)
                {
                    if (!words.Contains(lemma.Value))
                    {
                        words.Add(lemma.Value);
                    }
                }
            }
            return words.ToArray();
        }
    }
}
