// Stand-in for ICSharpCode.AvalonEdit.Highlighting (package AvalonEdit, not served): a highlighting
// definition holds the patterns of a language and the brush each is drawn with.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Media;

namespace ICSharpCode.AvalonEdit.Highlighting
{
    public interface IHighlightingDefinition
    {
        string Name { get; }
    }

    public interface IHighlightingDefinitionReferenceResolver
    {
        IHighlightingDefinition GetDefinition(string name);
    }

    public class HighlightingManager : IHighlightingDefinitionReferenceResolver
    {
        private readonly Dictionary<string, IHighlightingDefinition> _definitions = new Dictionary<string, IHighlightingDefinition>();

        public static HighlightingManager Instance { get; } = new HighlightingManager();

        public IHighlightingDefinition GetDefinition(string name)
        {
            return name != null && _definitions.TryGetValue(name, out var d) ? d : null;
        }
    }

    internal class RuleDefinition : IHighlightingDefinition
    {
        public string Name { get; set; }

        /// <summary>Pattern and brush of each rule, in the order they are tried.</summary>
        public List<KeyValuePair<string, Brush>> Rules { get; } = new List<KeyValuePair<string, Brush>>();

        private Regex _regex;

        /// <summary>One regex with a group per rule; the first rule matching at a position wins.</summary>
        public Regex Regex
        {
            get
            {
                if (_regex == null)
                {
                    var parts = new List<string>();
                    for (int i = 0; i < Rules.Count; i++)
                        parts.Add("(?<r" + i + ">" + Rules[i].Key + ")");
                    _regex = new Regex(parts.Count == 0 ? "(?!)" : string.Join("|", parts), RegexOptions.Multiline);
                }
                return _regex;
            }
        }
    }
}
