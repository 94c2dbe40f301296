/*
 * A parameter tree node with children and item strings; both FindParams overloads return null
 * unless a subclass overrides them.
 */
using System;
using System.Collections.Generic;

namespace Servo.Project.Utility;

public class ParamGroupNode
{
    public string Name { get; set; }
    public string GroupType { get; set; }
    public List<ParamGroupNode> Childs = new();
    public List<string> Items = new();

    public virtual List<RealParaItem> FindParams(Func<string, RealParaItem> funcFindParams,
        Func<string, bool> funcIsExist)
    {
        return null;
    }

    public virtual List<string> FindParams()
    {
        return null;
    }
}
