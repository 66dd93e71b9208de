/*
 * Moves a List of Packable items to and from a Packet as an int count followed by each item's
 * encoding. Read empties the list first, so a zero or negative count leaves it empty.
 */
using System.Collections.Generic;
using System;

public static class PacketExtend
{

    public static void Read<T>(this List<T> list, ref Packet p) where T : Packable, new()
    {
        list.Clear();
        int listSize = p.ReadInt();

        for (int idx = 0; idx < listSize; idx++)
        {
            T obj = new T();
            obj.Read(ref p);
            list.Add(obj);
        }
    }

    public static void Write<T>(this List<T> list, ref Packet p) where T : Packable, new()
    {
        p.WriteInt(list.Count);

        foreach (var obj in list)
        {
            obj.Write(ref p);
        }
    }
}
