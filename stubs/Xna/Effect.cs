// Stand-in for the XNA Framework 4.0: Effect, read from the .fx source text. Techniques and
// parameters are found by name and a technique's passes are counted; no shader runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Xna.Framework.Graphics
{
    public class Effect : IDisposable
    {
        internal Effect(string source)
        {
            string text = Regex.Replace(source, @"//[^\n]*|/\*.*?\*/|^\s*#[^\n]*", " ", RegexOptions.Singleline | RegexOptions.Multiline);
            List<EffectTechnique> techniques = new List<EffectTechnique>();
            foreach (Match m in Regex.Matches(text, @"\btechnique\w*\s+(\w+)[^{;]*\{"))
            {
                List<EffectPass> passes = new List<EffectPass>();
                foreach (Match p in Regex.Matches(Block(text, m.Index + m.Length - 1), @"\bpass\s+\w+"))
                {
                    passes.Add(new EffectPass());
                }
                techniques.Add(new EffectTechnique(m.Groups[1].Value, new EffectPassCollection(passes)));
            }
            Techniques = new EffectTechniqueCollection(techniques);
            CurrentTechnique = techniques.FirstOrDefault();
            Parameters = new EffectParameterCollection(Declarations(text));
        }

        public EffectTechniqueCollection Techniques { get; private set; }
        public EffectTechnique CurrentTechnique { get; set; }
        public EffectParameterCollection Parameters { get; private set; }

        /// <summary>
        /// In this stub Dispose does nothing, whereas XNA's Effect releases its device resources.
        /// </summary>
        public void Dispose() { }

        // The text inside the braces that open at 'open'.
        private static string Block(string text, int open)
        {
            for (int i = open, depth = 0; i < text.Length; i++)
            {
                depth += text[i] == '{' ? 1 : text[i] == '}' ? -1 : 0;
                if (depth == 0)
                {
                    return text.Substring(open + 1, i - open - 1);
                }
            }
            return text.Substring(open + 1);
        }

        // Names declared outside all braces: "float2 size;", "texture a, b;", "sampler s = sampler_state {...};".
        private static IEnumerable<string> Declarations(string text)
        {
            StringBuilder top = new StringBuilder();
            int depth = 0;
            foreach (char c in text)
            {
                depth += c == '{' ? 1 : c == '}' ? -1 : 0;
                top.Append(c == '}' && depth == 0 ? ';' : depth == 0 && c != '{' ? c : ' ');
            }
            foreach (string statement in top.ToString().Split(';'))
            {
                string s = Regex.Replace(statement.Split('=')[0].Split(':')[0], @"<[^>]*>|\[[^\]]*\]", " ");
                if (s.Contains("(") || Regex.IsMatch(s, @"^\s*(technique\w*|struct|typedef)\b"))
                {
                    continue;
                }
                string[] parts = s.Split(',');
                for (int i = 0; i < parts.Length; i++)
                {
                    string[] words = parts[i].Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length >= (i == 0 ? 2 : 1) && Regex.IsMatch(words[words.Length - 1], @"^[A-Za-z_]\w*$"))
                    {
                        yield return words[words.Length - 1];
                    }
                }
            }
        }
    }

    public class EffectTechnique
    {
        internal EffectTechnique(string name, EffectPassCollection passes)
        {
            Name = name;
            Passes = passes;
        }

        public string Name { get; private set; }
        public EffectPassCollection Passes { get; private set; }
    }

    public class EffectPass
    {
        internal EffectPass()
        {
        }

        /// <summary>
        /// In this stub Apply changes no device state, unlike XNA, where it sets the pass's shaders
        /// and render states.
        /// </summary>
        public void Apply() { }
    }

    public class EffectParameter
    {
        internal EffectParameter()
        {
        }

        /// <summary>
        /// In this stub both overloads drop the value, whereas XNA stores it in the effect for the
        /// next Apply.
        /// </summary>
        public void SetValue(Vector2 value) { }
        public void SetValue(Texture2D value) { }
    }

    public class EffectTechniqueCollection
    {
        private readonly List<EffectTechnique> items;

        internal EffectTechniqueCollection(List<EffectTechnique> items)
        {
            this.items = items;
        }

        public EffectTechnique this[string name] { get { return items.FirstOrDefault(t => t.Name == name); } }
    }

    public class EffectPassCollection : IEnumerable<EffectPass>
    {
        private readonly List<EffectPass> items;

        internal EffectPassCollection(List<EffectPass> items)
        {
            this.items = items;
        }

        public IEnumerator<EffectPass> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    // Holds a parameter for every name declared in the effect's source; other names give null.
    public class EffectParameterCollection
    {
        private readonly Dictionary<string, EffectParameter> items = new Dictionary<string, EffectParameter>();

        internal EffectParameterCollection(IEnumerable<string> names)
        {
            foreach (string name in names)
            {
                items[name] = new EffectParameter();
            }
        }

        public EffectParameter this[string name]
        {
            get
            {
                EffectParameter parameter;
                return name != null && items.TryGetValue(name, out parameter) ? parameter : null;
            }
        }
    }
}
