/*
 * Pairs a unit name with its UnitType; the MotionInfo setters use it to convert display input into
 * standard values.
 */
using System;
using MotorSelection.Definition.Enum;

namespace MotorSelection.Definition.Class;

[Serializable]
public class Unit
{
    public Unit()
    {
    }

    public Unit(string name, UnitProcess.UnitType type)
    {
        Name = name;
        Type = type;
    }

    public string Name { get; set; }

    public UnitProcess.UnitType Type { get; set; }
}
