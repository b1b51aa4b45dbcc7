using System.Collections.Generic;
using UnityEngine;

// Hands out each index once, in random order, before any comes again
public class GrabBag
{
    private readonly int _count;
    private readonly List<int> _bag = new List<int>();

    public GrabBag(int count)
    {
        _count = count;
    }

    public int Grab()
    {
        if (_bag.Count == 0)
        {
            for (int i = 0; i < _count; i++)
            {
                _bag.Add(i);
            }
        }
        int index = Random.Range(0, _bag.Count);
        int grabbed = _bag[index];
        _bag.RemoveAt(index);
        return grabbed;
    }
}
