using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Solvelio.IME
{
    /// <summary>
    /// The input-method dictionaries: one DictTrie for each file in the "dict" folder beside the
    /// program, keyed by the file name without its extension (dict/chinese.txt gives "chinese").
    /// Each line of a file is "spelling&lt;TAB&gt;word&lt;TAB&gt;weight".
    /// </summary>
    public class DictProvider
    {
        private static DictProvider _instance;
        private readonly IDictionary<string, DictTrie> _dicts = new Dictionary<string, DictTrie>(StringComparer.OrdinalIgnoreCase);

        public static DictProvider GetInstance()
        {
            if (_instance == null)
            {
                _instance = new DictProvider();
            }
            return _instance;
        }

        private DictProvider()
        {
            string folder = Path.Combine(Application.StartupPath, "dict");
            if (!Directory.Exists(folder))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(folder, "*.txt"))
            {
                DictTrie dict = new DictTrie();
                foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length == 3)
                    {
                        dict.Add(parts[0], parts[1], Double.Parse(parts[2], CultureInfo.InvariantCulture));
                    }
                }
                _dicts[Path.GetFileNameWithoutExtension(file)] = dict;
            }
        }

        public IDictionary<string, DictTrie> Dicts
        {
            get { return _dicts; }
        }
    }
}
