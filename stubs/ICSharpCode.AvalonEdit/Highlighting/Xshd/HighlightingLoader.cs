// Stand-in for ICSharpCode.AvalonEdit.Highlighting.Xshd.HighlightingLoader (package AvalonEdit, not served):
// reads an XSHD syntax definition (named colours, keyword lists, spans) into a definition.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;

namespace ICSharpCode.AvalonEdit.Highlighting.Xshd
{
    public static class HighlightingLoader
    {
        /// <summary>
        /// In this stub the resolver is ignored and only the Span and Keywords children of a
        /// RuleSet become rules, while AvalonEdit also reads Rule elements and resolves imported
        /// definitions.
        /// </summary>
        public static IHighlightingDefinition Load(XmlReader reader, IHighlightingDefinitionReferenceResolver resolver)
        {
            var root = XElement.Load(reader);
            var def = new RuleDefinition { Name = (string)root.Attribute("name") };
            var colors = new Dictionary<string, Brush>();
            foreach (var c in root.Elements().Where(e => e.Name.LocalName == "Color"))
            {
                var fg = (string)c.Attribute("foreground");
                colors[(string)c.Attribute("name") ?? ""] = fg == null ? null : (Brush)new BrushConverter().ConvertFromString(fg);
            }
            foreach (var ruleSet in root.Elements().Where(e => e.Name.LocalName == "RuleSet"))
            {
                foreach (var rule in ruleSet.Elements())
                {
                    colors.TryGetValue((string)rule.Attribute("color") ?? "", out Brush brush);
                    if (rule.Name.LocalName == "Span")
                    {
                        string begin = Regex.Escape((string)rule.Attribute("begin") ?? "");
                        string end = (string)rule.Attribute("end");
                        def.Rules.Add(new KeyValuePair<string, Brush>(begin + (end == null ? "[^\\r\\n]*" : "[\\s\\S]*?" + Regex.Escape(end)), brush));
                    }
                    else if (rule.Name.LocalName == "Keywords")
                    {
                        var words = rule.Elements().Where(e => e.Name.LocalName == "Word").Select(e => Regex.Escape(e.Value.Trim()));
                        def.Rules.Add(new KeyValuePair<string, Brush>("\\b(?:" + string.Join("|", words) + ")\\b", brush));
                    }
                }
            }
            return def;
        }
    }
}
