/*
 * Value-type records for rows of static tables: heroes, monsters, maps and buildings. Each is only
 * a set of public fields with no logic.
 */
using UnityEngine;

public struct DBHero
{
    public int id;
    public string name;
    public int grade;
    public int price;
    public int effectKind;
    public int effectVal;
    public int target;
    public int range;
}

public struct DBMon
{
    public int id;
    public string name;
    public int nuke;
    public int power;
    public int elemental;
    public int rlv;
}

public struct DBMap
{
    public int id;
    public string name;
    public int time;
    public int apcost;
    public int resourcemax;
    public int monspotlow;
    public int monspothigh;
}

/// <summary>
/// Has no id field, unlike the other three records.
/// </summary>
public struct DBBuilding
{
    public int category;
    public int kind;
    public string name;
}
